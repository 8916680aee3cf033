/*
 * Adds a name, compared ordinally, to the IP endpoint; it keeps the inherited Validate, so the
 * name, even null or empty, never affects validation.
 */
using System;
using System.Runtime.Serialization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Net
{
    [DataContract]
    public class VM_NamedIPEndPointInfo : VM_IPEndPointInfo
    {
        private String _name;

        [DataMember, PropertyOrder(1)]
        public String Name
        {
            get => _name;
            set
            {
                if (!String.Equals(_name , value, StringComparison.Ordinal))
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
