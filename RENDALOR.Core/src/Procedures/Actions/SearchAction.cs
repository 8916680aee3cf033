/*
 * Defines a motion action driven by SearchActionSettings. Every constructor forwards unchanged to
 * MotionAction, and this class adds only a Clone that returns a SearchAction.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    namespace Processes.Sensing
    {
        [DataContract]
        public class SearchAction : MotionAction
        {
            /// <summary>
            /// keepIdentity is handed to the base copy constructor, which decides whether the copy
            /// keeps the clonee's identity.
            /// </summary>
            public SearchAction(SearchAction clonee, bool keepIdentity = false) 
                : base(clonee, keepIdentity)
            {
            }
            /// <summary>
            /// Newtonsoft.Json calls this constructor when it deserializes a SearchAction.
            /// </summary>
            [JsonConstructor]
            public SearchAction(SearchActionSettings settings, string alias = null) 
                : base(settings, alias)
            {
            }

            public SearchAction(
                Procedure procedure, Action parent, 
                SearchActionSettings settings, 
                string alias = null)
                : base(procedure, parent, settings, alias)
            {
            }

            public SearchAction(
                Mechanism actor, Target target, 
                SearchActionSettings settings, 
                string alias = null)
                : base(actor, target, settings, alias)
            {
            }

            public override Action Clone()
            {
                // Uses the default keepIdentity of false.
                return new SearchAction(this);
            }
        }
    }
}
