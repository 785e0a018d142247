/*
 * Converts System.Drawing bitmaps into frozen WPF image sources for bindings by encoding each
 * bitmap as PNG in memory and decoding it again with a BitmapImage; only the forward direction is
 * supported.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Turns the System.Drawing bitmaps of the selection items into WPF image sources.
    /// </summary>
    [ComVisible(false)]
    public class BitmapToImageSourceConverter : IValueConverter
    {
        public static ImageSource ConvertToImageSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // Save leaves the stream at its end, so it is rewound here; without this the
                // decoder would find no data.
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Bitmap becomes null through the as-cast, and the binding then
            // gets no image.
            return ConvertToImageSource(value as System.Drawing.Bitmap);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
