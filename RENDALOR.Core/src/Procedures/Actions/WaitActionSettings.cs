
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    #region Nested Types

    #region Settings

    /// <summary>
    /// Adds no state of its own, so equality at this level rests on Identity alone.
    /// </summary>
    [DataContract]
    public abstract class WaitActionSettings : SettingsBase, IEquatable<WaitActionSettings>
    {
        #region Constructors

        /// <summary>
        /// The class is abstract, so this only runs as part of a derived type's construction,
        /// including one made by Newtonsoft.Json.
        /// </summary>
        [JsonConstructor]
        protected WaitActionSettings() { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected WaitActionSettings(WaitActionSettings clonee)
            : base(clonee)
        {
        }

        #endregion

        /// <summary>
        /// Determines whether the specified instance of <see cref="T:RENDALOR.Procedures.Actions.WaitActionSettings" /> is the same as current object.
        /// </summary>
        /// <param name="other">The <see cref="T:RENDALOR.Procedures.Actions.WaitActionSettings" /> to compare to the current object.</param>
        /// <returns>
        /// <see langword="true" /> if this object is the same as <paramref name="other" />; otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(WaitActionSettings other)
        {
            // Null is never equal here, so operator == handles a null left side itself before
            // calling this overload.
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Only Identity is compared. Fields a derived type adds are ignored by this overload,
            // which operator == calls directly instead of Equals(object).
            return Identity.Equals(other.Identity);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is the same as this instance.
        /// </summary>
        /// <param name="other">The object to compare to this instance.</param>
        /// <returns>
        /// <see langword="true"/> if this object is the same as <paramref name="other"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object other) => Equals(other as WaitActionSettings);

        /// <summary>
        /// Returns <see langword="true" /> if left is the same as right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="WaitActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="WaitActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left is the same as right, <see langword="false" /> if not.
        /// </returns>
        public static bool operator ==(WaitActionSettings left, WaitActionSettings right) =>
            left is null ? right is null : left.Equals(right);

        /// <summary>
        /// Returns <see langword="true" /> if left differs from right; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="left"> The first <see cref="WaitActionSettings" /> to compare.</param>
        /// <param name="right">The second <see cref="WaitActionSettings" /> to compare.</param>
        /// <returns>
        /// <see langword="true" /> if left and right are not equal, <see langword="false" /> if they are.
        /// </returns>
        public static bool operator !=(WaitActionSettings left, WaitActionSettings right) => !(left == right);
    }

    #endregion

    #endregion
}
