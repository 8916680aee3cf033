// Stand-in for OxyPlot.SkiaSharp.Wpf: its XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsPrefix("http://oxyplot.org/skiawpf", "oxys")]
[assembly: XmlnsDefinition("http://oxyplot.org/skiawpf", "OxyPlot.SkiaSharp.Wpf")]
