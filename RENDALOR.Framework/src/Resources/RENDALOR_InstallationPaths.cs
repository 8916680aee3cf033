/*
 * Resolves per-OS folder paths and the item file extensions. Each value is computed on first read,
 * stored in a static backing field and returned from there afterwards. The shared and per-user
 * roots get the RENDALOR folder name appended. The extension and icon folders are built on those
 * roots, and the temporary folders on the system temp path.
 */
using RENDALOR.Reflection;
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace RENDALOR.Resources
{
	public static class RENDALOR_InstallationPaths
	{
		public static string SharedInstallationFolder
		{
			get
			{
				// Recomputed while the field is null or empty, e.g. on Linux
				// Path.Combine("/usr/share", "RENDALOR") gives /usr/share/RENDALOR.
				if (string.IsNullOrEmpty(_sharedInstallationFolder))
				{
					if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						_sharedInstallationFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
						_sharedInstallationFolder = "/usr/share";
					else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
						_sharedInstallationFolder = Environment.GetEnvironmentVariable("ProgramData")
							?? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					// On any other platform the base stays null and
					// Path.Combine throws ArgumentNullException.
					_sharedInstallationFolder = Path.Combine(_sharedInstallationFolder, _rendalorDirectoryName);
				}
				return _sharedInstallationFolder;
			}
		}
		public static string UserInstallationFolder
		{
			get
			{
				// On Linux, HOME=/home/u gives /home/u/.local/share/RENDALOR, and an unset HOME
				// concatenates as empty, giving /.local/share/RENDALOR. On an unlisted platform
				// Path.Combine receives null and throws.
				if (string.IsNullOrEmpty(_userInstallationFolder))
				{
					if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
						_userInstallationFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
						_userInstallationFolder = Environment.GetEnvironmentVariable("HOME") + "/.local/share";
					else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
						_userInstallationFolder = Environment.GetEnvironmentVariable("LocalAppData")
							?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					_userInstallationFolder = Path.Combine(_userInstallationFolder, _rendalorDirectoryName);
				}
				return _userInstallationFolder;
			}
		}
		/// <summary>
		/// Reading this first also fills the shared-root cache.
		/// </summary>
		public static string ExtensionInstallationDirectory => _extensionInstallationDirectory ?? (_extensionInstallationDirectory = Path.Combine(SharedInstallationFolder,
																										 Folders.Extensions));

		/// <summary>
		/// Uses the lower-cased folder name, e.g. a temp path of /tmp/ gives /tmp/rendalor.
		/// </summary>
		public static string GetTemporaryDirectory() => _temporaryDirectory ?? (_temporaryDirectory =
			                                               Path.Combine(Path.GetTempPath(), _rendalorDirectoryName.ToLowerInvariant()));

		/// <summary>
		/// Not cached, so each call appends a fresh Path.GetRandomFileName and gives a different
		/// path, and nothing is created on disk.
		/// </summary>
		public static string GetUniqueTemporaryDirectory() => Path.Combine(GetTemporaryDirectory(), Path.GetRandomFileName());

		public static string GetIconDirectory() => _iconDirectory ?? (_iconDirectory =
				Path.Combine(UserInstallationFolder, "Icons"));

		#region Backing fields

		private static string _rendalorDirectoryName = "RENDALOR";
		private static string _developmentDirectoryName = "Development";
		private static string _sharedInstallationFolder;
		private static string _userInstallationFolder;
		private static string _extensionInstallationDirectory;
		private static string _temporaryDirectory;
		private static string _iconDirectory;
		private static string[] _itemExtensions;

		#endregion

		/// <summary>
		/// Every read returns the same array instance, so writing into it changes what later
		/// callers see.
		/// </summary>
		public static string[] ItemExtensions => _itemExtensions ?? (_itemExtensions = GetItemExtensions());

		private static string[] GetItemExtensions()
		{
			return new[] { FileExt.Controller, FileExt.Mechanism, FileExt.Part, FileExt.Procedure, FileExt.Sensor };
		}
	}
}
