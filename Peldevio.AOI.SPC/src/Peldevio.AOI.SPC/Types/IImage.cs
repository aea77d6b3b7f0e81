/*
 * Exposes an image as read-only data: an identifier, its width and height, raw content bytes and a
 * URI string.
 */
using System;

namespace Peldevio.AOI.SPC
{
    public interface IImage
    {
        Guid Id { get; }

        string IPE { get; }

        double Width { get; }

        double Height { get; }

        byte[] Content { get; }

        string Uri { get; }
    }
}
