using System;
using System.IO;
using System.Linq;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Resources;
using Xunit;

namespace RENDALOR.Tests.Core.Serialization
{
    public class TagTests
    {
        [Fact]
        public void TagWhoseIconIsGoneLoadsWithoutIllustration()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var icon = Path.Combine(folder, "welding.png");
            File.WriteAllBytes(icon, new byte[] { 1 });
            var tag = new Tag(null, "welding", illustration: icon);
            Assert.True(RENDALOR.Serialization.Helpers.SerializeTag(tag, folder));
            File.Delete(tag.IllustrationPath.LocalPath);

            var loaded = RENDALOR.Serialization.Helpers.DeserializeTags(Path.Combine(folder, Folders.Tags), false).Single();

            Assert.Equal(tag.Identity.GUID, loaded.Identity.GUID);
            Assert.Null(loaded.IllustrationPath);
            Directory.Delete(folder, true);
        }
    }
}
