/*
 * Shows or hides a property by passing isVisible to ReflectionHelpers as the Browsable field of
 * that property's BrowsableAttribute, forwarding silent unchanged.
 */
using RENDALOR.Helpers;
using System.ComponentModel;

namespace RENDALOR.UI.Controls.PropertyGrid
{
    public static class PropertyGridHelpers
    {
        public static void SetPropertyVisibility(object instance, string propertyName, object isVisible, bool silent = true)
        {
            ReflectionHelpers.SetPropertyAttributeField<BrowsableAttribute>(instance, propertyName, nameof(BrowsableAttribute.Browsable), isVisible, silent);
        }
    }
}
