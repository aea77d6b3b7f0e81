/*
 * Decodes encoded image bytes into XAML bitmaps, either unchanged, as an editable WriteableBitmap,
 * or with the top and bottom edges faded to transparent. Each method wraps the bytes in a
 * random-access stream and disposes that stream once decoding has finished.
 */
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace Peldevio
{
   public static class BytesToBitmap
   {
      public static async Task<BitmapSource> ConvertAsync(byte[] data)
      {
         using(var stream = await data.ToRandomAccessStreamAsync())
         {
            var bmpImg = new BitmapImage();
            await bmpImg.SetSourceAsync(stream);
            return bmpImg;
         }
      }

      public static async Task<BitmapSource> ConvertWithMaskAsync(byte[] data)
      {
         using(var stream = await data.ToRandomAccessStreamAsync())
         {
            const int MaskRate = 4;

            // The 1x1 size is only a placeholder; SetSourceAsync resizes the bitmap to the decoded
            // image.
            var bmp = new WriteableBitmap(1, 1);
            await bmp.SetSourceAsync(stream);

            using(var pxStream = bmp.PixelBuffer.AsStream())
            {
               // The buffer holds four bytes per pixel, with alpha at offset 3.
               var pixels = new byte[pxStream.Length];
               await pxStream.ReadAsync(pixels, 0, pixels.Length);

               // Only the top and bottom quarters fade. With PixelHeight 100, height is 25: row 0
               // gets alpha 0, row 24 gets 24*255/25 = 244, and rows 99 and 75 mirror them. With
               // fewer than 4 rows, height is 0 and no pixels change.
               var height = bmp.PixelHeight / MaskRate;
               for(var y = 0; y < height; y++)
               {
                  var a = (byte)((y * 255) / height);
                  for(var x = 0; x < bmp.PixelWidth; x++)
                  {
                     var idx = bmp.PixelWidth * y + x;
                     pixels[idx * 4 + 3] = a;
                     // the pixel buffer is premultiplied: colours scale with the alpha
                     for(var c = 0; c < 3; c++)
                        pixels[idx * 4 + c] = (byte)(pixels[idx * 4 + c] * a / 255);

                     idx = bmp.PixelWidth * (bmp.PixelHeight - 1 - y) + x;
                     pixels[idx * 4 + 3] = a;
                     for(var c = 0; c < 3; c++)
                        pixels[idx * 4 + c] = (byte)(pixels[idx * 4 + c] * a / 255);
                  }
               }

               // The read left the stream at its end, so it is rewound before the edited pixels
               // are written back over the buffer.
               pxStream.Seek(0, SeekOrigin.Begin);
               await pxStream.WriteAsync(pixels, 0, pixels.Length);
            }

            return bmp;
         }
      }

      /// <summary>
      /// Returns the concrete WriteableBitmap type, so callers can edit its pixel buffer.
      /// </summary>
      public static async Task<WriteableBitmap> ConvertWriteableBitmapAsync(byte[] data)
      {
         var bmp = new WriteableBitmap(1, 1);
         using(var stream = await data.ToRandomAccessStreamAsync())
            await bmp.SetSourceAsync(stream);
         return bmp;
      }
   }
}
