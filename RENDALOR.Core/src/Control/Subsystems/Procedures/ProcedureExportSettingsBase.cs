/*
 * Stores one procedure's export options and copies them onto a procedure or an exporter as
 * extension properties before export. The static Assign method takes a controller's procedures and
 * registers one supplied settings object for each with the exporting subsystem, matching them by
 * position. Each property setter raises a change notification only when the new value differs from
 * the stored one. Children and AllChildProcedures carry no DataMember, so they are left out of the
 * data contract, and Reset clears them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Extensibility;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Executors;

namespace RENDALOR.Control.Subsystems.Procedures
{
	[DataContract]
	public abstract class ProcedureExportSettingsBase : SettingsBase, IEquatable<ProcedureExportSettingsBase>
	{
		/// <summary>
		/// Throws ArgumentInvalidAlert if there is no exporting subsystem, if there is no
		/// procedure-executing subsystem holding at least one procedure, or if the settings count
		/// differs from the procedure count.
		/// </summary>
		public static void Assign(Controller controller, List<ProcedureExportSettingsBase> settings, out Controller c)
		{
			c = controller;

			if (!controller.SubsystemManager.TryGetSubsystem(out IProcedureExportingSubsystem subsys)) throw new ArgumentInvalidAlert("Controller has no exporting subsystem.", "controller");

			// The return value is not checked here; the type test on the next line rejects the
			// result unless it is an IProcedureExecutingSubsystem.
			controller.SubsystemManager.TryGetSubsystem(out IExecutingSubsystem executing);

			if (!(executing is IProcedureExecutingSubsystem execproc) || execproc.Procedures.Count < 1) throw new ArgumentInvalidAlert("Controller has no procedures to export.", "controller");

			var procs = execproc.Procedures;

			if (procs.Count != settings.Count) throw new ArgumentInvalidAlert("Settings mismatch. Settings must match 1 to 1 with the controller's procedures.", "settings");

			var i = 0;

			// Pairing follows enumeration order: the first procedure gets settings[0], the second
			// settings[1], and so on.
			foreach (var p in procs)
			{
				subsys.AddSettings(p, settings[i], true);
				i++;
			}
		}

		[DataMember]
		public Procedure Parent
		{
			get => parent;
			set
			{
				// Returning early on an equal value avoids raising a change notification for a
				// no-op assignment.
				if (Equals(parent, value)) return;
				parent = value;
				OnPropertyChanged("Parent");
			}
		}
		[DataMember]
		public bool Enabled
		{
			get => enabled;
			set
			{
				if (enabled == value) return;
				enabled = value;
				OnPropertyChanged("Enabled");
			}
		}
		[DataMember]
		public bool AsLibrary
		{
			get => asLibrary;
			set
			{
				if (asLibrary == value) return;
				asLibrary = value;
				OnPropertyChanged("AsLibrary");
			}
		}
		[DataMember]
		public bool AsSolved
		{
			get => asSolved;
			set
			{
				if (asSolved == value) return;
				asSolved = value;
				OnPropertyChanged("AsSolved");
			}
		}

		[DataMember]
		public int PerFileActionLimit
		{
			get => perFileActionLimit;
			set
			{
				if (perFileActionLimit == value) return;
				perFileActionLimit = value;
				OnPropertyChanged("PerFileActionLimit");
			}
		}
		[DataMember]
		public bool CommentCode
		{
			get => commentCode;
			set
			{
				if (commentCode == value) return;
				commentCode = value;
				OnPropertyChanged("CommentCode");
			}
		}

		//C Not Serialized to all inforamtion as there is recursive behavior between the children of a procedure and
		//C this child procedures having access to the parent's information.
		//C A procedure's children should have no knowledge of their parent to be "self-contained" and
		//C avoid possible recursive writing behavior.
		public List<Procedure> Children
		{
			get => children;
			set
			{
				if (Equals(children, value)) return;
				children = value;
				OnPropertyChanged("Children");
			}
		}

		//C Repeat of the above, for the same reason
		public List<Procedure> AllChildProcedures
		{
			get => allChildProcedures;
			set
			{
				if (Equals(allChildProcedures, value)) return;
				allChildProcedures = value;
				OnPropertyChanged("AllChildProcedures");
			}
		}

		/// <summary>
		/// For example, AsLibrary false with a Parent gives "Nested Procedure Export Settings",
		/// AsLibrary true gives "Library Export Settings" whether or not there is a Parent, and no
		/// Parent gives "Procedure Export Settings".
		/// </summary>
		public override string ToString() => $"{(!AsLibrary && Parent != null ? "Nested " : "")}{(AsLibrary ? "Library" : "Procedure")} Export Settings";

		private Procedure parent;
		private bool enabled = true;
		private bool asLibrary;
		private bool asSolved;
		private int perFileActionLimit = -1;
		private bool commentCode = false;
		private List<Procedure> children;
		private List<Procedure> allChildProcedures;

		/// <summary>
		/// commentCode is not a parameter, so the constructor leaves it at its field initializer of
		/// false.
		/// </summary>
		[JsonConstructor]
		protected ProcedureExportSettingsBase(Procedure parent, bool enabled = true, bool asLibrary = false, bool asSolved = false, int perFileActionLimit = -1)
		{
			this.parent = parent;
			this.enabled = enabled;
			this.asLibrary = asLibrary;
			this.asSolved = asSolved;
			this.perFileActionLimit = perFileActionLimit;
		}

		/// <summary>
		/// Writes four keys onto the procedure; IsMultiFileExecution is always false here, and
		/// CommentCode is not written.
		/// </summary>
		public virtual void PrepareProcedure(Procedure procedure)
		{
			procedure.ExtensionProperties[Linguistic.AsLibrary] = AsLibrary;
			procedure.ExtensionProperties[Linguistic.AsSolved] = AsSolved;
			procedure.ExtensionProperties[Linguistic.PerFileActionLimit] = PerFileActionLimit;
			procedure.ExtensionProperties[Linguistic.IsMultiFileExecution] = false;
		}

		public virtual void PrepareExporter(IExtensible exporter)
		{
			exporter.ExtensionProperties[Linguistic.AsLibrary] = AsLibrary;
			exporter.ExtensionProperties[Linguistic.AsSolved] = AsSolved;
			exporter.ExtensionProperties[Linguistic.PerFileActionLimit] = PerFileActionLimit;
			exporter.ExtensionProperties[Linguistic.IsMultiFileExecution] = false;
		}

		/// <summary>
		/// The base version returns the path unchanged.
		/// </summary>
		public virtual string UpdateExportPath(string path)
		{
			return path;
		}

		public virtual void ReplaceProcedure(Procedure previous, Procedure current)
		{
			// Only a Parent equal to previous is swapped, so the change goes through the setter
			// and raises its notification.
			if (Parent != null) if (Equals(previous, Parent)) Parent = current;
		}

		public virtual void Reset()
		{
			// Going through the setters means a notification is raised for each list that was not
			// already null.
			Children = null;
			AllChildProcedures = null;
		}

		public override bool Equals(object other) => Equals(other as ProcedureExportSettingsBase);

		/// <summary>
		/// PerFileActionLimit, CommentCode and the child lists play no part in equality.
		/// </summary>
		public virtual bool Equals(ProcedureExportSettingsBase other)
		{
			if (other == null) return false;
			if (this == other) return true;
			if (!Identity.Equals(other.Identity)) return false;
			if (!Equals(Parent, other.Parent)) return false;
			if (!Equals(Enabled, other.Enabled)) return false;
			if (!Equals(AsLibrary, other.AsLibrary)) return false;
			if (!Equals(AsSolved, other.AsSolved)) return false;
			return true;
		}

		/// <summary>
		/// Hashes the same four fields that Equals compares after Identity, using a 397 multiplier
		/// for each step; a null Parent contributes 0.
		/// </summary>
		public override int GetHashCode() => ((((Parent?.GetHashCode() ?? 0) * 397 ^ Enabled.GetHashCode()) * 397 ^ AsLibrary.GetHashCode()) * 397 ^ AsSolved.GetHashCode());
	}
}
