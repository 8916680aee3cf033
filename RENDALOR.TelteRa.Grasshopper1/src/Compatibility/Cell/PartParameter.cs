/*
 * Grasshopper parameter type for PartWrapper values that hold IObjectGraphEntity objects. The
 * constructor hands the base a fixed GUID literal, true, the Cell toolbar category, primary
 * exposure and the PartParameter icon.
 */
using System;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using RENDALOR.Communications;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Units;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using RENDALOR.UI.Display;
using RENDALOR.TelteRa.RhinoCommon5.Display;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell
{
    public class PartParameter : Parameter<PartWrapper, IObjectGraphEntity>
    {
        /// <summary>
        /// The GUID is a literal rather than generated, so it is the same value in every session.
        /// </summary>
        public PartParameter()
            : base(new Guid("{7F2CD703-9810-42CC-9988-BF2AE1734755}"), true, RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.CategoryName_Cell, GH_Exposure.primary, Resources.ParameterIcons.ParameterIcons.PartParameter)
        { }
    }
}
