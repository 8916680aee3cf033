/*
 * Registers view types in the Unity container under aliases derived from target types, then builds
 * DataTemplates that instantiate those views and caches them. Add maps each target type to an
 * alias and registers the view as a named object registration. GetTemplate resolves the alias to
 * an instance, takes that instance's type and parses a XAML template for it. Subclasses decide how
 * aliases are named.
 */
using RENDALOR.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Unity;

namespace RENDALOR.UI.WPF.Controls;

/// <summary>
/// Data template manager.
/// </summary>
internal abstract class RENDALOR_DataTemplateRegister: IDataTemplateRegister
{
    /// <summary>
    /// Target type to alias; AddTemplate also checks editor types against these keys.
    /// </summary>
    private Dictionary<Type, string> Aliases { get; } = new();
    /// <summary>
    /// Cache of generated templates keyed by the edited type.
    /// </summary>
    private Dictionary<Type, DataTemplate> Templates { get; } = new();
    protected IUnityContainer Container => RENDALOR.Runtime.Client.Instance.Container;
    protected Type? DefaultType { get; set; }
    public void Add(Type viewType, Type[]? targetTypes)
    {
        if (targetTypes != null)
            for (var i = 0; i < targetTypes.Length; i++)
            {
                var targetType = targetTypes[i];
                var alias = GetAliasFromTargetType(targetType);
                // A target type added again gets its alias overwritten.
                Aliases[targetType] = alias;
                Container.RegisterType(typeof(object), viewType, alias);
            }
    }

    public bool TryGetViewAlias(Type type, out string alias)
    {
        alias = Aliases.LookForType(type, true, true);
        // Types without an alias of their own fall back to the DefaultType alias.
        if (string.IsNullOrEmpty(alias) && DefaultType != null)
            alias = Aliases.LookForType(DefaultType, true, true);
        return !string.IsNullOrEmpty(alias);
    }

    public object? GetTemplate(Type type)
    {
        if (Templates.TryGetValue(type, out var template))
            return template;
        TryGetViewAlias(type, out var alias);
        // An instance is resolved only to learn which view type is registered under the alias.
        var targetType = Container.Resolve<object>(alias).GetType();
        template = AddTemplate(type, targetType);
        return template;
    }

    /// <summary>
    /// Get an alias from target type name.
    /// </summary>
    /// <param name="targetType">The target type.</param>
    protected abstract string GetAliasFromTargetType(Type targetType);
    protected virtual DataTemplate? AddTemplate(Type editedType, Type editorType)
    {
        // An editor type that is itself a key in Aliases gets no template, nothing is cached and
        // null is returned.
        if (Aliases.TryGetValue(editorType, out _))
            return null;
        var result = CreateTemplate(editorType);
        // Caching under the edited type lets later GetTemplate calls return early.
        Templates[editedType]=result;
        return result;
    }

    protected virtual DataTemplate? CreateTemplate(Type editorType)
    {
        var name = editorType.Name;
        var assemblyName = editorType.Assembly.GetName().Name;
        var ns = editorType.Namespace;
        var uri = $"clr-namespace:{ns};assembly={assemblyName}";
        // The XML prefix is the last namespace segment in camel case, e.g. "RENDALOR.UI.Editors"
        // gives "editors".
        var nsName = StringHelpers.ToCamelCase(ns.Split('.').Last());
        // For a type named ColorEditor the key is "TMPL_ColorEditor".
        var key = "TMPL_" + name;
        var parserContext = new ParserContext();
        // default XAML namespace =>
        parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
        parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
        // namespace to be used inside the template =>
        parserContext.XmlnsDictionary.Add(nsName, uri);
        // template definition =>
        var templateText = @"<DataTemplate x:Key=""" + key + @""">
                                                    <" + nsName + ":" + name + @"/>
                                               </DataTemplate>";
        // A parse result other than a DataTemplate becomes null.
        return XamlReader.Parse(templateText, parserContext) as DataTemplate;
    }

}
