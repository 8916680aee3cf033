/*
 * Represents a directed connection from one tag to another in a tag graph. It carries an ordinal
 * and a default-root flag, each of which raises a change notification when it changes. The cloning
 * methods go through the public constructor, so clones get the same self-connection check and
 * default alias.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Resources;

namespace RENDALOR.Catalogs
{
    public partial class TagRelation : Extensible, IGraphConnection<Tag, TagRelation>
    {
        #region Construction

        private TagRelation() : base() { }

        public TagRelation(Tag source, Tag target, string alias = "") : base(alias)
        {
            // The check is by reference, so two distinct Tag objects with equal content may be
            // connected. Passing null for both ends also throws.
            if (ReferenceEquals(source, target))
            {
                throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error, "Connection made between node and itself.", "A graph node cannot be connected to itself.");
            }

            Source = source;
            Target = target;

            // For example, with no alias given and ends aliased "A" and "B", the alias becomes "A
            // to B". If either end has no identity or an empty alias, the alias stays empty.
            if (string.IsNullOrEmpty(Identity.Alias) && !string.IsNullOrEmpty(((InfoItem)Source).Identity?.Alias) && !string.IsNullOrEmpty(((InfoItem)Target).Identity?.Alias))
            {
                Identity.Alias = $"{((InfoItem)Source).Identity.Alias} to {((InfoItem)Target).Identity.Alias}";
            }
        }

        #endregion Construction

        #region Properties

        private int _ordinal;

        public int Ordinal
        {
            get => _ordinal;
            set
            {
                // Notifying only on a real change keeps listeners from reacting when the same
                // value is assigned again.
                if (_ordinal != value)
                {
                    _ordinal = value;

                    OnPropertyChanged();
                }
            }
        }

        private bool _isDefaultRootConnection;

        public bool IsDefaultRootConnection
        {
            get => _isDefaultRootConnection;
            set
            {
                if (_isDefaultRootConnection != value)
                {
                    _isDefaultRootConnection = value;

                    OnPropertyChanged();
                }
            }
        }

        public Tag Source { get; }

        public Tag Target { get; }

        #endregion Properties

        #region Cloning

        public TagRelation CloneEdge() => CloneEdgeTo(Source, Target);

        /// <summary>
        /// The clone keeps this relation's alias and extension properties, and its identity when
        /// retainGuid is set.
        /// </summary>
        public TagRelation CloneEdgeTo(Tag source, Tag target, bool retainGuid = true)
        {
            var clone = new TagRelation(source, target, Identity.Alias);
            // With retainGuid set, this replaces the identity the constructor created, so the
            // clone carries this relation's identity instead of a new one.
            if (retainGuid)
                clone.Identity = Identity;

            CloneExtensionPropertiesTo(clone);
            return clone;
        }

        #endregion Cloning
    }
}
