/*
 * Adds up the byte lengths of image content across an inspection: the inspection's own image plus
 * each block, where a block counts its alarmed components and barcodes, and a component counts its
 * image plus each alarm's image. A null object, image or content adds 0.
 */
using System.Data.Services.Client;
using System.Linq;
using Peldevio.AOI.Ver;

namespace Peldevio.AOI.SPC
{
    public static class Extensions
    {
        /// <summary>
        /// Base case for every overload; a missing image or content counts as 0 bytes.
        /// </summary>
        private static int GetImageDataSize(this IImage image)
        {
            if (image == null || image.Content == null)
                return 0;
            return image.Content.Length;
        }

        public static int GetImageDataSize(this Alarm alarm)
        {
            if (alarm == null)
                return 0;

            return GetImageDataSize(alarm.Image);
        }

        public static int GetImageDataSize(this AlarmedComponent component)
        {
            if (component == null)
                return 0;

            // Example: a 100-byte component image with alarm images of 20 and 0 bytes gives 120.
            return GetImageDataSize(component.Image) + component.Alarms.Sum(a => GetImageDataSize(a));
        }

        public static int GetImageDataSize(this Barcode barcode)
        {
            if (barcode == null)
                return 0;

            return GetImageDataSize(barcode.Image);
        }

        public static int GetImageDataSize(this Block block)
        {
            if (block == null)
                return 0;

            return block.AlarmedComponents.Sum(c => GetImageDataSize(c)) + block.Barcodes.Sum(a => GetImageDataSize(a));
        }

        public static int GetImageDataSize(this Inspection inspection)
        {
            if (inspection == null)
                return 0;

            return GetImageDataSize(inspection.Image) + inspection.Blocks.Sum(b => GetImageDataSize(b));
        }

    }
}
