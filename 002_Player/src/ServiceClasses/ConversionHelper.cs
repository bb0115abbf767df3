using System;
using System.IO;
using System.Windows.Media.Imaging;
using RenneVan;

namespace Player.ServiceClasses
{
    /// <summary>
    /// The library's ValueConverter, with the image conversions of the Player's exhibits.
    /// </summary>
    public class ConversionHelper : ValueConverter
    {
        /// <summary>
        /// The output is always PNG, whatever the source format, and the string is the encoded file
        /// in Base64.
        /// </summary>
        public static string AsBase64String(BitmapImage image)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static BitmapImage AsBitmapImage(string base64)
        {
            // This is the reverse of AsBase64String through ContentImage.GetImage; text that isn't
            // Base64 throws FormatException.
            return new DataClasses.ContentImage() { imageDump = base64 }.GetImage();
        }
    }
}
