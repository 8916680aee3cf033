/*
 * Holds the display data of a catalog item (an identifier that supplies its id and title, a
 * description, an illustration URI and tags) and raises change notifications when any of these
 * changes. When compared with items, identifiables or identifiers, equality and hashing use the
 * identifier alone. EnsureIllustration keeps a local copy of the illustration in a per-item folder
 * under the icon directory. It first reuses a matching cached file. Otherwise it goes through
 * TryCacheIllustration and CacheIllustration, and on success it points IllustrationPath at the
 * local file. A flag records a finished cache, and replacing IllustrationPath clears it.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// Provides a representative layer of the actual data in a catalog for UI purposes.
    /// </summary>
    [DataContract]
    public abstract class InfoItem : ChangeNotifyingObjectBase, IEquatable<IIdentifiable>, IEquatable<Identifier>, IIdentifiable, IIdentifiable<ItemIdentifier>, IEquatable<InfoItem>, ICloneable<InfoItem>
    {
        protected InfoItem() : this(string.Empty) { }
        protected InfoItem(string title, string description = null, string illustrationPath = null) : this(new ItemIdentifier(title), description, illustrationPath) { }
        /// <summary>
        /// A non-empty illustrationPath must be an absolute URI string, because new Uri(string)
        /// throws on a relative one.
        /// </summary>
        protected InfoItem(ItemIdentifier identifier, string description = null, string illustrationPath = null)
        {
            _identity = identifier;
            _description = description;

            if (!string.IsNullOrEmpty(illustrationPath))
                this.IllustrationPath = new Uri(illustrationPath);
        }

        /// <summary>
        /// The clone gets a new list of tags, but that list holds the same Tag instances as the
        /// clonee. The illustration Uri is rebuilt from its original string.
        /// </summary>
        protected InfoItem(InfoItem clonee)
        {
            if (clonee is null) return;
            _identity = new ItemIdentifier(clonee.Identity, false);
            _description = clonee.Description;
            if (clonee.IllustrationPath != null)
                this.IllustrationPath = new Uri(clonee.IllustrationPath.OriginalString);
            if(clonee.Tags != null)
                _tags = new List<Tag>(clonee.Tags);
        }

        #region Properties

        private ItemIdentifier _identity;
        [DataMember]
        public ItemIdentifier Identity
        {
            get { return _identity; }
            set
            {
                if (Equals(_identity, value))
                    return;

                _identity = value;
                OnPropertyChanged("RENDALOR.IIdentifiable.Identity");
                OnPropertyChanged(nameof(Id));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(Identity));
            }
        }
        /// <summary>
        /// The explicit interface member exposes the same identifier through the base Identifier
        /// type, so IIdentifiable callers and the Equals overloads see one value.
        /// </summary>
        Identifier RENDALOR.IIdentifiable.Identity => this.Identity;

        /// <summary>
        /// This uses the repository id when one is set and falls back to the GUID text otherwise,
        /// so the same item can change Id once it gains a repository id.
        /// </summary>
        public string Id => string.IsNullOrEmpty(this.Identity.RepositoryId) ? this.Identity.GUID.ToString() : this.Identity.RepositoryId;

        public string Title
        {
            get => this.Identity == null ? null : this.Identity.Alias;
            // When an identifier already exists, only its Alias is changed in place, so the
            // Identity setter does not run and only Title is announced. When there is none, a new
            // identifier is built from the value.
            set
            {
                if (string.Equals(this.Title, value, StringComparison.Ordinal)) return;

                if (this.Identity == null)
                    this.Identity = new ItemIdentifier(value);
                else
                    this.Identity.Alias = value;

                OnPropertyChanged(nameof(Title));
            }
        }

        private string _description;
        [DataMember]
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private Uri _illustrationPath;
        [DataMember]
        public Uri IllustrationPath
        {
            get { return _illustrationPath; }
            set
            {
                // This compares with the Uri == operator, so an equal URI in a new instance does
                // not reset the cache flag.
                if (_illustrationPath == value)
                    return;

                _illustrationPath = value;
                OnPropertyChanged(nameof(IllustrationPath));
                // Any new path invalidates the cache. Callers that mark the illustration as cached
                // must therefore set the path first and the flag after it.
                _isIllustrationCached = false;
            }
        }

        private List<Tag> _tags;
        public List<Tag> Tags
        {
            get { return _tags; }
            set
            {
                if (Equals(_tags, value))
                    return;

                _tags = value;

                OnPropertyChanged(nameof(Tags));
                OnPropertyChanged(nameof(TagTitles));
            }
        }

        protected List<string> _tagTitles;
        [DataMember]
        public virtual List<string> TagTitles
        {
            get { return Tags?.Select(t => t.Title).ToList() ?? _tagTitles; }
            set
            {
                if (Equals(_tagTitles, value))
                    return;

                _tagTitles = value;
                OnPropertyChanged(nameof(TagTitles));
            }
        }
        #endregion

        public override string ToString()
        {
            return StringHelpers.ToStringFromAlias(this);
        }

        internal bool _isIllustrationCached = false;
        /// <summary>
        /// This searches the item's icon folder and all its subfolders for file names that contain
        /// the URI's last segment. For example, a path ending in logo.png gives the pattern
        /// *logo.png* and takes the last match. A match with zero length is still returned in path
        /// but reported as false.
        /// </summary>
        protected virtual bool TryGetCachedIllustrationFile(out string path)
        {
            string iconDir = Path.Combine(RENDALOR_InstallationPaths.GetIconDirectory(), this.Id);
            if (!Directory.Exists(iconDir)) { path = null; return false; }
            path = Directory.EnumerateFiles(iconDir, $"*{this.IllustrationPath.Segments[this.IllustrationPath.Segments.Length-1]}*", SearchOption.AllDirectories).LastOrDefault();
            return FileExistsAndHasData(path);
        }

        public bool EnsureIllustration(IRepository repository)
        {
            if (this._isIllustrationCached) return true;
            if (this.IllustrationPath is null) return false;
            string cachePath;
            // If the lookup found an empty file, cachePath keeps that file's path and it becomes
            // the download target below.
            if(TryGetCachedIllustrationFile(out cachePath))
            {
                // The path is set before the flag because the IllustrationPath setter resets the
                // flag.
                this.IllustrationPath = new Uri(cachePath);
                _isIllustrationCached = true;
                return true;
            }
            // An illustration URI with no file extension is never downloaded.
            if (string.IsNullOrEmpty(Path.GetExtension(this.IllustrationPath.OriginalString)))
                return false;

            // When the lookup matched no file, the cache path is built under this item's icon
            // folder from the last URI segment.
            if (string.IsNullOrEmpty(cachePath))
                cachePath = Path.Combine(RENDALOR_InstallationPaths.GetIconDirectory(), this.Id, this.IllustrationPath.Segments[this.IllustrationPath.Segments.Length-1]);
            // TryCacheIllustration may reassign IllustrationPath, which clears the flag, so the
            // result is stored only after that call returns.
            return _isIllustrationCached = TryCacheIllustration(repository, cachePath);
        }

        private bool TryCacheIllustration(IRepository repository, string cachePath)
        {
            // Only HTTP sources depend on the repository's connection. Other URIs, such as local
            // files, skip this check.
            if (NetworkHelpers.IsHttp(this.IllustrationPath) && !repository.IsConnected)
                return false;

            if (string.IsNullOrEmpty(cachePath))
                return false;

            CacheIllustration(cachePath);

            bool illustrationVerified = FileExistsAndHasData(cachePath);
            if (illustrationVerified)
                this.IllustrationPath = new Uri(cachePath);

            return illustrationVerified;
        }

        /// <summary>
        /// The method creates the target folder and starts an asynchronous download. It returns
        /// without doing anything when cachePath has no directory part. Exceptions are swallowed,
        /// so the outcome is judged only by the file check the caller makes afterwards.
        /// </summary>
        protected virtual void CacheIllustration(string cachePath)
        {
            try
            {
                string dir = Path.GetDirectoryName(cachePath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                else
                    return;

                using (WebClient webClient = new WebClient())
                    webClient.DownloadFileAsync(this.IllustrationPath, cachePath);
            }
            catch (Exception) { }
        }

        private static bool FileExistsAndHasData(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path) && new FileInfo(path).Length > 0;
        }

        #region Equals & Hashing
        public override bool Equals(object other)
        {
            // Casts are tried from most specific to least, so an InfoItem compares by identity
            // before the IIdentifiable branch is reached. An unrelated type falls through to the
            // base comparison.
            if (other is InfoItem info)
                return Equals(info);

            if (other is IIdentifiable iId)
                return Equals(iId);

            if (other is Identifier id)
                return Equals(id);

            return base.Equals(other);
        }

        public bool Equals(InfoItem other) => Equals((IIdentifiable)other);

        public bool Equals(IIdentifiable other)
        {
            // The same instance is equal at once. Otherwise the other item's identifier is
            // compared, and a null other yields false through Equals(Identifier).
            if (!ReferenceEquals(other, this))
                return Equals(other?.Identity);
            return true;
        }

        public bool Equals(Identifier other)
        {
            if (other != null)
                return Equals(Identity, other);
            return false;
        }

        /// <summary>
        /// The hash comes from Identity, matching the identity-based Equals. A null identity hashes
        /// to 0.
        /// </summary>
        public override int GetHashCode() => this.Identity?.GetHashCode() ?? 0;

        #endregion

        public abstract InfoItem Clone();
    }
}
