// Stand-in for UWP bitmaps and WinRT buffers/streams (Windows.UI.Xaml.Media.Imaging, Windows.Storage.Streams,
// System.Runtime.InteropServices.WindowsRuntime); images are decoded with ImageSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        /// <summary>Decodes the stream (from its current position) for the pixel size (and, for a WriteableBitmap, the pixels).</summary>
        public Task SetSourceAsync(IRandomAccessStream streamSource)
        {
            // Decoding happens synchronously, and the task is already complete on return, unlike
            // UWP, which decodes asynchronously. Any stream other than InMemoryRandomAccessStream
            // fails the cast.
            using (var image = Image.Load<Bgra32>(((InMemoryRandomAccessStream)streamSource).Stream))
            {
                PixelWidth = image.Width;
                PixelHeight = image.Height;
                OnDecoded(image);
            }
            return Task.CompletedTask;
        }

        internal virtual void OnDecoded(Image<Bgra32> image) { }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }

        /// <summary>The image's address; nothing is downloaded.</summary>
        public Uri UriSource { get; set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        byte[] _pixels;

        /// <summary>
        /// PixelWidth and PixelHeight stay 0 here until SetSourceAsync runs, unlike UWP, where this
        /// constructor sets them to its arguments.
        /// </summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight) { _pixels = new byte[pixelWidth * pixelHeight * 4]; }

        /// <summary>The BGRA pixels; IBuffer.AsStream() reads and writes them in place.</summary>
        public IBuffer PixelBuffer => _pixels.AsBufferCore();

        internal override void OnDecoded(Image<Bgra32> image)
        {
            _pixels = new byte[image.Width * image.Height * 4];
            image.CopyPixelDataTo(_pixels);
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer { }

    public interface IRandomAccessStream : IDisposable { }

    internal sealed class WinRTBuffer : IBuffer
    {
        internal readonly byte[] Data;
        internal WinRTBuffer(byte[] data) { Data = data; }
    }

    internal static class BufferHelpers
    {
        internal static IBuffer AsBufferCore(this byte[] data) => new WinRTBuffer(data);
    }

    public sealed class InMemoryRandomAccessStream : IRandomAccessStream
    {
        internal readonly MemoryStream Stream = new MemoryStream();

        public void Seek(ulong position) => Stream.Position = (long)position;

        public Task<uint> WriteAsync(IBuffer buffer)
        {
            var b = (WinRTBuffer)buffer;
            Stream.Write(b.Data, 0, b.Data.Length);
            return Task.FromResult((uint)b.Data.Length);
        }

        public void Dispose() => Stream.Dispose();
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) => source.AsBufferCore();

        /// <summary>A stream over the buffer's own bytes: writes change the buffer.</summary>
        public static Stream AsStream(this IBuffer source)
        {
            return new MemoryStream(((WinRTBuffer)source).Data, true);
        }
    }
}
