/*
 * Holds the display colours and a few drawing options as one serializable settings object. Every
 * colour lives in the case-insensitive Colors dictionary under a lower-cased alias, and brightness
 * variants are stored under the alias plus the brightness name. The named colour properties cache
 * their entry and reread it after each set. The default constructor fills the palette while
 * _isInitialized is false, so those writes stay out of CustomColors. Once it is true, every
 * SetColor call also records the colour in CustomColors, the only colour map marked for
 * serialization, and assigning CustomColors first restores the previously customized keys before
 * layering the new set over Colors.
 */
namespace RENDALOR.UI.Display
{
    using RENDALOR.Helpers;
    using RENDALOR.Units;
    using RENDALOR.Units.Length;
    using RENDALOR.UI.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class DisplaySettings : SettingsBase, IEquatable<DisplaySettings>
    {
        /// <summary>
        /// Stays false while a constructor fills the palette. While it is false, GetColor returns
        /// default(Color) and SetColor writes only to Colors, so built-in defaults are never
        /// recorded as custom colours.
        /// </summary>
        private bool _isInitialized;
        private const string _informationColorAlias = "information";
        private Color? _informationColor;
        private const string _remarkColorAlias = "remark";
        private Color? _remarkColor;
        private const string _warningColorAlias = "warning";
        private Color? _warningColor;
        private const string _errorColorAlias = "error";
        private Color? _errorColor;
        private const string _exceptionColorAlias = "exception";
        private Color? _exceptionColor;
        private const string _xColorAlias = "x";
        private Color? _xColor;
        private const string _yColorAlias = "y";
        private Color? _yColor;
        private const string _zColorAlias = "z";
        private Color? _zColor;
        private const string _faintColorAlias = "faint";
        private Color? _faintColor;
        private const string _mediumColorAlias = "medium";
        private Color? _mediumColor;
        private const string _strongColorAlias = "strong";
        private Color? _strongColor;
        private const string _defaultPartColorAlias = "defaultPart";
        private Color? _defaultPartColor;
        /// <summary>
        /// Holds the colours set after construction, keyed like Colors. Through the CustomColors
        /// property this map is what gets serialized, and its keys are what the CustomColors setter
        /// resets when a new set is assigned.
        /// </summary>
        private Dictionary<string, Color> _customColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
        private const string _accent0Alias = "accent0";
        private const string _superBright = "xbright";
        private const string _bright = "bright";
        private const string _dark = "dark";
        private const string _superDark = "superdark";
        private Color? _accent0;
        private const string _selectableColorAlias = "selectable";
        private Color? _selectableColor;
        private bool _drawVisuals = true;        
        /// <summary>
        /// Defaults to 0.01 m. It is compared with == in the setter and with Equals in
        /// Equals(DisplaySettings).
        /// </summary>
        private Length _targetAxesLength = (Length)(m)0.01;

        /// <summary>
        /// The initializer is the only assignment, so every instance reports itself valid.
        /// </summary>
        public override bool IsValid { get; } = true;

        /// <summary>
        /// Holds every resolved colour, keyed by alias plus an optional lower-cased brightness
        /// suffix. Because lookups use OrdinalIgnoreCase, "Accent0" and "accent0" name the same
        /// entry.
        /// </summary>
        protected Dictionary<string, Color> Colors { get; } = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

        public DisplaySettings()
        {
            // The neutral shades go first because the information colour below is copied from the
            // medium entry.
            this.FaintColor = Color.FromArgb(255, 212, 212, 212);
            this.MediumColor = Color.Gray;
            this.StrongColor = Color.Black;

            // Each axis setter compares against its getter first. Before initialization that
            // getter yields default(Color), so each real colour differs and is stored, and the
            // setter then clears the cache the getter just filled.
            this.XAxisColor = Color.Red;
            this.YAxisColor = Color.LimeGreen;
            this.ZAxisColor = Color.DodgerBlue;

            // Reads Colors directly because MediumColor goes through GetColor, which returns
            // default(Color) until _isInitialized is set at the end of the constructor.
            this.InformationColor = this.Colors[_mediumColorAlias];
            this.RemarkColor = Color.LightSkyBlue;
            this.WarningColor = Color.Orange;
            this.ErrorColor = Color.Red;
            this.ExceptionColor = Color.DarkRed;

            // Each accent gets a regular entry plus four brightness variants. SetColor appends the
            // brightness name and lower-cases the result, so SuperBright for accent0 is stored as
            // accent0superbright.
            this.SetColor(_accent0Alias, Color.FromArgb(17, 157, 218), Brightness.Regular, true);
            this.SetColor(_accent0Alias, Color.FromArgb(99, 189, 228), Brightness.SuperBright, true);
            this.SetColor(_accent0Alias, Color.FromArgb(57, 172, 222), Brightness.Bright, true);
            this.SetColor(_accent0Alias, Color.FromArgb(4, 142, 201), Brightness.Dark, true);
            this.SetColor(_accent0Alias, Color.FromArgb(3, 97, 138), Brightness.SuperDark, true);
            this.SetColor(_selectableColorAlias, Color.FromArgb(139, 208, 237), Brightness.Regular, true);

            // accent1 to accent9 repeat the same five-entry pattern, giving ten accents in all.
            // GetContrastingColors arrives at that count by counting their SuperDark keys and
            // expects all five entries for each one.
            this.SetColor("accent1", Color.FromArgb(255, 150, 9), Brightness.Regular, true);
            this.SetColor("accent1", Color.FromArgb(255, 190, 104), Brightness.SuperBright, true);
            this.SetColor("accent1", Color.FromArgb(255, 170, 56), Brightness.Bright, true);
            this.SetColor("accent1", Color.FromArgb(255, 146, 0), Brightness.Dark, true);
            this.SetColor("accent1", Color.FromArgb(219, 125, 0), Brightness.SuperDark, true);

            this.SetColor("accent2", Color.FromArgb(235, 8, 137), Brightness.Regular, true);
            this.SetColor("accent2", Color.FromArgb(241, 98, 179), Brightness.SuperBright, true);
            this.SetColor("accent2", Color.FromArgb(237, 53, 157), Brightness.Bright, true);
            this.SetColor("accent2", Color.FromArgb(226, 0, 128), Brightness.Dark, true);
            this.SetColor("accent2", Color.FromArgb(176, 0, 99), Brightness.SuperDark, true);

            this.SetColor("accent3", Color.FromArgb(8, 226, 109), Brightness.Regular, true);
            this.SetColor("accent3", Color.FromArgb(95, 234, 159), Brightness.SuperBright, true);
            this.SetColor("accent3", Color.FromArgb(51, 229, 133), Brightness.Bright, true);
            this.SetColor("accent3", Color.FromArgb(0, 212, 99), Brightness.Dark, true);
            this.SetColor("accent3", Color.FromArgb(0, 155, 72), Brightness.SuperDark, true);

            this.SetColor("accent4", Color.FromArgb(180, 14, 221), Brightness.Regular, true);
            this.SetColor("accent4", Color.FromArgb(204, 98, 230), Brightness.SuperBright, true);
            this.SetColor("accent4", Color.FromArgb(191, 55, 225), Brightness.Bright, true);
            this.SetColor("accent4", Color.FromArgb(165, 3, 205), Brightness.Dark, true);
            this.SetColor("accent4", Color.FromArgb(117, 2, 145), Brightness.SuperDark, true);

            this.SetColor("accent5", Color.FromArgb(36, 61, 224), Brightness.Regular, true);
            this.SetColor("accent5", Color.FromArgb(112, 129, 232), Brightness.SuperBright, true);
            this.SetColor("accent5", Color.FromArgb(73, 94, 227), Brightness.Bright, true);
            this.SetColor("accent5", Color.FromArgb(12, 39, 209), Brightness.Dark, true);
            this.SetColor("accent5", Color.FromArgb(10, 29, 150), Brightness.SuperDark, true);

            this.SetColor("accent6", Color.FromArgb(255, 209, 9), Brightness.Regular, true);
            this.SetColor("accent6", Color.FromArgb(255, 227, 104), Brightness.SuperBright, true);
            this.SetColor("accent6", Color.FromArgb(255, 218, 56), Brightness.Bright, true);
            this.SetColor("accent6", Color.FromArgb(255, 207, 0), Brightness.Dark, true);
            this.SetColor("accent6", Color.FromArgb(219, 178, 0), Brightness.SuperDark, true);

            this.SetColor("accent7", Color.FromArgb(113, 26, 223), Brightness.Regular, true);
            this.SetColor("accent7", Color.FromArgb(161, 106, 231), Brightness.SuperBright, true);
            this.SetColor("accent7", Color.FromArgb(136, 65, 227), Brightness.Bright, true);
            this.SetColor("accent7", Color.FromArgb(96, 8, 208), Brightness.Dark, true);
            this.SetColor("accent7", Color.FromArgb(69, 6, 149), Brightness.SuperDark, true);

            this.SetColor("accent8", Color.FromArgb(224, 253, 9), Brightness.Regular, true);
            this.SetColor("accent8", Color.FromArgb(236, 253, 103), Brightness.SuperBright, true);
            this.SetColor("accent8", Color.FromArgb(230, 253, 56), Brightness.Bright, true);
            this.SetColor("accent8", Color.FromArgb(222, 252, 0), Brightness.Dark, true);
            this.SetColor("accent8", Color.FromArgb(189, 214, 0), Brightness.SuperDark, true);

            this.SetColor("accent9", Color.FromArgb(136, 246, 8), Brightness.Regular, true);
            this.SetColor("accent9", Color.FromArgb(180, 248, 101), Brightness.SuperBright, true);
            this.SetColor("accent9", Color.FromArgb(158, 247, 55), Brightness.Bright, true);
            this.SetColor("accent9", Color.FromArgb(129, 241, 0), Brightness.Dark, true);
            this.SetColor("accent9", Color.FromArgb(107, 199, 0), Brightness.SuperDark, true);
            this.DefaultPartColor = Color.FromArgb(250, 250, 250);
            // Set last, so none of the defaults above land in CustomColors, while later SetColor
            // calls do.
            this._isInitialized = true;
        }

        /// <summary>
        /// Copy constructor used by Clone. _isInitialized is set only after the copy, so the copied
        /// colours go only into Colors, and CustomColors is copied separately.
        /// </summary>
        protected DisplaySettings(DisplaySettings clonee)
        {
            // Assigns the backing field and bypasses the setter, so no PropertyChanged is raised
            // on the new object.
            this._drawVisuals = clonee.DrawVisuals;
            this._targetAxesLength = ((Measurement<m, Length>)clonee.TargetAxesLength).Clone();

            // Keys already carry any brightness suffix, so passing Brightness.Regular stores each
            // entry under its exact key; for example, accent3dark is copied as accent3dark rather
            // than accent3darkdark.
            foreach (KeyValuePair<string, Color> kvp in clonee.Colors)
                this.SetColor(kvp.Key, kvp.Value, Brightness.Regular, true);
            // A null map stays null. Otherwise a new case-insensitive dictionary is built, so
            // later SetColor calls on either object touch only that object's CustomColors.
            this._customColors = clonee.CustomColors == null ? null : new Dictionary<string, Color>(clonee.CustomColors, StringComparer.OrdinalIgnoreCase);
            this._isInitialized = true;
        }

        /// <summary>
        /// Forwards to the Display member of UIDefaultSettings.Current and walks that chain again
        /// on every read.
        /// </summary>
        public static DisplaySettings Current => UIDefaultSettings.Current.Display;

        [DataMember]
        protected Dictionary<string, Color> CustomColors
        {
            get => this._customColors;
            set
            {
                // Dictionary does not override Equals, so this returns early only when the same
                // instance, or null twice, is assigned. An equal but distinct dictionary still
                // runs the reset below.
                if (object.Equals(this._customColors, value))
                    return;

                // Keys from the previous custom set are reset first, to their built-in default
                // where one exists and otherwise removed from Colors.
                if (this.CustomColors != null)
                {
                    // A fresh default instance supplies the built-in palette. For example, a
                    // custom "warning" reverts to Orange, while a custom key with no default is
                    // removed from Colors.
                    Dictionary<string, Color> defaults = new DisplaySettings().Colors;
                    foreach (var v in this.CustomColors.Keys)
                        if (defaults.TryGetValue(v, out Color d))
                            this.Colors[v] = d;
                        else
                            this.Colors.Remove(v);
                }

                // The incoming map is copied into a case-insensitive dictionary, so the caller's
                // instance is not kept and keys match regardless of case.
                this._customColors = value == null ? null : new Dictionary<string, Color>(value, StringComparer.OrdinalIgnoreCase);
                // The event fires before the new colours reach Colors, so a handler that reads
                // Colors at this point still sees the reset values.
                this.OnPropertyChanged(nameof(this.CustomColors));
                if (this.CustomColors != null)
                    foreach (var v in this.CustomColors)
                        this.Colors[v.Key] = v.Value;
            }
        }

        [DataMember]
        public bool DrawVisuals
        {
            get => this._drawVisuals;
            set
            {
                // An equal assignment returns early, so PropertyChanged is raised only on a real
                // change.
                if (this._drawVisuals == value)
                    return;

                this._drawVisuals = value;
                this.OnPropertyChanged(nameof(this.DrawVisuals));
            }
        }

        [DataMember]
        public Length TargetAxesLength
        {
            get => this._targetAxesLength;
            set
            {
                // Length's == operator decides whether a change is reported.
                if (this._targetAxesLength == value)
                    return;

                this._targetAxesLength = value;
                this.OnPropertyChanged(nameof(this.TargetAxesLength));
            }
        }

        public Color InformationColor
        {
            get
            {
                // Lazy cache: the first read after construction or after a set loads the entry
                // from Colors through GetColor and stores it in the field. Later reads return the
                // cached value without a dictionary lookup.
                Color c = this._informationColor ?? default;
                if (!this._informationColor.HasValue)
                    this._informationColor = c = this.GetColor(_informationColorAlias);
                return c;
            }
            set
            {
                // Clearing the cache before SetColor makes the next get reread Colors. Unlike the
                // axis and accent setters, this setter has no equality check, so assigning the
                // current colour still raises PropertyChanged and records the colour in
                // CustomColors.
                this._informationColor = null;
                this.SetColor(_informationColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.InformationColor));
            }
        }

        public Color RemarkColor
        {
            get
            {
                Color c = this._remarkColor ?? default;
                if (!this._remarkColor.HasValue)
                    this._remarkColor = c = this.GetColor(_remarkColorAlias);
                return c;
            }
            set
            {
                this._remarkColor = null;
                this.SetColor(_remarkColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.RemarkColor));
            }
        }

        public Color WarningColor
        {
            get
            {
                Color c = this._warningColor ?? default;
                if (!this._warningColor.HasValue)
                    this._warningColor = c = this.GetColor(_warningColorAlias);
                return c;
            }
            set
            {
                this._warningColor = null;
                this.SetColor(_warningColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.WarningColor));
            }
        }

        public Color ErrorColor
        {
            get
            {
                Color c = this._errorColor ?? default;
                if (!this._errorColor.HasValue)
                    this._errorColor = c = this.GetColor(_errorColorAlias);
                return c;
            }
            set
            {
                this._errorColor = null;
                this.SetColor(_errorColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.ErrorColor));
            }
        }

        public Color ExceptionColor
        {
            get
            {
                Color c = this._exceptionColor ?? default;
                if (!this._exceptionColor.HasValue)
                    this._exceptionColor = c = this.GetColor(_exceptionColorAlias);
                return c;
            }
            set
            {
                this._exceptionColor = null;
                this.SetColor(_exceptionColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.ExceptionColor));
            }
        }

        public Color XAxisColor
        {
            get
            {
                Color c = this._xColor ?? default;
                if (!this._xColor.HasValue)
                    this._xColor = c = this.GetColor(_xColorAlias);
                return c;
            }
            set
            {
                // Comparing with the getter may fill _xColor, which the lines below clear again.
                // An unchanged colour returns before Colors or CustomColors is touched.
                if (this.XAxisColor == value)
                    return;

                this._xColor = null;
                this.SetColor(_xColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.XAxisColor));
            }
        }

        public Color YAxisColor
        {
            get
            {
                Color c = this._yColor ?? default;
                if (!this._yColor.HasValue)
                    this._yColor = c = this.GetColor(_yColorAlias);
                return c;
            }
            set
            {
                if (this.YAxisColor == value)
                    return;

                this._yColor = null;
                this.SetColor(_yColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.YAxisColor));
            }
        }

        public Color ZAxisColor
        {
            get
            {
                Color c = this._zColor ?? default;
                if (!this._zColor.HasValue)
                    this._zColor = c = this.GetColor(_zColorAlias);
                return c;
            }
            set
            {
                if (this.ZAxisColor == value)
                    return;

                this._zColor = null;
                this.SetColor(_zColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.ZAxisColor));
            }
        }

        public Color FaintColor
        {
            get
            {
                Color c = this._faintColor ?? default;
                if (!this._faintColor.HasValue)
                    this._faintColor = c = this.GetColor(_faintColorAlias);
                return c;
            }
            set
            {
                this._faintColor = null;
                this.SetColor(_faintColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.FaintColor));
            }
        }

        public Color MediumColor
        {
            get
            {
                Color c = this._mediumColor ?? default;
                if (!this._mediumColor.HasValue)
                    this._mediumColor = c = this.GetColor(_mediumColorAlias);
                return c;
            }
            set
            {
                this._mediumColor = null;
                this.SetColor(_mediumColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.MediumColor));
            }
        }

        public Color StrongColor
        {
            get
            {
                Color c = this._strongColor ?? default;
                if (!this._strongColor.HasValue)
                    this._strongColor = c = this.GetColor(_strongColorAlias);
                return c;
            }
            set
            {
                this._strongColor = null;
                this.SetColor(_strongColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.StrongColor));
            }
        }

        public Color DefaultPartColor
        {
            get
            {
                Color c = this._defaultPartColor ?? default;
                if (!this._defaultPartColor.HasValue)
                    this._defaultPartColor = c = this.GetColor(_defaultPartColorAlias);
                return c;
            }
            set
            {
                this._defaultPartColor = null;
                this.SetColor(_defaultPartColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.DefaultPartColor));
            }
        }

        public Color AccentColor
        {
            get
            {
                // Covers only the regular accent0 entry. The brightness variants have no cached
                // property and are reached through GetColor or TryGetColor with keys such as
                // accent0dark.
                Color c = this._accent0 ?? default;
                if (!this._accent0.HasValue)
                    this._accent0 = c = this.GetColor(_accent0Alias);
                return c;
            }
            set
            {
                if (this.AccentColor == value)
                    return;

                this._accent0 = null;
                this.SetColor(_accent0Alias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.AccentColor));
            }
        }

        public Color SelectableColor
        {
            get
            {
                Color c = this._selectableColor ?? default;
                if (!this._selectableColor.HasValue)
                    this._selectableColor = c = this.GetColor(_selectableColorAlias);
                return c;
            }
            set
            {
                this._selectableColor = null;
                this.SetColor(_selectableColorAlias, value, Brightness.Regular, true);
                this.OnPropertyChanged(nameof(this.SelectableColor));
            }
        }

        public override string ToString() => 
            StringHelpers.ToStringFromAlias(this, "Display Settings", true);

        /// <summary>
        /// Goes through the copy constructor, so the clone starts with the same Colors entries and
        /// a separate CustomColors dictionary with the same pairs.
        /// </summary>
        public override SettingsBase Clone() => 
            new DisplaySettings(this);

        /// <summary>
        /// A null alias throws NullReferenceException from ToLowerInvariant. A missing key returns
        /// false and leaves color as default(Color).
        /// </summary>
        public bool TryGetColor(string alias, out Color color) =>
            this.Colors.TryGetValue(alias.ToLowerInvariant(), out color);

        /// <summary>
        /// Before initialization this returns default(Color) without any lookup. Afterwards an
        /// unknown alias throws KeyNotFoundException from the indexer, so callers unsure of a key
        /// should use TryGetColor.
        /// </summary>
        public Color GetColor(string alias) => 
            this._isInitialized ? this.Colors[alias] : default;

        public List<Color> GetContrastingColors(int colorCount)
        {
            List<Color> colors = new List<Color>();

            // Counts accents by their SuperDark entries, which gives 10 (accent0 to accent9) with
            // the default palette. Accent numbers must run from 0 without gaps, because each
            // accentN key is looked up directly below and a missing one throws
            // KeyNotFoundException.
            int accentColorCount = this.Colors.Keys.Count(c => c.StartsWith("accent") && c.EndsWith(Brightness.SuperDark.ToString(), StringComparison.InvariantCultureIgnoreCase));

            // Colours are taken for every accent at one brightness before moving on to the next
            // brightness, in this order. For example, with colorCount 12 and ten accents the
            // result is accent0 to accent9 regular, then accent0superdark and accent1superdark.
            Brightness[] brightnesses = new Brightness[] { Brightness.Regular, Brightness.SuperDark, Brightness.Dark, Brightness.SuperBright, Brightness.Bright };
            for (int b = 0; b < brightnesses.Length; b++)
            {
                Brightness brightness = brightnesses[b];
                // Regular adds no suffix, which matches how SetColor builds its keys.
                string brightnessAlias = brightness == Brightness.Regular ? string.Empty : brightness.ToString();
                for (int a = 0; a < accentColorCount; a++)
                {
                    string accentAlias = string.Format("accent{0}{1}", a, brightnessAlias).ToLowerInvariant();
                    colors.Add(this.Colors[accentAlias]);
                    // The count is checked only after each add, so at most accents times five
                    // colours (50 by default) are returned. A colorCount of zero or less never
                    // matches, so it yields the full list.
                    if (colors.Count == colorCount)
                        break;
                }

                if (colors.Count == colorCount)
                    break;
            }

            return colors;
        }

        public void SetColor(string alias, Color color, Brightness brightness = Brightness.Regular, bool @override = true)
        {
            // The key is the alias plus the brightness name, lower-cased, and Regular adds
            // nothing. For example, ("accent2", c, Dark) writes accent2dark.
            string key = (alias + (brightness == Brightness.Regular ? string.Empty : brightness.ToString())).ToLowerInvariant();
            // With override false, an existing key is left untouched and nothing is recorded. A
            // key not yet present is always written.
            if (!this.Colors.TryGetValue(key, out _) || @override)
            {
                this.Colors[key] = color;
                // Only writes made after construction are recorded, so CustomColors holds only
                // post-construction changes. A null map is recreated first because the
                // CustomColors setter or the copy constructor can leave it null.
                if (this._isInitialized)
                {
                    if (this._customColors == null)
                        this._customColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
                    this.CustomColors[key] = color;
                }
            }
        }

        /// <summary>
        /// Any object that is not a DisplaySettings becomes null in the cast and compares unequal.
        /// </summary>
        public override bool Equals(object other) => 
            this.Equals(other as DisplaySettings);

        public virtual bool Equals(DisplaySettings other)
        {
            if (other == null)
                return false;

            // Colours are compared as sets of key/value pairs: equal counts plus an empty Except
            // means every pair here also appears in the other. CustomColors is not compared on its
            // own, only through its effect on Colors, and Identity comes from SettingsBase.
            return ReferenceEquals(this, other) || (this.Identity.Equals(other.Identity) && ((this.Colors.Count == other.Colors.Count && !this.Colors.Except(other.Colors).Any()) && (Equals(this.DrawVisuals, other.DrawVisuals) && Equals(this.TargetAxesLength, other.TargetAxesLength))));
        }
    }
}
