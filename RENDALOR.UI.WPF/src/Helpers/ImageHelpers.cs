/*
 * Writes a BitmapImage as a single-frame PNG; FileMode.Create overwrites any existing file, and
 * the stream is disposed after encoding.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace RENDALOR.UI.WPF.Helpers;

public static class ImageHelpers
{
    #region Instance Methods

    public static void Save(this BitmapImage image, string path)
    {
        var png = new PngBitmapEncoder();
        png.Frames.Add(BitmapFrame.Create(image));

        using var stream = new FileStream(path, FileMode.Create);
        png.Save(stream);
    }

    #endregion
}
