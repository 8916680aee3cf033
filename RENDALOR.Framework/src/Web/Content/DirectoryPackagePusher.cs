/*
 * Copies a package file into the directory given as the push URL, keeping its file name. The work
 * runs synchronously, and the copy's outcome is reported through the returned task rather than by
 * throwing.
 */
namespace RENDALOR.Web.Content
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;
	using NuGet.Common;

	public class DirectoryPackagePusher : PackagePusher
	{
		#region Constructors & Destructors
		public DirectoryPackagePusher(string pushUrl, ILogger logger) : base(pushUrl, logger)
		{
		}
		#endregion

		#region Methods
		public override Task PushAsync(string packagePath, CancellationToken token)
		{
			// A missing source file completes without copying and without an error.
			if(!File.Exists(packagePath)) return Task.CompletedTask;
			var fileName = Path.GetFileName(packagePath);
			var outputPath = Path.Combine(this._pushUrl, fileName);
			try
			{
				// Any existing file of the same name is overwritten, and a copy failure is
				// returned as a faulted task.
				File.Copy(packagePath, outputPath, true);
				return Task.CompletedTask;
			}
			catch (Exception ex)
			{
				return Task.FromException(ex);
			}
		}
		#endregion
	}
}
