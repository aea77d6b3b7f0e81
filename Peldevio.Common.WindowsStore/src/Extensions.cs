/*
 * Copies a byte array into a new in-memory random-access stream that is ready to read from the
 * start.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static async Task<InMemoryRandomAccessStream> ToRandomAccessStreamAsync(this byte[] data)
        {
            var stream = new InMemoryRandomAccessStream();

            await stream.WriteAsync(data.AsBuffer());
            // Rewinding after the write lets readers start at the first byte.
            stream.Seek(0);

            return stream;
        }
    }
}
