// Stand-in for Xceed's property grid editor definitions (Xceed.Wpf.Toolkit.PropertyGrid) and ITypeEditor (.Editors).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// A property type an editor definition applies to.
    /// </summary>
    public class TargetPropertyType
    {
        public Type Type { get; set; }
    }

    public abstract class EditorDefinitionBase : FrameworkElement
    {
        /// <summary>
        /// Property names (strings) and property types (<see cref="TargetPropertyType"/>) the definition applies to.
        /// </summary>
        public IList TargetProperties { get; set; } = new List<object>();

        internal abstract FrameworkElement GenerateEditingElement(PropertyItemBase propertyItem);

        internal bool Targets(object propertyId)
        {
            foreach (var target in TargetProperties)
            {
                if (target is TargetPropertyType targetType && propertyId is Type type && targetType.Type == type)
                    return true;
                if (target is string name && propertyId is string propertyName && name == propertyName)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Editor given as a data template, whose data context is the edited property item.
    /// </summary>
    public class EditorTemplateDefinition : EditorDefinitionBase
    {
        public DataTemplate EditingTemplate { get; set; }

        internal override FrameworkElement GenerateEditingElement(PropertyItemBase propertyItem)
        {
            var element = EditingTemplate?.LoadContent() as FrameworkElement;
            if (element != null)
                element.DataContext = propertyItem;
            return element;
        }
    }

    /// <summary>
    /// Editor definitions of a grid, looked up by property name or by property type (the nearest base type wins).
    /// </summary>
    public class EditorDefinitionCollection : Collection<EditorDefinitionBase>
    {
        public virtual EditorDefinitionBase this[object propertyId]
        {
            get
            {
                var definition = this.FirstOrDefault(d => d.Targets(propertyId));
                if (definition != null || !(propertyId is Type type))
                    return definition;

                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    definition = this.FirstOrDefault(d => d.Targets(baseType));
                    if (definition != null)
                        return definition;
                }
                return type.GetInterfaces().Select(i => this.FirstOrDefault(d => d.Targets(i))).FirstOrDefault(d => d != null);
            }
        }
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// An editor type named by a property's EditorAttribute; the grid asks it for the editing element.
    /// </summary>
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
