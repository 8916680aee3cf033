using RENDALOR.TelteRa.Grasshopper1.Runtime;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.UI
{
    /// <seealso cref="RENDALOR.TelteRa.Grasshopper1.UI.GHCA_Metadata" />
    public sealed class GHCA_SessionSettings : GHCA_Metadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GHCA_SessionSettings"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public GHCA_SessionSettings(SessionSettingsSurrogate owner)
            : base(owner)
        {
            // The setter below ignores every value, so this base assignment is the only way the
            // pivot is ever set, pinning the component at (-50, -50).
            base.Pivot = new PointF(-50, -50);
        }

        /// <inheritdoc />
        public override PointF Pivot
        {
            get => base.Pivot;
            set { }
        }
    }
}
