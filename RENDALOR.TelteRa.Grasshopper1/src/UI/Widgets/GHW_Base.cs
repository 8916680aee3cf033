using Grasshopper.GUI.Widgets;
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.UI.Widgets
{
    /// <summary>
    /// Base widget whose name, description and icon are fixed once at construction.
    /// </summary>
    public abstract class GHW_Base : GH_Widget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GHW_Base"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="icon">The icon.</param>
        protected GHW_Base(string name, string description, System.Drawing.Bitmap icon)
        {
            this.Name = name;
            this.Description = description;
            this.Icon_24x24 = icon;
        }

        public override string Name { get; }

        public override string Description { get; }

        public override System.Drawing.Bitmap Icon_24x24 { get; }

        /// <summary>
        /// Visible is the only member that can change after construction, so the widget can be
        /// shown or hidden later.
        /// </summary>
        public override bool Visible { get; set; }
    }
}
