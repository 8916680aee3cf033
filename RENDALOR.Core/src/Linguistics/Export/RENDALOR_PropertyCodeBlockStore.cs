/*
 * Holds one declaration code block and a list of use code blocks for data-contract serialization;
 * neither property is initialized here.
 */
using RENDALOR.Linguistics.Rendering;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Export
{
    [DataContract]
    public class RENDALOR_PropertyCodeBlockStore
    {
        [DataMember]
        public CodeBlock DeclarationBlock { get; set; }

        [DataMember]
        public List<CodeBlock> UseBlock { get; set; }
    }
}
