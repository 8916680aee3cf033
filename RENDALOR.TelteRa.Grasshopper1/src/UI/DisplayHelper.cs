using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

using RENDALOR.TelteRa.RhinoCommon5.Display;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    public class GHUI_Button
    {
        private PointF _location;
        private string _text;

        public string Alias { get; set; }

        public GHUI_ButtonMode Mode { get; set; }
        /// <summary>
        /// Gets or sets if the button has been pressed.
        /// </summary>
        public bool IsPressed { get; set; }

        /// <summary>
        /// Gets or sets the Tooltip to display when the mouse hover the button.
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets if this button is Enabled and therefore, if it's active and if can be clicked.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Defines the padding that is used to calculate the width of the button based on the character you want to show on it.
        /// </summary>
        public float Padding { get; } = 4f;

        /// <summary>
        /// Gets the Width of the button
        /// </summary>
        public float Width { get; }

        /// <summary>
        /// Gets the Height of the button
        /// </summary>
        public float Height { get; }
        /// <summary>
        /// Gets or sets the Location of the button
        /// </summary>
        public PointF Location
        {
            get => _location;
            set
            {
                _location = value;
                // Zone is rebuilt from the stored Width and Height; a button whose Width is zero
                // or below keeps the zone width its Text gave it.
                Zone = new RectangleF(_location.X, _location.Y, Width > 0 ? Width : Zone.Width, Height);
            }
        }
        /// <summary>
        /// Gets or sets the background color displayed when the button is not pressed.
        /// </summary>
        public Color Background { get; set; }

        /// <summary>
        /// Gets or sets the background color displayed when the button is pressed.
        /// </summary>
        public Color PressedBackground { get; set; }

        /// <summary>
        /// Gets or sets the Text (or Icon) assigned to this button.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                // The text-based width is only used while Width is zero or below. It replaces Zone
                // but leaves Width unchanged, so a later Text measures the zone again.
                if (!string.IsNullOrEmpty(_text) && Width <= 0)
                {
                    // Width is the measured string plus Padding on both sides. A 20-pixel string
                    // with the default padding of 4 gives a 28-pixel zone.
                    Zone = new RectangleF(Location.X, Location.Y, GH_FontServer.StringWidth(_text, Font) + Padding * 2, Height);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Text (or Icon) color of the button.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the Font to use for the button.
        /// </summary>
        public Font Font { get; }

        /// <summary>
        /// Gets or sets the Zone data
        /// </summary>
        public RectangleF Zone { get; protected set; }

        /// <summary>
        /// A button at (x, y); a null font becomes the standard canvas font at fontSize.
        /// </summary>
        public GHUI_Button(GHUI_ButtonMode mode, string alias, string tooltip, float x, float y, float width, float height, string text, Font font, float fontSize, Color background, Color pressedBackground, Color textColor)
        {
            Mode = mode;
            Alias = alias;
            Tooltip = tooltip;
            Enabled = true;
            Width = width;
            Height = height;
            Font = font ?? new Font(GrasshopperDisplayHelpers.StandardAdjusted.FontFamily, fontSize);
            Background = background;
            PressedBackground = pressedBackground;
            TextColor = textColor;
            Location = new PointF(x, y);
            Text = text;
        }

        /// <summary>
        /// Occurs when Grasshopper needs to display this object.
        /// </summary>
        /// <param name="channel">Graph associated with the rendering action.</param>
        /// <param name="canvas">The Grasshopper canvas associated with the rendering action.</param>
        public void Render(Graphics channel, GH_Canvas canvas)
        {
            // Enabled buttons get the black palette and disabled ones the grey palette. The
            // capsule itself is always built with the shared defaults.
            GH_PaletteStyle buttonPalette = Enabled ? GH_Skin.palette_black_standard : GH_Skin.palette_grey_standard;
            GH_Capsule capsule = GH_Capsule.CreateCapsule(Zone, GrasshopperDisplayHelpers.DefaultPalette, GrasshopperDisplayHelpers.DefaultCornerFillet, GrasshopperDisplayHelpers.DefaultHighlight);

            capsule.RenderEngine.RenderGrips(channel);

            // A pressed button skips the skin background and highlight and gets a vertical
            // gradient from PressedBackground to a shade offset by 50.
            if (IsPressed)
            {
                using (var gradient = new LinearGradientBrush(capsule.Box, GH_GraphicsUtil.OffsetColour(PressedBackground, 0), GH_GraphicsUtil.OffsetColour(PressedBackground, 50), LinearGradientMode.Vertical))
                    channel.FillPath(gradient, capsule.OutlineShape);
            }
            else
            {
                capsule.RenderEngine.RenderBackground(channel, canvas.Viewport.Zoom, buttonPalette);
                capsule.RenderEngine.RenderHighlight(channel);
            }

            // Outlines are drawn after the fill so the pressed gradient does not cover them.
            capsule.RenderEngine.RenderOutlines(channel, canvas.Viewport.Zoom, buttonPalette);

            // The capsule is disposed before the text is drawn. From here on only Zone is used for
            // layout.
            capsule.Dispose();

            if (!string.IsNullOrEmpty(Text))
            {
                // The text alpha follows the canvas zoom fade value, so the label fades together
                // with the rest of the canvas detail.
                using (var brush = new SolidBrush(Color.FromArgb(GH_Canvas.ZoomFadeLow, TextColor)))
                    channel.DrawString(Text, Font, brush, Zone, GH_TextRenderingConstants.CenterCenter);
            }
        }
    }
    public static class GrasshopperDisplayHelpers
    {
        public static Color DefaultPressedColor { get; } = Color.DodgerBlue;
        public const GH_Palette DefaultPalette = GH_Palette.Normal;
        public const int DefaultHighlight = 0;
        public const int DefaultCornerFillet = 0;

        /// <summary>
        /// Evaluates whether a location falls under a specific <see cref="GHUI_Button"/> or not
        /// </summary>
        /// <param name="point">The point to evaluate.</param>
        /// <param name="button">The button to verify against.</param>
        public static bool IsOn(this PointF point, GHUI_Button button) => button.Zone.Contains(point);

        /// <summary>
        /// Places the buttons one after another along X, keeping their own Y.
        /// </summary>
        /// <param name="elements">The buttons to place.</param>
        /// <param name="margin">The offset added on X to each button.</param>
        public static RectangleF HorizontalStack(this List<GHUI_Button> elements, float margin = 1f)
        {
            // A null or empty list places nothing and returns an empty rectangle.
            if (elements != null && elements.Count >= 1)
            {
                float wUsed = 0f, hUsed = 0f;

                foreach (GHUI_Button element in elements)
                {
                    PointF originalLocation = element.Location;

                    // Each button is placed at the running width plus margin, not at the previous
                    // right edge plus margin. The margin is therefore added once, not summed, and
                    // buttons touch after the first offset.
                    element.Location = new PointF(wUsed + margin, originalLocation.Y);
                    wUsed += element.Zone.Width;
                    if (hUsed < element.Zone.Height) hUsed = element.Zone.Height;
                }

                // The result starts at the first button's new location. Its width is the summed
                // zone widths without the margin, its height the tallest button's.
                return new RectangleF(elements.First().Location, new SizeF(wUsed, hUsed));
            }

            return RectangleF.Empty;
        }

        /// <summary>
        /// Lays the buttons out left to right from location, all on location.Y. It returns their
        /// union: total width and tallest height.
        /// </summary>
        public static RectangleF RelocateStack(this List<GHUI_Button> elements, PointF location)
        {
            if (elements != null && elements.Count >= 1)
            {
                float wUsed = 0f, hUsed = 0f;
                for (int i = 0; i < elements.Count; i++)
                {
                    GHUI_Button element = elements[i];
                    // The first button goes exactly at location, and each later one starts at
                    // location.X plus the widths of those before it.
                    element.Location = i == 0 ? location : new PointF(wUsed + location.X, location.Y);

                    wUsed += element.Zone.Width;
                    if (hUsed < element.Zone.Height) hUsed = element.Zone.Height;
                }

                return new RectangleF(elements.First().Location, new SizeF(wUsed, hUsed));
            }

            return RectangleF.Empty;
        }

        private static Font _standardAdjusted;
        /// <summary>
        /// Checks whether the adjusted standard font uses the same family as the Grasshopper standard font.
        /// </summary>
        public static bool EnsureStandardFont()
        {
            // The font is created lazily, so this call forces that creation. It returns false when
            // the symbol font was not found and the Grasshopper standard family was used instead.
            return StandardAdjusted.FontFamily.Equals(GH_FontServer.Standard.FontFamily);
        }

        public static Font StandardAdjusted
        {
            get
            {
                // Built once and cached. Later changes to DPI scaling or installed fonts have no
                // effect on the cached font.
                if (_standardAdjusted == null)
                {
                    FontFamily family = FontFamily.Families.FirstOrDefault(f => f.Name == "Segoe UI Symbol");

                    // The point size is divided by Rhino's DPI scaling so the glyphs keep the same
                    // on-screen size. For example, at 1.5 scaling, 8 becomes about 5.33.
                    _standardAdjusted = GH_FontServer.NewFont((family ?? GH_FontServer.Standard.FontFamily), 8f / RhinoDisplaySettings.DpiScaling, FontStyle.Regular);

                    // On Windows versions before 8, Grasshopper's global standard family is also
                    // switched to the symbol font. This changes fonts across the whole canvas, not
                    // just these buttons.
                    if (family != null && IsOperatingSystemObsolete)
                    {
                        GH_FontServer.FamilyStandard = family;
                    }
                }

                return _standardAdjusted;
            }
        }
        /// <summary>
        /// Gets if windows operative system is obsolete (below 8)
        /// </summary>
        public static bool IsOperatingSystemObsolete { get; } = Environment.OSVersion.Version.Major < 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 2);
    }
}
