/*
 * A license record holding a key, an expiry and checkout timing. Validity is judged by comparing
 * the expiry with the current UTC clock. Two licenses count as equal when their keys match, so
 * hashed collections treat separate instances with the same key as one license.
 */
using System;

namespace RENDALOR.Web.User
{
    public class License : IEquatable<License>, ILicense
    {
        public string Key { get; set; }

        public DateTime? ExpiryUTC { get; set; }

        public DateTime? TimeActivated { get; set; }

        public LicenseState State { get; set; }

        public long CheckoutDuration { get; set; }

        public string NormalizedProductName { get; set; }

        public DateTime? TimeDueBack { get; set; }

        /// <summary>
        /// The time left until TimeDueBack, measured from the current UTC time. It turns negative
        /// once the due time has passed and is zero when no due time is set. For example, a due
        /// time 90 minutes from now gives about 1:30:00.
        /// </summary>
        public TimeSpan CheckoutTimeRemaining
        {
            get
            {
                DateTime? TimeDueBack = this.TimeDueBack;

                if (TimeDueBack != null)
                    return TimeDueBack.Value - DateTime.UtcNow;

                return TimeSpan.Zero;
            }
        }

        public LicenseType Type { get; set; }

        /// <summary>
        /// A license with no expiry counts as invalid. Otherwise it is valid only while the expiry
        /// lies strictly after the current UTC time.
        /// </summary>
        public ValidityResponse IsValid()
        {
            DateTime? ExpiryUTC = this.ExpiryUTC;
            DateTime currentUTC = DateTime.UtcNow;

            return new ValidityResponse(ExpiryUTC != null && (ExpiryUTC > currentUTC));
        }

        public bool Equals(License other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;
            return this.Key.Equals(other.Key);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            License other = obj as License;
            if (other == null)
                return false;
            return Equals(other);
        }

        /// <summary>
        /// Hashes the key alone, so the hash agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
    }
}
