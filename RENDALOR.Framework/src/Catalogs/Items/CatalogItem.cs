/*
 * Represents one catalog entry and converts it to and from NuGet package data: search metadata,
 * manifest metadata, nuspec readers and package identities. An entry can also be built from a
 * cataloged attribute on a compiled type. Most property setters raise change notifications only
 * when the value actually changes. Merge folds another entry for the same package into this one: a
 * newer version's non-empty values win, otherwise only blank fields are filled, and authors,
 * owners and tags are combined. Icons are cached under the icon directory by Id and Version,
 * either downloaded from a URL or extracted from a .nupkg named by the illustration URI.
 */
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using Newtonsoft.Json;
using NuGet.Common;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using CollectionHelpers = RENDALOR.Helpers.CollectionHelpers;
using NuGetFramework = NuGet.Frameworks.NuGetFramework;
using VersionRange = NuGet.Versioning.VersionRange;
using System.Collections.Generic;

namespace RENDALOR.Catalogs.Items
{
    /// <summary>
    /// Serialized through DataContract, so only members marked DataMember take part; Repository,
    /// Type, IsFullyLoaded and Metadata are not written.
    /// </summary>
    [DataContract]
    public class CatalogItem : InfoItem, IEquatable<CatalogItem>
    {
        private bool _isLoaded;
        /// <summary>
        /// Starts at 0.0.0, so Version is non-null even after the parameterless constructor; Merge
        /// then treats any incoming non-null version above that as newer.
        /// </summary>
        private Version _version = new Version(0, 0, 0);
        private List<string> _authors = new List<string>();
        private List<string> _owners = new List<string>();
        private IRepository _repo;
        private Uri _licenseUri;
        private bool _requiresLicenseAcceptance;
        private Uri _projectUri;
        private string _summary;
        private string _releaseNotes;
        private string _copyright;
        private TypeTag _type;
        /// <summary>
        /// Holds the NuGet search metadata this entry came from. The copy constructor and Merge
        /// carry it forward, and it is exposed through the internal Metadata property at the end of
        /// the class.
        /// </summary>
        private IPackageSearchMetadata _metadata;

        /// <summary>
        /// Virtual with a default of "item", so derived entries can report a different extension.
        /// </summary>
        public virtual string Extension {get;} = "item";

        public bool IsFullyLoaded
        {
            get => _isLoaded;
            // Merge copies this flag from an entry with a newer version, so it can go from true
            // back to false.
            set { if (_isLoaded != value) { _isLoaded = value; OnPropertyChanged(nameof(IsFullyLoaded)); } }
        }

        [DataMember]
        public Version Version { get => _version; set { if (_version != value) { _version = value; OnPropertyChanged(nameof(Version)); } } }

        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged on every assignment, even when
        /// the value is the same.
        /// </summary>
        public IRepository Repository { get => _repo; set { _repo = value; OnPropertyChanged(nameof(Repository)); } }

        [DataMember]
        public System.Collections.Generic.List<string> Authors { get => _authors; protected set { if (!Equals(_authors, value)) { _authors = value; OnPropertyChanged(nameof(Authors)); } } }

        [DataMember]
        public System.Collections.Generic.List<string> Owners { get => _owners; protected set { if (!Equals(_owners, value)) { _owners = value; OnPropertyChanged(nameof(Owners)); } } }

        [DataMember]
        [DataType(DataType.Url)]
        public Uri LicenseUrl { get => _licenseUri; set { if (_licenseUri != value) { _licenseUri = value; OnPropertyChanged(nameof(LicenseUrl)); } } }

        [DataMember]
        public bool RequiresLicenseAcceptance { get => _requiresLicenseAcceptance; set { if (_requiresLicenseAcceptance != value) { _requiresLicenseAcceptance = value; OnPropertyChanged(nameof(RequiresLicenseAcceptance)); } } }
        
        [DataMember]
        [DataType(DataType.Url)]
        public Uri URL { get => _projectUri; set { if (_projectUri != value) { _projectUri = value; OnPropertyChanged(nameof(URL)); } } }

        [DataMember]
        public string Summary { get => _summary; set { if (!string.Equals(_summary, value)) { _summary = value; OnPropertyChanged(nameof(Summary)); } } }

        [DataMember]
        public string ReleaseNotes { get => _releaseNotes; set { if (!string.Equals(_releaseNotes, value)) { _releaseNotes = value; OnPropertyChanged(nameof(ReleaseNotes)); } } }

        [DataMember]
        public string Copyright { get => _copyright; set { if (!string.Equals(_copyright, value)) { _copyright = value; OnPropertyChanged(nameof(Copyright)); } } }

        /// <summary>
        /// Overridden only to add DataMember, so the base class's tag title list gets serialized.
        /// </summary>
        [DataMember]
        public override System.Collections.Generic.List<string> TagTitles => base.TagTitles;

        /// <summary>
        /// Merge sets this through RefreshTypeTag, and only while it is still null.
        /// </summary>
        public TypeTag Type { get => _type; internal set { if (!Equals(_type, value)) { _type = value; OnPropertyChanged(nameof(Type)); } } }


        public CatalogItem() { }

        /// <summary>
        /// The identifier is built from the title alone; the other arguments pass through to the
        /// main constructor.
        /// </summary>
        public CatalogItem(string title, string description = "", string url = "", string illustration = "", Tag[] tags = null) : this(new ItemIdentifier(title), description, url, illustration, tags) { }
        public CatalogItem(ItemIdentifier identity, string description = "", string url = "", string illustration = "", Tag[] tags = null) : base(identity, description, illustration)
        {
            // An empty url leaves the project URI null. A non-empty string must parse as a URI, or
            // the Uri constructor throws UriFormatException.
            if (!string.IsNullOrEmpty(url)) { _projectUri = new Uri(url); }
            // A null or empty tag array leaves the base class's Tags untouched.
            if (tags != null && tags.Length > 0) { Tags = new System.Collections.Generic.List<Tag>(tags); }
        }
        /// <summary>
        /// The attribute's Description is used both as the identifier title and as the description.
        /// Attribute and CompiledType are get-only, so constructors are the only place they are
        /// set.
        /// </summary>
        public CatalogItem(CatalogedAttribute attribute, Type type, Tag[] tags = null) : this(new ItemIdentifier(attribute.Description, attribute.Id), attribute.Description, attribute.URL, attribute.Illustration, tags)
        {
            Attribute = attribute;
            CompiledType = type;
        }
        /// <summary>
        /// Fields are mostly set directly, so no change notifications fire during copying. Authors
        /// and Owners share the source's list instances, so editing one entry's list changes the
        /// other's. The URIs are rebuilt from OriginalString, and strings are trimmed.
        /// </summary>
        public CatalogItem(CatalogItem clonee) : base(clonee)
        {
            _version = clonee.Version;
            Title = clonee.Title?.Trim();
            _authors = clonee.Authors;
            _owners = clonee.Owners;
            _repo = clonee.Repository;
            if (clonee.LicenseUrl?.OriginalString != null) { _licenseUri = new Uri(clonee.LicenseUrl.OriginalString); }
            if (clonee.URL?.OriginalString != null) { _projectUri = new Uri(clonee.URL.OriginalString); }
            _copyright = clonee.Copyright?.Trim();
            _summary = clonee.Summary?.Trim();
            _releaseNotes = clonee.ReleaseNotes?.Trim();
            Attribute = clonee.Attribute;
            _metadata = clonee.Metadata;
        }
        public CatalogItem(IPackageSearchMetadata metadata)
        {
            // A package Id that parses as a Guid becomes the identifier's Guid. Otherwise a fresh
            // Guid is generated on every construction, and the Id is kept as the third argument.
            Identity = new ItemIdentifier(metadata.Title, Guid.TryParse(metadata.Identity.Id, out Guid id) ? id : Guid.NewGuid(), metadata.Identity.Id);
            Title = metadata.Title?.Trim();
            _summary = metadata.Summary?.Trim();
            
            Description = metadata.Description;
            _projectUri = !string.IsNullOrEmpty(metadata.ProjectUrl?.OriginalString) ? new Uri(metadata.ProjectUrl.OriginalString) : null;
            _licenseUri = !string.IsNullOrEmpty(metadata.LicenseUrl?.OriginalString) ? new Uri(metadata.LicenseUrl.OriginalString) : null;
            IllustrationPath = !string.IsNullOrEmpty(metadata.IconUrl?.OriginalString) ? new Uri(metadata.IconUrl.OriginalString) : null;

            // Splits on commas only, without trimming: "Ann, Bo" gives ["Ann", " Bo"]. A null
            // Authors value gives an empty list.
            _authors = metadata.Authors?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();
            _owners = metadata.Owners?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();
            // Tags split on both spaces and commas: "ui, chart" gives ["ui", "chart"] because
            // empty entries are dropped.
            TagTitles = metadata.Tags?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();
            _requiresLicenseAcceptance = metadata.RequireLicenseAcceptance;

            // Uses PackageSearchMetadata.Version when the object is that concrete type, and falls
            // back to Identity.Version otherwise. Either value is explicitly converted to Version.
            _version = (Version)((metadata as PackageSearchMetadata)?.Version ?? metadata.Identity.Version);
            _metadata = metadata;
        }

        protected override bool TryGetCachedIllustrationFile(out string path)
        {
            string illustration;
            if (IsIllustrationPackaged(out string packageFileSubPath))
            {
                illustration = Path.GetFileName(packageFileSubPath);
            }
            else
            {
                illustration = IllustrationPath.Segments[IllustrationPath.Segments.Length - 1];
            }

            path = Path.Combine(RENDALOR_InstallationPaths.GetIconDirectory(), Id, Version.ToString(), illustration);
            return File.Exists(path);
        }

        /// <summary>
        /// True only when the URI's last segment ends with ".nupkg" (case-sensitive) and the URI
        /// has a non-empty fragment. The fragment, minus its '#', is the entry path inside the
        /// package.
        /// </summary>
        private bool IsIllustrationPackaged(out string internalPath)
        {
            internalPath = string.Empty;
            if (IllustrationPath.Segments[IllustrationPath.Segments.Length - 1].EndsWith(".nupkg"))
            {

                if (!string.IsNullOrEmpty(IllustrationPath.Fragment))
                {
                    internalPath = IllustrationPath.Fragment.Trim('#');
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Packaged icons are extracted from the .nupkg into cachePath; all other icons go through
        /// the base implementation.
        /// </summary>
        protected override void CacheIllustration(string cachePath)
        {
            if (IsIllustrationPackaged(out string packagePath))
            {
                // LocalPath leaves out the fragment, so the reader opens the package file
                // itself and not the entry inside it.
                using (PackageArchiveReader reader = new PackageArchiveReader(IllustrationPath.LocalPath))
                {
                    // Copies the entry named by the fragment to cachePath, with no logger (null).
                    reader.ExtractFile(packagePath, cachePath, null);
                }
            }
            else
            {
                base.CacheIllustration(cachePath);
            }
        }

        /// <summary>
        /// Returns true when item carries a newer version, and that result decides which fields get
        /// replaced. Scalar fields follow one rule: a blank field here is always filled from item,
        /// a newer version overrides with any non-empty incoming value, and otherwise the current
        /// value stays. A null item changes nothing and returns false.
        /// </summary>
        internal virtual bool Merge(CatalogItem item)
        {
            if (item == null) { return false; }

            // Traces: 1.0 here and 2.0 incoming gives true; equal versions give false; a null
            // version here with a non-null incoming one gives true; a null incoming version gives
            // false.
            bool isVersionChange = Version != null ? item.Version != null ? item.Version > Version : false : item.Version != null;

            if (isVersionChange) { Version = item.Version; IsFullyLoaded = item.IsFullyLoaded; }

            // A blank title is replaced even when item's title is also blank, which can turn an
            // empty string into null.
            if (string.IsNullOrEmpty(Title) || (isVersionChange && !string.IsNullOrEmpty(item.Title))) { Title = item.Title?.Trim(); }

            if (string.IsNullOrEmpty(Description) || (isVersionChange && !string.IsNullOrEmpty(item.Description))) { Description = item.Description; }

            // Authors and Owners are combined through AddIfUnique whatever the versions are, so
            // entries from older items are kept too.
            if (item.Authors != null) { foreach(var author in item.Authors) { CollectionHelpers.AddIfUnique(Authors, author); } }
            if (item.Owners != null) { foreach (var owner in item.Owners) { CollectionHelpers.AddIfUnique(Owners, owner); } }

            if (Repository == null || (isVersionChange && item.Repository != null)) { Repository = item.Repository; }

            if (string.IsNullOrEmpty(Summary) || (isVersionChange && !string.IsNullOrEmpty(item.Summary))) { Summary = item.Summary?.Trim(); }
            if (string.IsNullOrEmpty(ReleaseNotes) || (isVersionChange && !string.IsNullOrEmpty(item.ReleaseNotes))) { ReleaseNotes = item.ReleaseNotes?.Trim(); }
            if (string.IsNullOrEmpty(Copyright) || (isVersionChange && !string.IsNullOrEmpty(item.Copyright))) { Copyright = item.Copyright?.Trim(); }

            if (LicenseUrl == null || (isVersionChange && item.LicenseUrl != null)) { LicenseUrl = item.LicenseUrl; }

            // Once either side requires license acceptance, the merged entry does too.
            RequiresLicenseAcceptance = RequiresLicenseAcceptance || item.RequiresLicenseAcceptance;

            if (URL == null || (isVersionChange && item.URL != null)) { URL = item.URL; }

            if (IllustrationPath == null || (isVersionChange && item.IllustrationPath != null)) { IllustrationPath = item.IllustrationPath; }

            // Typed Tags take priority over raw tag titles. A newer version replaces the tag list
            // with item's own instance; otherwise incoming tags are added through AddIfUnique.
            if (item.Tags != null)
            {
                if (Tags == null || isVersionChange) { Tags = item.Tags; }
                else { foreach (var tag in item.Tags) { CollectionHelpers.AddIfUnique(Tags, tag); } }
            }
            else if (item._tagTitles != null)
            {
                // Assigning TagTitles here shares item's list instance rather than copying it.
                if (_tagTitles == null || (isVersionChange && item.TagTitles != null)) { TagTitles = item._tagTitles; }
                else { foreach (var tagTitle in item._tagTitles) { CollectionHelpers.AddIfUnique(_tagTitles, tagTitle); } }
            }

            // The type tag is derived only while it is still unset, so a known type is never
            // overwritten by a merge.
            if (Type == null) { RefreshTypeTag(); }

            // On a newer version, Metadata is taken even if item's is null; otherwise it only
            // fills a missing value.
            if (isVersionChange || (item.Metadata != null && Metadata == null)) 
            {
                Metadata = item.Metadata;
            }

            return isVersionChange;
        }

        private void RefreshTypeTag()
        {
            // Typed Tags are used when present; TagTitles are used only when Tags is null.
            SetTypeTag(Tags ?? (System.Collections.IList)TagTitles);
        }

        /// <summary>
        /// Scans the tags in list order, and the first one that TypeTag.Equals matches against
        /// SystemTags becomes Type. A null or empty list, or one with no match, leaves Type
        /// unchanged.
        /// </summary>
        private void SetTypeTag(System.Collections.IList tags)
        {
            if (tags == null) { return; }
            if (tags.Count > 0)
            {
                foreach (var tag in tags)
                {
                    var info = TypeTag.SystemTags.FirstOrDefault((t) => t.Equals(tag));
                    if (info != null) { Type = info; return; }
                }
            }
        }

        public override bool Equals(object other) => Equals(other as CatalogItem);

        /// <summary>
        /// Equality is decided by Identity alone; Version, Repository and all other fields take no
        /// part in it.
        /// </summary>
        public bool Equals(CatalogItem other) => (other == null) ? false
            : (ReferenceEquals(this, other)) ? true
            : Identity.Equals(other.Identity);

        public static implicit operator PackageIdentity(CatalogItem existingItem)
        {
            // Builds the identity from Id and Version explicitly converted to NuGetVersion.
            return existingItem == null ? null : new PackageIdentity(existingItem.Id, (NuGetVersion)existingItem.Version);
        }

        public static implicit operator CatalogItem(PackageIdentity existingItem)
        {
            // A PackageIdentity has no title, so its Id serves as the title; the Guid is chosen
            // the same way as in the metadata constructor.
            return existingItem == null ? null : new CatalogItem()
                                                        {
                                                            Identity = new ItemIdentifier(existingItem.Id, Guid.TryParse(existingItem.Id, out Guid id) ? id : Guid.NewGuid(), existingItem.Id),
                                                            Version = (Version)existingItem.Version
                                                        };

        }

        public static implicit operator ManifestMetadata(CatalogItem existingItem)
        {
            // Most fields are set on a PackageBuilder, which ManifestMetadata is built from.
            // Package types come from the TypeTag entries in Tags: each title is lower-cased and
            // given version 0.0.
            return existingItem == null ? null : new ManifestMetadata(new PackageBuilder()
            {
                Id = existingItem.Id,
                Description = existingItem.Description,
                Version = (NuGetVersion)existingItem.Version,
                Title = existingItem.Title?.Trim(),
                LicenseUrl = string.IsNullOrEmpty(existingItem.LicenseUrl?.OriginalString) ? null : new Uri(existingItem.LicenseUrl.OriginalString),
                ProjectUrl = string.IsNullOrEmpty(existingItem.URL?.OriginalString) ? null : new Uri(existingItem.URL.OriginalString),
                Copyright = existingItem.Copyright?.Trim(),
                Summary = existingItem.Summary?.Trim(),
                ReleaseNotes = existingItem.ReleaseNotes?.Trim(),
                IconUrl = string.IsNullOrEmpty(existingItem.IllustrationPath?.OriginalString) ? null : new Uri(existingItem.IllustrationPath.OriginalString),
                PackageTypes = new System.Collections.Generic.List<PackageType>(existingItem.Tags.OfType<TypeTag>().Select((t) => new PackageType(t.Title.ToLower(), new System.Version(0, 0)))),
                RequireLicenseAcceptance = existingItem.RequiresLicenseAcceptance
            })
            {
                // Set after construction, on the ManifestMetadata itself. Missing author or owner
                // lists become empty, and tag titles are joined with commas.
                Authors = existingItem.Authors ?? new System.Collections.Generic.List<string>(),
                Owners = existingItem.Owners ?? new System.Collections.Generic.List<string>(),
                Tags = string.Join(",", existingItem.TagTitles)
            };
        }

        public static implicit operator CatalogItem(ManifestMetadata existingItem)
        {
            
            // Tag titles are the manifest's space- or comma-separated tags combined by
            // ConcatUnique with the names of the package types. A manifest without tags still gets
            // its package type names.
            return existingItem == null ? null : new CatalogItem()
                                                {
                                                    Identity = new ItemIdentifier(existingItem.Title, Guid.TryParse(existingItem.Id, out Guid id) ? id : Guid.NewGuid(), existingItem.Id),
                                                    Title = existingItem.Title?.Trim(),
                                                    Description = existingItem.Description,
                                                    Version = (Version)existingItem.Version,
                                                    LicenseUrl = string.IsNullOrEmpty(existingItem.LicenseUrl?.OriginalString) ? null : new Uri(existingItem.LicenseUrl.OriginalString),
                                                    URL = string.IsNullOrEmpty(existingItem.ProjectUrl?.OriginalString) ? null : new Uri(existingItem.ProjectUrl.OriginalString),
                                                    Copyright = existingItem.Copyright?.Trim(),
                                                    Summary = existingItem.Summary?.Trim(),
                                                    ReleaseNotes = existingItem.ReleaseNotes?.Trim(),
                                                    IllustrationPath = string.IsNullOrEmpty(existingItem.IconUrl?.OriginalString) ? null : new Uri(existingItem.IconUrl.OriginalString),
                                                    Authors = existingItem.Authors?.ToList() ?? new System.Collections.Generic.List<string>(),
                                                    Owners = existingItem.Owners?.ToList() ?? new System.Collections.Generic.List<string>(),
                                                    TagTitles = (existingItem.Tags?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0]).ConcatUnique(existingItem.PackageTypes.Select(p => p.Name)).ToList(),
                                                    RequiresLicenseAcceptance = existingItem.RequireLicenseAcceptance
                                                };
        }

        public static implicit operator CatalogItem(NuspecReader reader)
        {
            // The identifier title falls back to the Id when the nuspec has no title, and this
            // path uses the two-argument ItemIdentifier constructor.
            return reader == null ? null : new CatalogItem()
                                            {
                                                Identity = new ItemIdentifier(string.IsNullOrEmpty(reader.GetTitle()) ? reader.GetId() : reader.GetTitle().Trim(), reader.GetId()),
                                                Version = (Version)reader.GetVersion(),
                                                Description = reader.GetDescription(),
                                                LicenseUrl = string.IsNullOrEmpty(reader.GetLicenseUrl()) ? null : new Uri(reader.GetLicenseUrl()),
                                                URL = !string.IsNullOrEmpty(reader.GetProjectUrl()) ? new Uri(reader.GetProjectUrl()) : null,
                                                Copyright = reader.GetCopyright()?.Trim(),
                                                Summary = reader.GetSummary()?.Trim(),
                                                ReleaseNotes = reader.GetReleaseNotes()?.Trim(),
                                                IllustrationPath = string.IsNullOrEmpty(reader.GetIconUrl()) ? null : new Uri(reader.GetIconUrl()),
                                                Authors = reader.GetAuthors()?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() ?? new System.Collections.Generic.List<string>(),
                                                Owners = reader.GetOwners()?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() ?? new System.Collections.Generic.List<string>(),
                                                TagTitles = reader.GetTags()?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ConcatUnique(reader.GetPackageTypes().Select((p) => p.Name)).ToList() ?? new System.Collections.Generic.List<string>(),
                                                RequiresLicenseAcceptance = reader.GetRequireLicenseAcceptance()
                                            };
        }

        /// <summary>
        /// Both metadata conversions go through FromMetadata and so through the
        /// IPackageSearchMetadata constructor.
        /// </summary>
        public static implicit operator CatalogItem(PackageSearchMetadata existingItem) => FromMetadata(existingItem);

        public static implicit operator CatalogItem(LocalPackageSearchMetadata existingItem) => FromMetadata(existingItem);
        
        /// <summary>
        /// A null input gives null instead of throwing.
        /// </summary>
        internal static CatalogItem FromMetadata(IPackageSearchMetadata metadata) => metadata == null ? null : new CatalogItem(metadata);

        public CatalogedAttribute Attribute { get; }
        public Type CompiledType { get; }
        /// <summary>
        /// True for entries built from a CatalogedAttribute and for clones of them, because the
        /// copy constructor copies Attribute.
        /// </summary>
        public bool IsCompiled => Attribute != null;

        /// <summary>
        /// The new modifier hides the base class's Metadata member, and this property is internal.
        /// The setter raises a notification only when Equals reports a different value.
        /// </summary>
        internal new IPackageSearchMetadata Metadata { get => _metadata; set { if (!Equals(_metadata, value)) { _metadata = value; OnPropertyChanged(nameof(Metadata)); } } }

        /// <summary>
        /// Delegates to the copy constructor, so the clone shares the Authors and Owners list
        /// instances with this entry.
        /// </summary>
        public override InfoItem Clone()
        {
            return new CatalogItem(this);
        }
    }

}
