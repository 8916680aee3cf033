#region

using RENDALOR;
using RENDALOR.Graphs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;
using System.Collections.Concurrent;

#endregion

namespace RENDALOR.Procedures
{
	/// <summary>
	/// Lets an action executor run an item one step at a time and decide whether the procedure goes
	/// on.
	/// </summary>
	public interface IExecutable
	{
		/// <summary>
		/// This method will be called by an action executor.
		/// </summary>
		/// <returns>
		///	 A value that determines whether the executing procedure should
		///	 continue (true) or terminate (false).
		/// </returns>
		/// <param name="executor">
		///	 A reference to the action executor that calls this method.
		/// </param>
		bool Execute(ProcedureExecutorBase executor);
	}
}
