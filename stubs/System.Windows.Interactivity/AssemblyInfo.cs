// Stand-in for Blend's System.Windows.Interactivity: its XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactivity", "i")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
