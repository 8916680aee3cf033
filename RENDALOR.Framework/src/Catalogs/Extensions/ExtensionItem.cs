/*
 * Models an extension package in the catalog, holding its recorded installed files, dependency
 * items, client and platform restrictions, installed version and version constraint. Setters raise
 * change notifications only when the stored value changes, and InstalledVersion also notifies the
 * IsInstalled and HasUpdate properties derived from it. Merge folds another item's data into this
 * one, EnsureDependencyReferences swaps dependency entries for catalog instances, and
 * CollectDependencies flattens a dependency tree. Implicit conversions to and from NuGet
 * identities, manifests, nuspec readers and search metadata build items through the CatalogItem
 * conversions followed by Merge.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using static RENDALOR.Catalogs.Extensions.ExtensionLoader;
using static RENDALOR.Helpers.CollectionHelpers;
using static RENDALOR.Helpers.FileSystemHelpers;
using static RENDALOR.Helpers.SerializationHelpers;
using static RENDALOR.Resources.Folders;
using static RENDALOR.Resources.RENDALOR_InstallationPaths;

namespace RENDALOR.Catalogs.Extensions
{
	[DataContract]
	public class ExtensionItem : CatalogItem<Extension>
	{
		/// <summary>
		/// Chains to the id constructor with an empty id; the PackageIdentity conversion relies on
		/// this and then fills Identity and Version through an object initializer.
		/// </summary>
		public ExtensionItem() : this(string.Empty) { }

		/// <summary>
		/// Has no initializer, so Files is null until assigned; the null-conditional checks on
		/// Files throughout depend on this.
		/// </summary>
		private List<string> files;

		private List<ExtensionItem> dependencies = new List<ExtensionItem>();

		private List<ExtensionItem> clientRestrictions = new List<ExtensionItem>();

		private List<OS> platformRestrictions = new List<OS>();

		public ExtensionItem(string id) : base(id, "", "", "", null) { }

		public ExtensionItem(ItemIdentifier identity) : base(identity, "", "", "", null) { }

		public ExtensionItem (string title, string description = "", string url = "", string illustrationPath = "") :
			base(title, description, url, illustrationPath, null)
		{ }

		/// <summary>
		/// Lists are copied into new lists, so adding or removing entries on the clone leaves the
		/// original untouched, but the ExtensionItem entries themselves are the same instances.
		/// </summary>
		protected ExtensionItem(ExtensionItem clonee) : base(clonee)
		{
			// When clonee is null, the fields keep their initializer values and files stays null.
			if (clonee == null)
			{
				return;
			}
			if(clonee.Files != null)
			{
				files = new List<string>(clonee.files);
			}
			dependencies = new List<ExtensionItem>(clonee.dependencies);
			// Clone gives the copy its own Version object.
			installedVersion = clonee.InstalledVersion?.Clone();
			Type = clonee.Type;
			clientRestrictions = new List<ExtensionItem>(clonee.clientRestrictions);
			platformRestrictions = new List<OS>(clonee.platformRestrictions);
		}

		protected internal ExtensionItem(IPackageSearchMetadata metadata) : base(metadata) { }

		[DataMember]
		public List<string> Files
		{
			get => files;
			set
			{
				// object.Equals on lists compares references, so assigning the same list raises no
				// notification, and changing a list in place never notifies.
				if (!object.Equals(files, value))
				{
					files = value;
					OnPropertyChanged(nameof(Files));
				}
			}
		}

		[DataMember]
		public List<ExtensionItem> Dependencies
		{
			get => dependencies;
			internal set
			{
				if (!object.Equals(dependencies, value))
				{
					dependencies = value;
					OnPropertyChanged(nameof(Dependencies));
				}
			}
		}

		/// <summary>
		/// False when Type is null.
		/// </summary>
		public bool IsExtension => Type?.Equals(TypeTag.Extension) ?? false;

		public bool IsClient => Type?.Equals(TypeTag.Client) ?? false;

		/// <summary>
		/// True when any tag equals the installation-modifier tag; false when Tags is null.
		/// </summary>
		public bool HasInstallationModifiers => Tags?.Any(t => TypeTag.InstallationModifier.Equals(t)) ?? false;

		[DataMember]
		public List<ExtensionItem> ClientRestrictions
		{
			get => clientRestrictions;
			private set
			{
				if(!object.Equals(clientRestrictions, value))
				{
					clientRestrictions = value;
					OnPropertyChanged(nameof(ClientRestrictions));
				}
			}
		}

		[DataMember]
		public List<OS> PlatformRestrictions
		{
			get => platformRestrictions;
			private set
			{
				if(!object.Equals(platformRestrictions, value))
				{
					platformRestrictions = value;
					OnPropertyChanged(nameof(PlatformRestrictions));
				}
			}
		}

		private Version installedVersion;

		[DataMember]
		public Version InstalledVersion
		{
			get => installedVersion;
			set
			{
				if(installedVersion != value)
				{
					installedVersion = value;
					OnPropertyChanged(nameof(InstalledVersion));
					OnPropertyChanged(nameof(IsInstalled));
					OnPropertyChanged(nameof(HasUpdate));
				}
			}
		}

		[DataMember]
		public new ExtensionRepository Repository
		{
			get => base.Repository as ExtensionRepository;
			set
			{
				base.Repository = value;
				OnPropertyChanged(nameof(Repository));
			}
		}

		/// <summary>
		/// For example, Version 2.1 with InstalledVersion 2.0 gives true; an item that is not
		/// installed always gives false.
		/// </summary>
		public bool HasUpdate => InstalledVersion != null ? Version > InstalledVersion : false;

		public bool IsInstalled => InstalledVersion != null;

		/// <summary>
		/// Whether every file the installation recorded is still present in the shared folder.
		/// </summary>
		public bool LocalFileHashValid => Files?.All(file => File.Exists(Path.Combine(SharedInstallationFolder, file))) ?? false;

		private bool isDevelopmentOnly;

		public bool IsDevelopmentOnly
		{
			get => isDevelopmentOnly;
			set
			{
				if(isDevelopmentOnly != value)
				{
					isDevelopmentOnly = value;
					OnPropertyChanged(nameof(IsDevelopmentOnly));
				}
			}
		}

        private VersionRange versionConstraint;

		public VersionRange VersionConstraint
		{
			get => versionConstraint;
			internal set
			{
				if(!object.Equals(versionConstraint, value))
				{
					versionConstraint = value;
					OnPropertyChanged(nameof(VersionConstraint));
				}
			}
		}

		/// <summary>
		/// True only when installed and at least one recorded file lies outside the Extensions
		/// folder, e.g. a file under Extensions/ does not count but one under any other folder
		/// does.
		/// </summary>
		internal bool IsInstalledAsClient()
		{
			return IsInstalled && Files?.Any(f => !f.StartsWith($"{Folders.Extensions}/")) == true;
		}

		internal override bool Merge(CatalogItem item)
		{
			// The base result chooses the strategy below: when it is false and this item already
			// has entries, incoming entries are combined with them; otherwise the incoming list
			// replaces them.
			bool result = base.Merge(item);
			var ext = item as ExtensionItem;
			if (ext == null)
			{
				return result;
			}
			if (ext.Dependencies?.Count > 0)
			{
				if (!result && Dependencies?.Count > 0)
				{
					foreach (var dependency in ext.Dependencies)
					{
						// Dependencies match by Id; a match is merged recursively, so nested data
						// is combined rather than duplicated.
						var existingDependency = Dependencies.FirstOrDefault(d => d.Id.Equals(dependency.Id));
						if (existingDependency != null)
						{
							existingDependency.Merge(dependency);
						}
						else
						{
							Dependencies.Add(dependency);
						}
					}
				}
				else
				{
					// A new list is built so this item does not share ext's list.
					Dependencies = new List<ExtensionItem>(ext.Dependencies);
				}
			}
			if(ext.Files?.Count > 0)
			{
				if(!result && Files?.Count > 0)
				{
					foreach(string file in ext.Files)
					{
						// Files already present are not added again.
						Files.AddIfUnique(file);
					}
				}
				else
				{
					Files = new List<string>(ext.Files);
				}
			}
			if(ext.InstalledVersion != null)
			{
				// Keeps the higher installed version, e.g. 1.2 here and 1.3 incoming gives 1.3; an
				// incoming null leaves the value unchanged.
				if(InstalledVersion == null)
				{
					InstalledVersion = ext.InstalledVersion;
				}
				else if (ext.InstalledVersion > InstalledVersion)
				{
					InstalledVersion = ext.InstalledVersion;
				}
			}
			// Only the base result is returned, whatever changed in this method.
			return result;
		}

		/// <summary>
		/// Walks dependencies depth-first and adds this item only after all of its dependencies, so
		/// the set lists dependencies before the items that need them. The Contains check stops the
		/// walk at items already collected, and items already on the current path are skipped,
		/// which ends recursion on a cycle.
		/// </summary>
		internal void CollectDependencies(ref HashSet<ExtensionItem> dependencies)
		{
			CollectDependencies(ref dependencies, new HashSet<ExtensionItem>());
		}

		/// <summary>
		/// The visiting set is shared by the whole walk and entries are never removed. With A
		/// depending on B and B on A: A and B are marked, B's step back to A returns at once, B is
		/// added, then A.
		/// </summary>
		private void CollectDependencies(ref HashSet<ExtensionItem> dependencies, HashSet<ExtensionItem> visiting)
		{
			if(dependencies.Contains(this) || !visiting.Add(this))
			{
				return;
			}
			else if(Dependencies?.Count > 0)
			{
				foreach(var dependency in Dependencies)
				{
					dependency.CollectDependencies(ref dependencies, visiting);
				}
			}
			dependencies.Add(this);
		}

		/// <summary>
		/// Stops at the first locked file, returning the processes locking it and its path relative
		/// to the shared folder; when false, both out values stay null.
		/// </summary>
		public bool IsUsed(out Process[] processes, out string filePath)
		{
			processes = null;
			filePath = null;
			if(Files?.Count > 0)
			{
				foreach(var file in Files)
				{
					string path = Path.Combine(SharedInstallationFolder, file);
					if(SerializationHelpers.IsFileLocked(path))
					{
						processes = GetProcessesLockingFile(path);
						filePath = file;
						return true;
					}
				}
			}
			return false;
		}

		public override InfoItem Clone()
		{
			return new ExtensionItem(this);
		}

		public static implicit operator PackageIdentity(ExtensionItem existingItem)
		{
			return new PackageIdentity(existingItem.Id, (NuGetVersion)existingItem.Version);
		}

		public static implicit operator ExtensionItem(PackageIdentity existingItem)
		{
			// The package id is used for both arguments of ItemIdentifier.
			return new ExtensionItem { Identity = new ItemIdentifier(existingItem.Id, existingItem.Id), Version = (Version)existingItem.Version };
		}

		public static implicit operator ManifestMetadata(ExtensionItem existingItem)
		{
			if (existingItem == null)
			{
				return null;
			}
			// The CatalogItem conversion builds the metadata, then DevelopmentDependency is set
			// from IsDevelopmentOnly.
			var metadata = (ManifestMetadata)(CatalogItem)existingItem;
			metadata.DevelopmentDependency = existingItem.IsDevelopmentOnly;
			return metadata;
		}

		public static implicit operator ExtensionItem(ManifestMetadata existingItem)
		{
			if (existingItem == null)
			{
				return null;
			}
			var baseItem = (CatalogItem)existingItem;
			// The item starts from the base identity and Merge copies the rest of the base data;
			// the development flag is set afterwards.
			var item = new ExtensionItem(baseItem.Identity);
			item.Merge(baseItem);
			item.IsDevelopmentOnly = existingItem.DevelopmentDependency;
			return item;
		}

		/// <summary>
		/// Replaces each dependency with the catalog's instance of the same Id; those not found
		/// first have their own dependencies resolved recursively and are then kept. The results go
		/// into a new list assigned once, so Dependencies is not changed while being enumerated.
		/// </summary>
		internal new async Task EnsureDependencyReferences(ExtensionCatalog catalog)
		{
			if(Dependencies?.Count > 0)
			{
				var dependencies = new List<ExtensionItem>();
				foreach (var dependency in Dependencies)
				{
					var existingDependency = (ExtensionItem)await catalog.FindAsync(dependency.Id);
					if(existingDependency != null)
					{
						dependencies.Add(existingDependency);
					}
					else
					{
						await dependency.EnsureDependencyReferences(catalog);
						dependencies.Add(dependency);
					}
				}
				Dependencies = dependencies;
			}
		}

		public static implicit operator ExtensionItem(NuspecReader reader)
		{
			if (reader == null)
			{
				return null;
			}
			// Same steps as the ManifestMetadata conversion, with the development flag read from
			// the nuspec.
			var baseItem = (CatalogItem)reader;
			var item = new ExtensionItem(baseItem.Identity);
			item.Merge(baseItem);
			item.IsDevelopmentOnly = reader.GetDevelopmentDependency();
			return item;
		}

		public static implicit operator ExtensionItem(PackageSearchMetadata existingItem)
		{
			if(existingItem != null)
			{
				// Both search metadata types go through the IPackageSearchMetadata constructor;
				// null input gives null.
				return new ExtensionItem((IPackageSearchMetadata)existingItem);
			}
			return null;
		}

		public static implicit operator ExtensionItem(LocalPackageSearchMetadata existingItem)
		{
			if(existingItem != null)
			{
				return new ExtensionItem((IPackageSearchMetadata)existingItem);
			}
			return null;
		}
	}
}
