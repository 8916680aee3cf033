/*
 * Wraps a Rhino gumball in a display conduit with a fixed look and an identity. The constructor
 * places the gumball on a plane, builds appearance settings from per-axis enable flags and the
 * display DPI scale, and installs both as the base gumball. ApplyTransformation copies the dragged
 * frame back into the base gumball, and Refresh reinstalls the base gumball unchanged. Both keep
 * the conduit's enabled state across the reinstall. Equality and hashing go only through the
 * Identifier.
 */
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.UI.Display;
using Rhino.Geometry;
using Rhino.UI.Gumball;
using System;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Gumballs
{
    public class Gumball
        : GumballDisplayConduit,
        IEquatable<IIdentifiable>,
        IEquatable<Identifier>,
        IIdentifiable
    {
        public Gumball(
            Plane plane,
            string alias = default,
            Guid? id = default,
            bool enableXTranslation = true,
            bool enableYTranslation = true,
            bool enableZTranslation = true,
            bool enableXRotation = true,
            bool enableYRotation = true,
            bool enableZRotation = true)
        {
            var gumball = new GumballObject();
            gumball.SetFromPlane(plane);
            // The cast truncates, so a scaling of 1.5 gives 1; every handle size below is a
            // multiple of this value.
            var dpiScale = (int)RhinoDisplaySettings.DpiScaling;
            Settings = new GumballAppearanceSettings()
            {
                //Dragging Behavior

                FreeTranslate = enableXTranslation & enableYTranslation & enableZTranslation ? 1 : 0,

                // Colors.

                ColorX = DisplaySettings.Current.XAxisColor,
                ColorY = DisplaySettings.Current.YAxisColor,
                ColorZ = DisplaySettings.Current.ZAxisColor,

                // Gumball handle sizes.

                AxisThickness = dpiScale,
                ArcThickness = dpiScale,
                Radius = 40 * dpiScale,

                // Custom size of arrow head for translation handles.

                ArrowHeadLength = 10 * dpiScale,
                ArrowHeadWidth = 3 * dpiScale,
                // Enable/Disable.

                RelocateEnabled = false,
                RotateXEnabled = enableXRotation,
                RotateYEnabled = enableYRotation,
                RotateZEnabled = enableZRotation,

                ScaleXEnabled = false,
                ScaleYEnabled = false,
                ScaleZEnabled = false,

                TranslateXEnabled = enableXTranslation,
                TranslateYEnabled = enableYTranslation,
                TranslateZEnabled = enableZTranslation,

                TranslateXYEnabled = enableXTranslation & enableYTranslation,
                TranslateYZEnabled = enableYTranslation & enableZTranslation,
                TranslateZXEnabled = enableZTranslation & enableXTranslation,

                // Planar translation.

                PlanarTranslationGripCorner = 17 * dpiScale,
                PlanarTranslationGripSize = 15 * dpiScale
            };
            SetBaseGumball(gumball, Settings);
            // Without an id a fresh Guid is made, so such gumballs get distinct identifiers.
            Identity = new Identifier(alias, id ?? Guid.NewGuid());
        }

        /// <summary>
        /// True while a handle is picked, meaning a drag is in progress.
        /// </summary>
        public bool IsSelected => PickResult.Mode != GumballMode.None;

        public Identifier Identity { get; }

        public GumballAppearanceSettings Settings { get; }

        public override string ToString()
        {
            return this.ToStringFromAlias("Gumball");
        }

        public void ApplyTransformation()
        {
            // Gumball here is the conduit's dragged gumball, not this type. Only plane and
            // scale-grip distance are copied into the base frame.
            var newGumball = BaseGumball;
            var draggedFrame = Gumball.Frame;
            var target = newGumball.Frame;
            target.Plane = draggedFrame.Plane;
            target.ScaleGripDistance = draggedFrame.ScaleGripDistance;
            newGumball.Frame = target;
            // The enabled state is saved so the rebuild leaves the conduit on or off as it was.
            var enabled = Enabled;
            SetBaseGumball(newGumball, Settings);
            Enabled = enabled;
        }

        public void Refresh()
        {
            var enabled = Enabled;
            SetBaseGumball(BaseGumball, Settings);
            // Re-enables only when it was enabled before and never disables.
            if (enabled == true)
                Enabled = true;
        }

        public bool Equals(Identifier other)
        {
            if ((object)other == null)
                return false;
            // Same reference is equal without calling Identifier.Equals.
            if ((object)Identity == (object)other)
                return true;
            return other.Equals(Identity);
        }

        public bool Equals(IIdentifiable other)
        {
            return Identity?.Equals(other?.Identity) ?? false;
        }

        public override bool Equals(object obj) => Equals(obj as IIdentifiable);

        /// <summary>
        /// Hashes by Identity, matching the identity-based Equals.
        /// </summary>
        public override int GetHashCode() => Identity?.GetHashCode() ?? 0;
    }
}
