/*
 * Carries a material's display style plus its mechanical and thermal properties, such as density,
 * moduli, strengths, elongations and transition temperatures. Equality ignores every property
 * value and compares identifiers only. Setters are protected, so the values can be set only inside
 * this class or a subclass.
 */
using RENDALOR.Display;
using Measurement.Units.Density2;
using RENDALOR.Units.Pressure;
using RENDALOR.Units.Temperature;
using System.Runtime.Serialization;

namespace RENDALOR.Physics
{
    [DataContract]
    public class Material : IIdentifiable, System.IEquatable<IIdentifiable>, System.IEquatable<Identifier>
    {
        [DataMember]
        public Identifier Identity { get; protected set; }
        [DataMember]
        public MeshDisplayStyle Color { get; protected set; }
        [DataMember]
        public Density Density { get; protected set; }
        [DataMember]
        public Pressure TensileModulus { get; protected set; }
        [DataMember]
        public Pressure YieldStrength { get; protected set; }
        [DataMember]
        public Pressure TensileStrength { get; protected set; }
        [DataMember]
        public double YieldPointElongation { get; protected set; }
        [DataMember]
        public double Elongation { get; protected set; }
        [DataMember]
        public Pressure FlexuralStrength { get; protected set; }
        [DataMember]
        public Pressure FlexuralModulus { get; protected set; }
        [DataMember]
        public Temperature GlassTransition { get; protected set; }
        [DataMember]
        public Temperature Melting { get; protected set; }
        [DataMember]
        public Temperature HeatDeflection { get; protected set; }

        public bool Equals(Identifier other)
        {
            // A null identifier is never equal; otherwise the given identifier's own Equals
            // decides against this material's Identity.
            return other != null && other.Equals(Identity);
        }

        public bool Equals(IIdentifiable other)
        {
            // Two materials that share an Identity count as equal even if their properties differ,
            // and a material whose Identity is null equals only itself.
            return ReferenceEquals(this, other) || (Identity?.Equals(other?.Identity) == true);
        }

        public override bool Equals(object obj)
        {
            // An object that is not an IIdentifiable becomes null here and so compares unequal.
            return Equals(obj as IIdentifiable);
        }
    }
}
