/*
 * Grasshopper parameter type for SignalWrapper values holding ElectricSignal objects. Its
 * constructor gives the base a fixed GUID, false where PartParameter passes true, the Cell
 * category, primary exposure and the SignalParameter icon.
 */
using System;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using RENDALOR.Units;
using Grasshopper;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RENDALOR.TelteRa.Grasshopper1.UI;
using Unity;
using RENDALOR.Runtime;
using RENDALOR.UI.Attributes;
using Grasshopper.Kernel.Types;
using RENDALOR.Communications;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell
{
    public class SignalParameter : Parameter<SignalWrapper, ElectricSignal>
    {
        /// <summary>
        /// The GUID literal stays constant across sessions, unlike a generated one.
        /// </summary>
        public SignalParameter()
            : 
            base(new Guid("{D5CDC3F1-137E-4D1A-A48E-A9C3ABAA3162}"), false, RENDALOR.TelteRa.Grasshopper1.Resources.Toolbar.CategoryName_Cell, Grasshopper.Kernel.GH_Exposure.primary, RENDALOR.TelteRa.Grasshopper1.Resources.ParameterIcons.ParameterIcons.SignalParameter)
        { }

    }

}
