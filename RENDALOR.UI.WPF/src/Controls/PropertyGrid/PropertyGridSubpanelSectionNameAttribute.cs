using System;

namespace RENDALOR.UI.Attributes
{
    /// <summary>
    /// Names the property grid section in which a property is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGridSubpanelSectionNameAttribute : Attribute
    {
        public PropertyGridSubpanelSectionNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace RENDALOR.UI.WPF
{
    /// <summary>
    /// Names of the property grid sections of the WPF views.
    /// </summary>
    public static class HALSDK_WPF
    {
        public const string FosterHALSDK_PropertyGridSection_UI = "UI";
    }
}
