using System;
using System.Collections.Generic;

namespace RENDALOR
    {
    /// <summary>
    /// Represents a class for comparing objects which implement <see cref="IIdentifiable"/>
    /// </summary>
    public class IdentityComparer
          : IEqualityComparer<IIdentifiable>
        {
        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="IIdentifiable"/> to compare.</param>
        /// <param name="y">The second <see cref="IIdentifiable"/> to compare.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Equals( IIdentifiable x, IIdentifiable y )
            {
            // A null x, or an x without an identity, is never equal to anything, including another
            // null or identity-less object.
            return ( x?.Identity?.Equals( y?.Identity ) ?? false );
            }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public Int32 GetHashCode( IIdentifiable obj )
            {
            // Objects without an identity all hash to zero; since Equals treats them as unequal,
            // they only share a bucket and never match.
            return ( obj?.Identity?.GetHashCode() ?? 0 );
            }
        #endregion // Methods
        }
    }
