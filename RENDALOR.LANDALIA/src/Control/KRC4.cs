/*
 * Declares the KRC4 controller, a LANDALIAController that takes "KRC4" as its identity when none
 * is given. Clone goes through the protected copy constructor, so each copy keeps the concrete
 * KRC4 type.
 */
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Communications;
using RENDALOR.Communications.Protocols;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.LANDALIA.Control.Subsystems.Procedures;

namespace RENDALOR.LANDALIA.Control
{
    [DataContract]
    public class KRC4 : LANDALIAController
    {
        #region Constructors

        [JsonConstructor]
        public KRC4(Identifier identity = null, IEnumerable<Protocol> protocols = null)
            : base(identity ?? new Identifier("KRC4"), protocols) { }

        protected KRC4(KRC4 clonee) : base(clonee)
        { }

        public override Controller Clone()
        {
            return new KRC4(this);
        }
        #endregion
    }
}
