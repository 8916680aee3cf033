/*
 * Turns a path or address string into something displayable: a BitmapImage for local image files,
 * a Viewbox parsed from a local .xaml file, or a downloaded bitmap for anything else. Bitmap load
 * failures are written to Trace and yield null, while empty input yields an empty Image control.
 * ConvertBack always returns null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace RENDALOR.UI.WPF.Converters
{
    public class CVRT_PathToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;

            if (string.IsNullOrEmpty(path)) return new Image();

            // Needs an absolute path or address; a relative one or other text gives null.
            Uri src;
            if (!Uri.TryCreate(path, UriKind.Absolute, out src)) return null;

            object retVal;

            // Missing files, and local files with other extensions, fall through to the WebClient
            // download below.
            if (src.IsFile && File.Exists(path))
            {
                var ext = System.IO.Path.GetExtension(path);

                // The extension test is case-sensitive, so .PNG or .Jpg skips this branch and goes
                // to the download path.
                if (ext.Equals(".bmp") || ext.Equals(".gif") || ext.Equals(".jpeg") || ext.Equals(".jpg") || ext.Equals(".png"))
                {
                    try
                    {
                        var source = new BitmapImage();
                        source.BeginInit();
                        // OnLoad decodes the whole image during EndInit, so the file is not kept
                        // open after conversion.
                        source.CacheOption = BitmapCacheOption.OnLoad;
                        source.UriSource = src;
                        source.EndInit();
                        retVal = source;
                    }
                    catch
                    {
                        Trace.Write(string.Format("Image loading failed: {0}", src));
                        retVal = null;
                    }

                    return retVal;
                }

                if (ext.Equals(".xaml"))
                {
                    // With no XML resolver, no external resources are fetched while reading. The
                    // root must be a Viewbox or the cast throws, and unlike the bitmap branches,
                    // errors here reach the caller.
                    var xmlReader = new XmlTextReader(path) { XmlResolver = null };
                    var viewbox = (Viewbox)XamlReader.Load(xmlReader);

                    viewbox.Stretch = Stretch.UniformToFill;
                    // NaN clears any fixed size set in the file, so the Viewbox sizes to its
                    // container.
                    viewbox.Width = double.NaN;
                    viewbox.Height = double.NaN;

                    return viewbox;
                }
            }

            try//in order to catch corrupted or non existing images
            {
                using (var client = new WebClient())
                using (var memStream = new MemoryStream(client.DownloadData(src)))
                {
                    var source = new BitmapImage();
                    source.BeginInit();
                    source.CacheOption = BitmapCacheOption.OnLoad;
                    // OnLoad matters here because the bitmap must be fully decoded before the
                    // using block disposes the memory stream.
                    source.StreamSource = memStream;
                    source.EndInit();
                    retVal = source;
                }
            }
            catch
            {
                Trace.Write(string.Format("Image loading failed: {0}", src));
                retVal = null;
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
