/*
 * Builds a configurator alias from a type name by dropping an interface's first letter and the
 * VM_, ViewModel and Configurator parts, then appending Configurator.
 */
using System;

namespace RENDALOR.UI.WPF.Controls
{
    class RENDALOR_ConfiguratorRegister : RENDALOR_DataTemplateRegister
    {
        protected override string GetAliasFromTargetType(Type targetType)
        {
            string typeName = targetType.Name;

            if (targetType.IsInterface) typeName = typeName.Remove(0, 1);

            // For example, IVM_LightConfigurator becomes VM_LightConfigurator, then Light, then
            // LightConfigurator.
            return typeName.Replace("VM_", "").Replace("ViewModel", "").Replace("Configurator", "") + "Configurator";
        }
    }
}
