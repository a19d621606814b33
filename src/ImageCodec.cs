/*
 * Converts images between the GDI+ System.Drawing types, WPF image controls and base64 text. GDI+
 * images, including those read from a file, are saved into a memory stream in a chosen format and
 * base64-encoded, and base64 text is decoded back into a GDI+ image. WPF controls reach GDI+ by
 * encoding their source as PNG bytes and reading a Bitmap from them. GDI+ images reach WPF through
 * a GDI bitmap handle that is turned into a BitmapSource.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

public static class ImageCodec
{
    public static string FileToDataUri(string file)
    {
        string dataUri = string.Empty;
        // Image.FromFile keeps the file locked until the image is disposed, so the using block
        // releases it once the text has been built.
        using (Image img = Image.FromFile(file))
        {
            // The endings are tested in order and case-sensitively. A path that matches none of
            // the three falls to the last branch, which re-encodes the image as JPEG whatever
            // format it was read in.
            if (file.EndsWith(StringTable.ew(-1053018344)))
            {
                dataUri = StringTable.ew(-1053018349) + EncodeImage(img, ImageFormat.Png);
            }
            else if (file.EndsWith(StringTable.ew(-1053018256)))
            {
                dataUri = StringTable.ew(-1053018261) + EncodeImage(img, ImageFormat.Gif);
            }
            else if (file.EndsWith(StringTable.ew(-1053018296)))
            {
                dataUri = StringTable.ew(-1053018301) + EncodeImage(img, ImageFormat.Bmp);
            }
            else
            {
                dataUri = StringTable.ew(-1053018464) + EncodeImage(img, ImageFormat.Jpeg);
            }
        }

        return dataUri;
    }

    public static string EncodeImage(Image image, ImageFormat format)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            image.Save(ms, format);
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    public static byte[] ToPngBytes(System.Windows.Controls.Image img)
    {
        BitmapSource image = img.Source as BitmapSource;
        MemoryStream memoryStream = new MemoryStream();
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        // The control's source is written as a single PNG frame, so the returned bytes hold one
        // image.
        encoder.Frames.Add(BitmapFrame.Create(image));
        encoder.Save(memoryStream);
        return memoryStream.ToArray();
    }

    public static string ToBase64Png(Image imageIn)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            imageIn.Save(ms, ImageFormat.Png);
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    public static Image Base64ToImage(string base64ImageString)
    {
        // FromBase64String throws FormatException on text that is not valid base64. The stream is
        // left open: a GDI+ image read from a stream needs that stream for its whole lifetime.
        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64ImageString));
        return Image.FromStream(memoryStream);
    }

    public static Image WpfToBitmap(System.Windows.Controls.Image img)
    {
        // Crosses from WPF to GDI+ by round-tripping through encoded PNG bytes rather than copying
        // pixels directly.
        return new Bitmap(new MemoryStream(ImageCodec.ToPngBytes(img)));
    }

    public static System.Windows.Controls.Image BitmapToWpfImage(Image image)
    {
        // The image is copied into a new Bitmap because GetHbitmap is defined on Bitmap. The copy
        // can be disposed afterwards because the returned source holds its own pixels.
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image))
        {
            return new System.Windows.Controls.Image
            {
                Source = ImageCodec.ToBitmapSource(bitmap),
                Width = image.Width,
                Height = image.Height,
                Stretch=Stretch.Fill
            };
        }
    }

    public static BitmapSource ToBitmapSource(Bitmap bmp)
    {
        // GetHbitmap creates a GDI handle. The bitmap source copies its pixels, so the handle
        // is released once the source is made.
        IntPtr hBitmap = bmp.GetHbitmap();
        try
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                           hBitmap,
                           IntPtr.Zero,
                           Int32Rect.Empty,
                           BitmapSizeOptions.FromEmptyOptions());
        }
        finally
        {
            DeleteObject(hBitmap);
        }
    }

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);
}
