/*
 * Holds the Rhino-specific display preferences on top of the shared DisplaySettings: font, mesh
 * shine, a sample flag and a map of named display materials keyed by lower-cased alias. The three
 * built-in materials are created in the parameterless constructor from the base colours and the
 * shine value, then read and replaced through accessors that go through GetMaterial and
 * SetMaterial. UpdateContrastingColors reads Rhino's viewport background and rewrites the strong,
 * medium and faint colours of the global Current instance to contrast with it. Data-contract
 * serialization stores the font by name, the shine and the material map, and cloning and equality
 * both include the material map.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Display;
using RENDALOR.Helpers;
using RENDALOR.UI.Display;
using RENDALOR.TelteRa.RhinoCommon5;
using System;

using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Display
{
    [DataContract]
    public class RhinoDisplaySettings : DisplaySettings
    {
        public RhinoDisplaySettings()
        {
            _showSamples = false;
            // Shine must be set before the materials below, since each takes its Shine from
            // MeshShine when created; later changes to MeshShine do not reach them.
            _meshShine = 0.1;

            // DefaultPartColor, AccentColor and ErrorColor come from the base settings; the first
            // assignment to each accessor compares against null and so always stores.
            DefaultMaterial = new DisplayMaterial(DefaultPartColor) { Shine = MeshShine };
            SelectedMaterial = new DisplayMaterial(AccentColor) { Transparency = 0.7, Shine = MeshShine };
            CollidingMaterial = new DisplayMaterial(ErrorColor) { Transparency = 0.0, Shine = MeshShine };
        }

        #region Constants

        private const string _defaultMaterialAlias = "defaultMaterial";
        private const string _selectedMaterialAlias = "selectedMaterial";
        private const string _collidingMaterialAlias = "collidingMaterial";

        #endregion

        #region Fields

        private FontFamily _font;
        private Color _viewportBackgroundColor;
        private double _meshShine;
        private bool _showSamples;
        /// <summary>
        /// Keys written through SetMaterial are lower-cased, so "selectedMaterial" and
        /// "SELECTEDMATERIAL" reach the same entry.
        /// </summary>
        private Dictionary<string, DisplayMaterial> _Materials = new Dictionary<string, DisplayMaterial>();

        /// <summary>
        /// Static cache for DpiScaling; a negative value means not yet measured.
        /// </summary>
        private static float _uiScale = -1f;
        /// <summary>
        /// Static marker that contrasting colours were computed at least once; while null,
        /// UpdateContrastingColors always recomputes.
        /// </summary>
        private static Color? _maxGreyscaleConstrast;

        #endregion // Fields

        #region Clone Constructor

        /// <summary>
        /// The colours are copied by the base, and font, sample flag, shine and the material map
        /// here; each material entry is shared with the source, not duplicated.
        /// </summary>
        protected RhinoDisplaySettings(RhinoDisplaySettings clonee) : base(clonee)
        {
            Font = clonee.Font;
            _showSamples = clonee.ShowSamples;
            _meshShine = clonee.MeshShine;

            // This instance's map starts empty from the field initializer, and SetMaterial fills
            // it with the clonee's keys.
            foreach (var kvp in clonee.Materials)
            {
                SetMaterial(kvp.Key, kvp.Value);
            }
        }

        #endregion // Clone Constructor

        #region Public Static Properties

        /// <summary>
        /// A plain cast, so it throws InvalidCastException if the global settings are some other
        /// DisplaySettings type.
        /// </summary>
        public static RhinoDisplaySettings Current => (RhinoDisplaySettings)DisplaySettings.Current;

        #endregion // Public Static Properties

        #region Public Properties

        public FontFamily Font
        {
            // Falls back lazily to the generic sans-serif family, so assigning null makes the next
            // read return that default.
            get => _font ?? (_font = FontFamily.GenericSansSerif);
            set
            {
                if (Equals(_font, value))
                    return;

                _font = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(FontName));
            }
        }

        #region Font Name

        /// <summary>
        /// Font is persisted only through this name; reading it back resolves the name against the
        /// installed families.
        /// </summary>
        [DataMember]
        private string FontName
        {
            get => Font?.Name;
            set
            {
                if (string.Equals(FontName, value, StringComparison.Ordinal))
                    return;

                // Matches installed family names ignoring case; if none matches, Font keeps its
                // current value but the change notice is still raised.
                var font = FontFamily.Families.FirstOrDefault
                (
                    f => f.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase)
                );

                if (font != null)
                    Font = font;

                OnPropertyChanged();
            }
        }

        #endregion // Font Name

        /// <summary>
        /// Last viewport background seen by UpdateContrastingColors; not serialized.
        /// </summary>
        private Color ViewportBackgroundColor
        {
            get => _viewportBackgroundColor;
            set
            {
                if (_viewportBackgroundColor == value) return;

                _viewportBackgroundColor = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        protected Dictionary<string, DisplayMaterial> Materials
        {
            get => _Materials;
            set
            {
                // Dictionary equality is by reference, so only a different map object raises the
                // notices, which include the three material accessors that read from this map.
                if (!Equals(_Materials, value))
                {
                    _Materials = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(SelectedMaterial));
                    OnPropertyChanged(nameof(CollidingMaterial));
                    OnPropertyChanged(nameof(DefaultMaterial));
                }
            }
        }

        #region Mesh Shine

        [DataMember]
        public double MeshShine
        {
            get => _meshShine;
            set
            {
                if (_meshShine == value)
                    return;

                _meshShine = value;
                OnPropertyChanged();
            }
        }

        #endregion //Mesh Shine

        #region Material Accessors

        public DisplayMaterial DefaultMaterial
        {
            // Returns null when the alias is absent.
            get => GetMaterial(_defaultMaterialAlias);
            set
            {
                if (Equals(DefaultMaterial, value))
                    return;

                SetMaterial(_defaultMaterialAlias, value);
                OnPropertyChanged();
            }
        }

        public DisplayMaterial SelectedMaterial
        {
            get => GetMaterial(_selectedMaterialAlias);
            set
            {
                if (Equals(SelectedMaterial, value))
                    return;

                SetMaterial(_selectedMaterialAlias, value);
                OnPropertyChanged();
            }
        }

        public DisplayMaterial CollidingMaterial
        {
            get => GetMaterial(_collidingMaterialAlias);
            set
            {
                if (Equals(CollidingMaterial, value))
                    return;

                SetMaterial(_collidingMaterialAlias, value);
                OnPropertyChanged();
            }
        }

        #endregion // Material Accessors

        /// <summary>
        /// UI is often affected by the user setting the systemwide scaling, don't use this number to adapt the settings
        /// As keeping track of the changes for each settings property is too tedious
        /// </summary>
        public static float DpiScaling
        {
            get
            {
                // Measured once per process and cached: 144 DPI gives 1.5, while 97 DPI (about
                // 1.01) is snapped to exactly 1.
                if (_uiScale < 0)
                {
                    try
                    {
                        _uiScale = Graphics.FromHwnd(RhinoApp.MainWindowHandle()).DpiX / 96f;
                        if (_uiScale > 0.95 && _uiScale < 1.05)
                            _uiScale = 1;
                    }
                    catch (Exception)
                    {
                        // Any failure reading the main window's DPI fixes the scale at 2 for the
                        // rest of the process.
                        _uiScale = 2;
                    }
                }
                return _uiScale;
            }
        }

        /// <summary>
        /// Not a DataMember, so data-contract serialization does not store it; the clone
        /// constructor copies it.
        /// </summary>
        public bool ShowSamples
        {
            get => _showSamples;
            set
            {
                if (_showSamples == value) return;
                _showSamples = value;
                OnPropertyChanged();
            }
        }

        #endregion // Public Properties

        #region Public Methods

        public override string ToString()
        {
            return this.ToStringFromAlias("Rhino Display Settings");
        }

        public override SettingsBase Clone()
        {
            return new RhinoDisplaySettings(this);
        }

        public bool TryGetMaterial(string alias, out DisplayMaterial material)
        {
            // A null alias throws from ToLowerInvariant; a missing alias yields false and a null
            // material.
            return Materials.TryGetValue(alias.ToLowerInvariant(), out material);
        }

        public DisplayMaterial GetMaterial(string alias)
        {
            TryGetMaterial(alias, out var material);
            return material;
        }

        public void SetMaterial(string alias, DisplayMaterial material, bool @override = true)
        {
            // With @override false an existing entry is kept and only a new alias is added; writes
            // go straight to the map and raise no change notice themselves.
            if (!Materials.TryGetValue(alias.ToLowerInvariant(), out var _) || @override)
            {
                Materials[alias.ToLowerInvariant()] = material;
            }
        }

        public bool UpdateContrastingColors()
        {
            var bg = Rhino.ApplicationSettings.AppearanceSettings.GetCurrentState().ViewportBackgroundColor;

            // Later calls return false when Rhino's background equals the one stored last time.
            if (_maxGreyscaleConstrast.HasValue && Equals(ViewportBackgroundColor, bg))
            {
                return false;
            }

            ViewportBackgroundColor = bg;

            // GetBrightness is HSL lightness from 0 to 1; a background above 0.7, such as white at
            // 1.0, gets black as the strong colour with weaker blends toward it.
            if (ViewportBackgroundColor.GetBrightness() > .7)
            {
                _maxGreyscaleConstrast = Color.White;
                // Results go to the global Current settings, not necessarily this instance.
                Current.StrongColor = Color.Black;
                Current.MediumColor = ColorHelpers.Interpolate(ViewportBackgroundColor, Current.StrongColor, 0.25);
                Current.FaintColor = ColorHelpers.Interpolate(ViewportBackgroundColor, Current.StrongColor, 0.1);
            }
            else
            {
                // Dark backgrounds get white, with larger blend factors of 0.4 and 0.2 for the
                // medium and faint colours.
                _maxGreyscaleConstrast = Color.Black;
                Current.StrongColor = Color.White;
                Current.MediumColor = ColorHelpers.Interpolate(ViewportBackgroundColor, Current.StrongColor, 0.4);
                Current.FaintColor = ColorHelpers.Interpolate(ViewportBackgroundColor, Current.StrongColor, 0.2);
            }

            return true;
        }

        #endregion //  Public Methods

        public override bool Equals(DisplaySettings other)
        {
            // Equal only when both are Rhino settings, their material maps match entry by entry
            // and the base fields agree.
            return other is RhinoDisplaySettings otherRhino && MaterialsEqual(Materials, otherRhino.Materials) && base.Equals(other);
        }

        private static bool MaterialsEqual(Dictionary<string, DisplayMaterial> a, Dictionary<string, DisplayMaterial> b)
        {
            // Order-independent: equal counts plus every key of a found in b with an equal
            // material, so {x:m1} and {x:m2} differ unless m1 equals m2.
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.Count != b.Count) return false;
            foreach (var kvp in a)
            {
                if (!b.TryGetValue(kvp.Key, out var value) || !Equals(kvp.Value, value)) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing.
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Only the number of materials is hashed, so settings with equal material maps hash alike.
                hashCode = (hashCode * 397) ^ (Materials?.Count ?? 0);
                return hashCode;
            }
        }
    }
}
