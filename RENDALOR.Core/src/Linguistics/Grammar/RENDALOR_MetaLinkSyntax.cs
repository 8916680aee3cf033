/*
 * Represents a grammar argument whose validity depends on links at its start and end. Setting
 * either link flag recomputes Optional from the Linked rule, so an argument still missing a
 * required link is treated as optional. IsValid needs both the link rule and non-null Text.
 */
using RENDALOR.Linguistics.Export;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    partial class RENDALOR_MetaLinkSyntax : RENDALOR_MetaSyntaxArgument
    {
        [JsonConstructor]
        internal RENDALOR_MetaLinkSyntax(string text) : base()
        {
            Text = text;
        }

        public override bool IsComplete
        {
            get
            {
                // Unlike the base rule, an empty string counts as complete; only null Text is
                // incomplete.
                return (Text != null);
            }
        }

        internal bool Linked
        {
            get
            {
                // Fails only when a required link is absent; e.g. RequiresLinkAtStart true,
                // LinkedAtStart true, RequiresLinkAtEnd false gives true.
                if (RequiresLinkAtStart && !LinkedAtStart)
                {
                    return false;
                }

                if (!RequiresLinkAtEnd)
                {
                    return true;
                }

                return LinkedAtEnd;
            }
        }

        [DataMember]
        public bool RequiresLinkAtStart { get; set; } = false;

        private bool _linkedAtStart = false;
        public bool LinkedAtStart
        {
            get
            {
                return _linkedAtStart;
            }
            set
            {
                _linkedAtStart = value;

                // Optional follows Linked only when a link flag is set, so set the Requires flags
                // first for this recomputation to see them.
                Optional = !Linked;
            }
        }

        [DataMember]
        public bool RequiresLinkAtEnd { get; set; } = false;

        private bool _linkedAtEnd = false;
        public bool LinkedAtEnd
        {
            get
            {
                return _linkedAtEnd;
            }
            set
            {
                _linkedAtEnd = value;

                Optional = !Linked;
            }
        }

        public override bool IsValid
        {
            get
            {
                return Linked && IsComplete;
            }
        }

        internal override RENDALOR_MetaSyntaxArgument Clone()
        {
            return new RENDALOR_MetaLinkSyntax(this);
        }
    }
}
