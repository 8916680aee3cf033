/*
 * Keeps this session's tolerances, unit system and contrasting display colors in step with the
 * active Rhino document, and redraws its views. The alias constructor subscribes to application
 * settings changes and solution expiry. Solution expiry calls RefreshDocument directly, which
 * calls the reentry-guarded Redraw, which in turn calls DoRedraw. A settings change goes through
 * OnNewSettings, which refreshes only when UpdateSettings reports a color or unit change. Dispose
 * detaches the handlers and clears Visuals.
 */
using System;
using System.Linq;

using RENDALOR;
using RENDALOR.Runtime;

using Rhino;
using Rhino.Commands;
using Rhino.UI;
using Rhino.Display;
using Rhino.Render;
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using RENDALOR.Units.Angle;
using RENDALOR.UI.Display;
using RENDALOR.Helpers;
using Rhino.DocObjects;
using Rhino.FileIO;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Runtime
{
	public abstract class RhinoSessionBase: Session
	{
		private Rhino.UnitSystem _unitSystem;
		private IVisualMapper _visuals;
		private bool _redrawing;
		#region Fields


		#endregion

		#region Constructors

		/// <summary>
		/// Subscribes to no events, unlike the alias constructor.
		/// </summary>
		protected RhinoSessionBase() { }

		protected RhinoSessionBase(string alias): base(alias)
		{
			// Removing each handler before adding it keeps this instance's delegate attached at
			// most once.
			RhinoApp.AppSettingsChanged -= OnNewSettings;
			RhinoApp.AppSettingsChanged += OnNewSettings;

			RhinoConverters.OnSolutionExpired -= this.RefreshDocument;
			RhinoConverters.OnSolutionExpired += this.RefreshDocument;
		}

		#endregion

		private Rhino.UnitSystem UnitSystem 
		{
			get => _unitSystem; 
			set
			{
				if (_unitSystem == value)
					return;

				_unitSystem = value;
				OnPropertyChanged();
			}
		}

		public IVisualMapper Visuals
		{
			get => _visuals;
			set
			{
				if (Equals(_visuals, value))
					return;

				_visuals = value;
				OnPropertyChanged();
			}		
		}

		public static RhinoSessionBase Current => Client.Instance?.ActiveSession as RhinoSessionBase;

		protected virtual void SynchronizeSettings()
		{
			ToleranceSettings.Current.SetTolerance<Absolute, abs>((abs) Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, true);
			// Copies the angle tolerance only when the document's value is below 0.01 degrees in
			// radians; a coarser document tolerance leaves the current setting unchanged.
			if (Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians < ((rad)(deg) 0.01).Value)
				ToleranceSettings.Current.SetTolerance<Angle, rad>((rad) Rhino.RhinoDoc.ActiveDoc.ModelAngleToleranceRadians, true);
			UnitSystem = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;
			RhinoConverters.ResetUnitConversionCache();
			RhinoDisplaySettings.Current.UpdateContrastingColors();
		}

		private bool UpdateSettings()
		{
			DebugHelpers.WriteLine(typeof(Client), null, "UpdateSettings");
			// The result starts as what UpdateContrastingColors returns and becomes true if the
			// model unit system differs.
			bool update = RhinoDisplaySettings.Current.UpdateContrastingColors();
			Rhino.UnitSystem modelUnitSystem = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;
			if (modelUnitSystem != UnitSystem)
			{
				UnitSystem = modelUnitSystem;
                // Clears the conversion cache so later conversions use the new unit system.
                RhinoConverters.ResetUnitConversionCache();
				update = true;
			}

			return update;
		}

		private void OnCommandEnd(object sender, CommandEventArgs e)
		{
			if (e.CommandEnglishName.Contains("OptionsPage"))
			{
				OnNewSettings(sender, e);
			}
		}

		public void OnNewSettings(object sender, EventArgs e)
		{
			DebugHelpers.WriteLine(typeof(Client), null, "OnNewSettings");
			if(UpdateSettings())
				RefreshDocument();
		}

		protected virtual void RefreshDocument()
		{
			Redraw();
		}

		public virtual void Redraw()
		{
			DebugHelpers.WriteLine(typeof(Client), null, "Redraw");
			// A Redraw requested while DoRedraw is running returns at once, and the finally block
			// resets the flag even if DoRedraw throws.
			if (_redrawing) return;

			try
			{
				_redrawing = true;
				DoRedraw(); 
			}
			finally
			{
				_redrawing = false;
			}
		}

		protected virtual void DoRedraw()
		{
			Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
		}
		#region Overrides

		protected override void Dispose(bool disposeManagedResources)
		{
			// Handlers are detached and Visuals cleared only when managed resources are being
			// disposed.
			if (disposeManagedResources)
			{
				Command.EndCommand -= OnCommandEnd;
				RhinoConverters.OnSolutionExpired -= this.RefreshDocument;
				RhinoApp.AppSettingsChanged -= OnNewSettings;
				Visuals.Clear();

				base.Dispose(disposeManagedResources);
			}
		}

		#endregion
	}
}
