/*
 * Decodes image bytes into a bitmap and scales its pixel size. It then builds a transform that
 * places the scaled image for layout at an offset of half its size from (x, y). All values are
 * computed once in CreateAsync; the properties are plain setters.
 */
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using System.Threading.Tasks;

namespace Peldevio.AOI.SPC
{
    public sealed class ImageItem
    {
        #region Properties

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public ImageSource Image { get; set; }

        public Transform Transform { get; set; }

        #endregion

        #region Constructor

        public static async Task<ImageItem> CreateAsync(double x, double y, double angle, double scale, Byte[] data)
        {
            var src = await BytesToBitmap.ConvertAsync(data);

            // For example, a 200×100 pixel image at scale 0.5 gives Width 100 and Height 50. With
            // x = 300, the translate X is 300 − 50 = 250.
            var width = src.PixelWidth * scale;
            var height = src.PixelHeight * scale;

            Transform transform;
            if (angle != 0)
            {
                // The rotation is applied first, around the element's local origin, and the
                // translation follows it. The rotation is therefore not around the image centre.
                transform = new TransformGroup { Children = { new RotateTransform { Angle = angle, }, new TranslateTransform { X = x - width * 0.5, Y = y - height * 0.5 } } };
            }
            else
            {
                transform = new TranslateTransform { X = x - width * 0.5, Y = y - height * 0.5 };
            }

            return new ImageItem
            {
                X = x,
                Y = y,
                Width = width,
                Height = height,
                Image = src,
                Transform = transform
            };
        }

        #endregion
    }
}
