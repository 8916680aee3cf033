/*
 * Marks a method as background work and names which of its parameters receive the enabling flag,
 * the cancellation token and the progress reporter, by default "run", "cancel" and "progress".
 */
using System;

namespace RENDALOR.Reflection.Attributes
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	public class BackgroundAttribute : Attribute
	{
		public BackgroundAttribute(string workEnablingParameterName = "run", string cancellationTokenParameterName = "cancel", string progressReporterParameterName = "progress")
		{
			WorkEnablingParameterName = workEnablingParameterName;
			CancellationTokenParameterName = cancellationTokenParameterName;
			ProgressReporterParameterName = progressReporterParameterName;
		}

		public string WorkEnablingParameterName { get; }

		public string CancellationTokenParameterName { get; }

		public string ProgressReporterParameterName { get; }
	}
}
