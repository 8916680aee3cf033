using RENDALOR.Runtime.Converters;
using Xunit;

namespace RENDALOR.Tests.Framework {
    public class ConverterManagerTests {
        /// <summary>Counts the stars of a text one way and writes them out the other.</summary>
        private class StarConverter : Converter<int, string> {
            public override int ToRENDALOR(string item) => item.Length;
            public override string FromRENDALOR(int item) => new string('*', item);
        }

        [Fact]
        public void ArrayIsConvertedElementByElement() {
            var manager = new ConverterManager();
            manager.Add(typeof(StarConverter));

            Assert.True(manager.Convert(new[] { "*", "***" }, out var converted, out _, true));

            Assert.Equal(new[] { 1, 3 }, Assert.IsType<int[]>(converted));
        }
    }
}
