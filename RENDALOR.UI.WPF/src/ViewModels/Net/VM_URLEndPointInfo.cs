/*
 * Endpoint described by a URL string, which is serialized as a data member and shown first in the
 * property grid.
 */
using System;
using System.Runtime.Serialization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace RENDALOR.UI.WPF.ViewModels.Net
{
    [DataContract]
    public class VM_URLEndPointInfo : VM_EndPointInfo
    {
        private String _url;

        [DataMember, PropertyOrder(0)]
        public String Url
        {
            get => _url;
            set
            {
                if (!String.Equals(_url, value, StringComparison.Ordinal))
                {
                    _url = value;
                    OnPropertyChanged();
                }
            }
        }

        public override bool Validate()
        {
            // Checks presence only: any non-empty string passes without its format being parsed,
            // while null or empty fails.
            return !String.IsNullOrEmpty(Url);
        }
    }
}
