/*
 * Serializable endpoint view model base; subclasses supply their own Validate rule.
 */
using System.Runtime.Serialization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Net
{
    [DataContract]
    public abstract class VM_EndPointInfo : UI.ViewModels.VM_Base
    {
        public abstract bool Validate();
    }
}
