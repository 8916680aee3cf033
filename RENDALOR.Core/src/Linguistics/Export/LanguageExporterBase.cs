/*
 * Base for exporters that turn a procedure into Instruction objects; its hooks for the rendered
 * root and for variable declaration and initialization are empty, so subclasses override only what
 * their language needs. It keeps a history holding the last instruction registered for each
 * instruction type, which exporters can query while exporting later steps and must clear
 * themselves. It also renders lengths, angles and joint positions as strings through
 * Helpers.AsFloatString with the argument 5, sending joint positions to the angle or length
 * renderer by runtime type.
 */
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Linguistics.Rendering;
using RENDALOR.Procedures;
using RENDALOR.Tasks;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using System;
using System.Collections.Generic;
using System.Threading;

namespace RENDALOR.Linguistics.Export
{
    public abstract class LanguageExporterBase : ProcedureExportVisitor<Instruction>
    {
        /// <summary>
        /// Keyed by the type argument given at registration, not the instance's runtime type, so an
        /// instruction registered as a base type is found only under that base type.
        /// </summary>
        public Dictionary<Type, Instruction> InstructionHistory { get; } = new Dictionary<Type, Instruction>();

        public LanguageExporterBase(Procedure procedure, ProcedureExportSettingsBase settings)
            : base(procedure, settings) { }

        protected override void HandleRenderedRoot(Instruction root) { }

        protected internal override void DeclareAllVariables(CancellationToken cancel, BackgroundProgress progress, bool reportProgress) { }

        protected internal override void InitializeAllVariables(CancellationToken cancel, BackgroundProgress progress, bool reportProgress) { }

        public TInstruction GetLastExportedInstruction<TInstruction>() where TInstruction : Instruction 
        {
            // Returns null when nothing is stored under this exact type; the as cast also yields
            // null if an entry written directly into the public dictionary isn't a TInstruction.
            if (!InstructionHistory.TryGetValue(typeof(TInstruction), out Instruction result))
                return default;

            return result as TInstruction;
        }

        public void RegisterExportedInstruction<TInstruction>(TInstruction instruction) where TInstruction : Instruction
        {
            // Overwrites any earlier entry, so only the latest instruction of each type is kept.
            InstructionHistory[typeof(TInstruction)] = instruction;
        }

        public void ClearInstructionHistory()
        {
            InstructionHistory.Clear();
        }

        public virtual string RenderLength(Length length)
        {
            // A null Length renders as null instead of throwing.
            if (length != null)    
                return RenderLength(length.Value);

            return null;
        }

        public virtual string RenderLength(m length)
        {
            return Helpers.AsFloatString(length, 5);
        }

        public virtual string RenderAngle(Angle angle)
        {
            if (angle != null)
                return RenderAngle(angle.Value);

            return null;
        }

        public virtual string RenderAngle(rad angle)
        {
            return Helpers.AsFloatString(angle, 5);
        }

        public virtual string RenderJointPosition(IJointPosition position)
        {
            string result;

            // Checked in the order null, Angle, Length; any other IJointPosition implementation
            // throws NotSupportedException.
            Angle angle = position as Angle;
            Length length = position as Length;
            if (position == null)
                result = null;
            else if (angle != null)
                result = RenderAngle(angle.Value);
            else if (length != null)
                result = RenderLength(length.Value);
            else
                throw new NotSupportedException($"Unknown type of joint position - {position}");

            return result;
        }
    }
}
