// Part of the WPF stand-in (see PresentationCore.g.cs): registers the dependency properties its types declare.
namespace System.Windows
{
    // Registers the dependency properties that the stand-in's types declare, with the CLR type's default value.
    public static class StandIn
    {
        public static DependencyProperty Register(string name, Type type, Type owner, bool attached)
        {
            var metadata = new PropertyMetadata(type.IsValueType ? Activator.CreateInstance(type) : null);
            return attached ? DependencyProperty.RegisterAttached(name, type, owner, metadata) : DependencyProperty.Register(name, type, owner, metadata);
        }

        public static DependencyPropertyKey RegisterKey(string name, Type type, Type owner, bool attached)
        {
            var metadata = new PropertyMetadata(type.IsValueType ? Activator.CreateInstance(type) : null);
            return attached ? DependencyProperty.RegisterAttachedReadOnly(name, type, owner, metadata) : DependencyProperty.RegisterReadOnly(name, type, owner, metadata);
        }
    }
}
