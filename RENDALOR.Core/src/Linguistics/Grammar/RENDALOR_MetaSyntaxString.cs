/*
 * Plain-text grammar argument that differs from the base only by counting an empty Text as
 * complete; unless a validation method fails, only null Text yields the placeholder.
 */
using RENDALOR.Linguistics.Export;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    class RENDALOR_MetaSyntaxString : RENDALOR_MetaSyntaxArgument
    {
        internal RENDALOR_MetaSyntaxString() : base() { }

        protected RENDALOR_MetaSyntaxString(RENDALOR_MetaSyntaxString clonee) : base(clonee) { }

        public override bool IsComplete
        {
            get
            {
                return (Text != null);
            }
        }

        internal override RENDALOR_MetaSyntaxArgument Clone()
        {
            return new RENDALOR_MetaSyntaxString(this);
        }
    }
}
