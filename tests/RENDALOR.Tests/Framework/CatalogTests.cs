using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Extensions;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Cells;
using RENDALOR.Resources;
using Xunit;

namespace RENDALOR.Tests.Framework {
    [Collection("Core session")]
    public class CatalogTests {
        public class Gripper : ICataloguable {
            public int Fingers { get; set; }
            public ICataloguable Clone() => new Gripper { Fingers = Fingers };
        }

        public class GripperItem : CatalogItem<Gripper> {
            public GripperItem() { }
            public GripperItem(string title) : base(title) { }
            private GripperItem(GripperItem clonee) : base(clonee) { }
            public override string Extension { get; } = FileExt.Part;
            public override InfoItem Clone() => new GripperItem(this);
        }

        private class GripperCache : CatalogRepositoryCache<GripperItem, Gripper> {
            public GripperCache(string folder) : base("grippers", folder) { }
            public override bool IsUserRepository => true;
        }

        private class GripperCatalog : Catalog<GripperItem, Gripper> {
            public GripperCatalog(params IRepository[] repositories) : base(repositories) { }
        }

        [Fact]
        public async Task CatalogLoadsItemsStoredInRepository() {
            var folder = Path.Combine(Path.GetTempPath(), "rendalor-catalog-" + Guid.NewGuid().ToString("N"));
            try {
                var item = new GripperItem("two finger gripper");
                Assert.True(await new GripperCache(folder).StoreAsync(item, new Gripper { Fingers = 2 }));

                var repository = new GripperCache(folder);
                await repository.UpdateAsync();
                var catalog = new GripperCatalog(repository);

                var listed = Assert.Single(catalog.Items);
                Assert.Equal("two finger gripper", listed.Title);
                var gripper = Assert.IsType<Gripper>(await catalog.RetrieveAsync(item.Id));
                Assert.Equal(2, gripper.Fingers);
            } finally {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ItemStaysListedWhileAnotherRepositoryHoldsAVersion() {
            var folders = new[] { Path.GetTempPath(), Path.GetTempPath() }.Select(t => Path.Combine(t, "rendalor-catalog-" + Guid.NewGuid().ToString("N"))).ToArray();
            try {
                var first = new GripperItem("two finger gripper") { Version = new RENDALOR.Catalogs.Version(1, 0) };
                var second = new GripperItem("two finger gripper") { Identity = first.Identity, Version = new RENDALOR.Catalogs.Version(2, 0) };
                var older = new GripperCache(folders[0]);
                var newer = new GripperCache(folders[1]);
                Assert.True(await older.StoreAsync(first, new Gripper { Fingers = 2 }, false, false));
                Assert.True(await newer.StoreAsync(second, new Gripper { Fingers = 3 }, false, false));
                var catalog = new GripperCatalog(older, newer);

                catalog.Remove(newer);

                var listed = Assert.Single(catalog.Items);
                Assert.Equal(new RENDALOR.Catalogs.Version(1, 0), listed.Version);
            } finally {
                foreach (var folder in folders)
                    if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExtensionFilesArePreparedUnderLib() {
            var file = Path.Combine(Path.GetTempPath(), "rendalor-extension-" + Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(file, "payload");
            string folder = null;
            try {
                folder = new Extension(new[] { file }).PrepareFiles();

                Assert.True(File.Exists(Path.Combine(folder, "lib", Path.GetFileName(file))));
            } finally {
                File.Delete(file);
                if (folder != null && Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ClientFilesUnderLibArePreparedInTheClientsLibFolder() {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rendalor-extension-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(root, "lib"));
            File.WriteAllText(Path.Combine(root, "lib", "client.dll"), "client");
            var folder = Path.Combine(root, "prepared");
            try {
                var clients = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> { ["Release"] = new[] { Path.Combine("lib", "client.dll") } };
                new Extension(new string[0], clients) { RootDirectory = root }.PrepareFiles(folder);

                Assert.True(File.Exists(Path.Combine(folder, "lib", "Release", "client.dll")));
            } finally {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public async Task CellStoredInCacheLoadsBackFromIt() {
            var folder = Path.Combine(Path.GetTempPath(), "rendalor-catalog-" + Guid.NewGuid().ToString("N"));
            try {
                var cache = new CellRepositoryCache("cells", folder);
                var item = new CellCatalogItem("work cell");
                Assert.True(await cache.StoreAsync(item, new Cell("work cell")));

                var cell = Assert.IsType<Cell>(await cache.LoadAsync(item.Id));
                Assert.Equal("work cell", cell.Identity.Alias);
            } finally {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
