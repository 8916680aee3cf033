using RENDALOR.Control;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// A <see cref="ITargetProvider"/> and <see cref="ICartesianTargetProvider"/> designed to provide streaming functionality to additional derived target providers, as a base class for modification.
    /// </summary>
    public abstract class TargetModifyingProvider : ICartesianTargetProvider {

        #region Target Provider

        /// <inheritdoc />
        public abstract Target GetTarget();

        #endregion Target Provider

        #region Modifiers

        /// <summary>
        /// The modifier set identifier for enumerable types which provide a target modifier. This enumerable set is restricted to providers that are <see cref="ITargetProvider"/>, which can provide a <see cref="Target"/>.
        /// </summary>
        public const string ModifierSet            = "{6a7280ba-115a-4157-bbd8-2b3bee57e5c0}";

        /// <summary>
        /// The modifier containment set identifier for enumerable types which provide a <see cref="ModifierSet"/> target modifier. This enumerable set is restricted to providers that are <see cref="ITargetProvider"/>, which can provide a <see cref="Target"/>.
        /// </summary>
        /// <remarks>This set differs from the <see cref="ModifierSet"/> insofar that the modification applies to an entire <see cref="ICartesianTargetProvider"/>, not to a single instance.</remarks>
        public const string ModifierContainmentSet = "{a7fbb107-2e86-48e1-b3f1-bdc74b4849dc}";

        /// <summary>
        /// The modifier transform containment set identifier for enumerable types which provide a <see cref="ModifierContainmentSet"/> target modifier. This enumerable set is restricted to providers that are <see cref="ITargetProvider"/>, which can provide a <see cref="Target"/>.
        /// </summary>
        public const string ModifierTransformSet   = "{06bad0d2-1e36-4358-9130-884a982dc262}";

        /// <summary>The Cartesian target provider passing values through the <see cref="TargetModifyingProvider"/>.</summary>
        public ICartesianTargetProvider Source { get; set; }

        #endregion Modifiers
    }
}
