/*
 * Base for effects bound to one tool: constructing an effect adds it to the tool's Effects set,
 * and Set assigns the subclass's ToolSettings state to that tool.
 */
using RENDALOR.Alerts;
using RENDALOR.Objects;
using RENDALOR.Reflection;
using RENDALOR.Units.Torque;
using RENDALOR.Units.Force;
using RENDALOR.Spatial;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Temperature;
using RENDALOR.Units;

namespace RENDALOR.Objects.Mechanisms.Processes
{
    public abstract class ToolEffect<T> : SettingsBase, IToolEffect<T>
        where T : Tool
    {
        protected ToolEffect(Identifier identifier, T tool) : base(identifier)
        {
            // Registration happens before Tool is assigned, and a null tool throws here.
            tool.Effects.Add(this);

            this.Tool = tool;
        }

        public virtual T Tool { get; }

        protected abstract IToolState ToolSettings { get; }

        /// <summary>Applies tool settings.</summary>
        public virtual void Set()
        {
            ToolSettings.TryAssign(this.Tool);
        }
    }
}
