/*
 * Builds a procedure made of a single motion action from the builder's MotionSettings. The action
 * is named after the settings' target, and it is linked as the root vertex while containment
 * checks are switched off. When the settings are invalid, no action is added and the build reports
 * false. The simulation graph is refreshed after every attempt.
 */
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures.Actions;
using RENDALOR.Tasks;

using Newtonsoft.Json;

using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Procedures.Builders
{
    /// <summary>
    /// Represents a procedure that moves a mechanism to a desired target position.
    /// </summary>
    [CatalogedProcedure("4667c9f3-d327-4977-8a33-6539830fecfb", "Move", "Moves a mechanism to a desired target position.")]
    [DataContract]
    public class MotionActionBuilder : ProcedureBuilder
    {
        [JsonConstructor]
        public MotionActionBuilder()
        {
            // Setting this through the base setter marks a rebuild as required and subscribes to
            // the settings' change events.
            Settings = new MotionSettings();
        }


        public override string DefaultAlias => "Move";


        public override Task<bool> TryBuildProcedureAsync(CancellationToken? cancel = null, NormalizedProgress progress = null)
        {
            var result = true;
            try
            {
                // The finally block turns this back on as true, whatever the value was before the
                // build.
                IsContainmentCheckEnabled = false;

                var settings = (MotionSettings)Settings;
                if (!settings.IsValid)
                {
                    result = false;
                }
                else
                {
                    // When the target is null, the alias falls back to DefaultAlias.
                    Identity.Alias = ((Identified)settings.Target)?.Identity.Alias ?? DefaultAlias;
                    // An empty target alias such as "" differs from "Move" and is empty, so it is
                    // replaced with DefaultAlias.
                    if (!Identity.Alias.Equals(DefaultAlias) && string.IsNullOrEmpty(Identity.Alias))
                    {
                        Identity.Alias = DefaultAlias;
                    }

                    var action = new MotionAction(settings, Identity.Alias);
                    result &= AddDefaultRootLinkedVertex(action, false);
                }
            }

            finally
            { IsContainmentCheckEnabled = true; }

            // This runs even when the settings are invalid and no action was added.
            UpdateSimulationGraph(false, this);
            return Task.FromResult(result);
        }
    }
}
