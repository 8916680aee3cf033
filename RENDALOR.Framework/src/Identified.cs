using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using RENDALOR.Helpers;

namespace RENDALOR
{
    /// <summary>
    /// Describes the behaviors of an object that has an identity.
    /// </summary>
    [DataContract]
    public abstract class Identified
          : ChangeNotifyingObjectBase
          , IEquatable<IIdentifiable>
          , IEquatable<Identifier>
          , IIdentifiable
        {
        #region Fields

        /// <summary>
        /// Starts null so the first assignment in the constructor always differs from it and raises
        /// a change notification for Identity.
        /// </summary>
        private Identifier _identity = null;
        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="Identified" /> .
        /// </summary>
        protected Identified()
            : this( string.Empty )
            {
            }

        /// <summary>
        /// Initializes a new <see cref="Identified" /> with the supplied alias (name)
        /// .
        /// </summary>
        /// <remarks>
        /// The GUID will be named. 
        /// </remarks>
        /// <param name="alias">The alias to assign to the identifiable object</param>
        protected Identified( string alias )
            : this( new Identifier( alias ) )
            {
            }

        /// <summary>
        /// Initializes a new <see cref="Identified" /> with the provided <see cref="Identifier" />.
        /// </summary>
        /// <param name="identity">The identity to use when initializing the identifiable.</param>
        protected Identified( Identifier identity )
            {
            // A null identity is replaced by a fresh Identifier named from this object, with
            // "Object" as the fallback text, so Identity is never null after construction.
            Identity = (( null == identity ) ? ( new Identifier( StringHelpers.ToStringFromAlias( this, "Object", true ) ) ) : ( identity ));
            }

        /// <summary>
        /// Initializes a new <see cref="Identified" /> with the provided <see cref="Identified" />.
        /// </summary>
        /// <param name="clonee">The identity to be cloned when initializing the identifiable object.</param>
        /// <param name="retainGuid">Indicates whether or not the GUID of the isnatnce being cloned should be
        /// retained.</param>
        protected Identified( Identified clonee, bool retainGuid = false )
            : this( clonee.Identity.Clone( retainGuid ) )
            {
            }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="Identifier"/>
        /// for the object.</summary>
        /// <value>The identifier.</value>
        [DataMember]
        [Browsable( false )]
        public virtual Identifier Identity
            {
            get
                { return ( _identity ); }

            set
                {
                // Uses the inequality operator, so assigning an equal identity raises no
                // notification if Identifier overloads it; otherwise only a new reference does.
                if ( _identity != value )
                    {
                    _identity = value ;
                    OnPropertyChanged( "Identity" );
                    }
                }
            }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override String ToString()
            {
            // Passing null as the fallback leaves the alias text to the helper, unlike the
            // constructor, which supplies "Object".
            return ( StringHelpers.ToStringFromAlias( this, null, true ) );
            }

        /// <summary>
        /// Determines whether the specified object, <paramref name="obj" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns></returns>
        public override Boolean Equals( Object obj )
            {
            IIdentifiable identifiable = obj as IIdentifiable;

            // An object that is neither IIdentifiable nor Identifier becomes a null Identifier, so
            // it compares equal only when this object has no identity.
            return ( null != identifiable )
                ? ( Equals( identifiable ) )
                : ( Equals( obj as Identifier ) );
            }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        ///   <c>true</c> if the current object is equal to the <paramref name="other"/> parameter; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Equals( IIdentifiable other )
            {
            // Reference identity short-circuits first; otherwise a null other yields Equals(null
            // as Identifier), which is false unless Identity is itself null.
            return ( ReferenceEquals( other, this ) || ( Equals( other?.Identity ) ) );
            }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        ///   <c>true</c> if the current object is equal to the <paramref name="other"/> parameter; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Equals( Identifier other )
            {
            // Covers the same-instance case and the case where both identities are null, both of
            // which count as equal.
            if ( !ReferenceEquals( other, Identity ) )
                {
                // Without an identity this object equals nothing but a null identifier, which the
                // reference check above already handled.
                return ( null != Identity ) && ( Identity.Equals( other ) );
                }

            return ( true );
            }
        #endregion // Methods
        }
}
