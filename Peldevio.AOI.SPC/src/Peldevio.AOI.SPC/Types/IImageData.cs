/*
 * Exposes only raw content bytes, with none of the identifier, size or URI that IImage carries.
 */
namespace Peldevio.AOI.SPC
{
    public interface IImageData
    {
        byte[] Content { get; }
    }
}
