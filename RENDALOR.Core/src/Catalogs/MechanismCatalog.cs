/*
 * Links mechanism catalog items to mechanism files through a catalog over mechanism repositories
 * and a local cache in the user installation folder. Writing wraps a mechanism in a memento from
 * InitializeMechanismSerialization and then calls TerminateMechanismSerialization on it. Reading
 * passes the loaded mechanism through TerminateMechanismSerialization as well.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Resources;
using RENDALOR.Serialization;
using System;
using System.IO;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// Catalog of <see cref="MechanismCatalogItem"/>s
    /// </summary>
    public class MechanismCatalog : Catalog<MechanismCatalogItem, Mechanism>
    {
        internal MechanismCatalog(params MechanismRepository[] repositories) : base(repositories)
        { }
        internal void SetTagGraph(ITagGraph graph) => base.Tags = graph;

    }

    /// <summary>
    /// Local cache for project repo of <see cref="MechanismCatalogItem"/>s
    /// </summary>
    public class MechanismRepositoryCache : CatalogRepositoryCache<MechanismCatalogItem, Mechanism>
    {
        static MechanismRepositoryCache _default;

        public MechanismRepositoryCache(string name, string uri, Permission access = Permission.ReadAndWrite) : base(name, uri, access) { }

        public override bool IsUserRepository => !this.Equals(_default);

        internal static new MechanismRepositoryCache Default => _default ?? (_default =
            new MechanismRepositoryCache(Folders.Mechanisms, Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, Folders.Mechanisms)));

        protected override bool Serialize(string path, CatalogItem item, ICataloguable payload = null)
        {
            if (payload == null)
                return base.Serialize(path, item);
            var mech = payload as Mechanism;
            var memento = Serialization.Helpers.InitializeMechanismSerialization(mech);
            // The mechanism goes to the given path.
            var success = base.Serialize(path, item, memento);
            // Runs after the write whether or not it succeeded. An exception thrown by
            // base.Serialize would skip it.
            Serialization.Helpers.TerminateMechanismSerialization(memento);
            return success;
        }
        /// <summary>
        /// The loaded object is cast to Mechanism and finished by TerminateMechanismSerialization.
        /// The result is returned only if it fits T; otherwise the default of T is returned.
        /// </summary>
        protected override T Deserialize<T>(string path)
            => Serialization.Helpers.TerminateMechanismSerialization(base.Deserialize<T>(path) as Mechanism) is T mechanism ? mechanism : default;
    }
}
