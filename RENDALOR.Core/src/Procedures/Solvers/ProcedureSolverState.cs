/*
 * Read-only snapshot of a solver's IsSolving flag and Settings, copied once at construction.
 * GetProperties reads settings from any state and yields null for a null state. TryAssign always
 * throws, so a snapshot can never be written back onto a solver.
 */
using RENDALOR.Alerts;
using RENDALOR.Diagnosis;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using System.Collections.Generic;

namespace RENDALOR.Procedures.Solvers {
	public class ProcedureSolverState : StateBase<ProcedureSolverBase>, IProcedureSolverState {
		public static void GetProperties(IProcedureSolverState state, out SolvingSettings settings) {
			settings = state?.Settings;
		}

		/// <summary>
		/// Without a source solver, IsSolving stays false and Settings stays null.
		/// </summary>
		public ProcedureSolverState(ProcedureSolverBase solver, IEnumerable<Alert> notifications = null, System.DateTime? timestamp = default) : base(solver, notifications: notifications, timestamp: timestamp) {
			if(Source != null) {
				IsSolving = Source.IsSolving;
				Settings = Source.Settings;
			}
		}

		public bool IsSolving { get; }

		public SolvingSettings Settings { get; }

		public override bool TryAssign(ProcedureSolverBase item) => throw new System.NotSupportedException("The procedure solver states are read-only.");
	}
}
