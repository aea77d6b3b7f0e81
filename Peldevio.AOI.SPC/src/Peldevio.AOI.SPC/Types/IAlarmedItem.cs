/*
 * Describes an alarmed item as read-only data: its state and defects text, the image and block it
 * refers to, and its placement, rotation and size.
 */
namespace Peldevio.AOI.SPC
{
    public interface IAlarmedItem
    {
        short State { get; }

        string Defects { get; }

        IImage Image { get; }

        Block Block { get; }

        double X { get; }

        double Y { get; }

        double Angle { get; }

        double Width { get; }

        double Height { get; }

        string Name { get; }

        string Group { get; }

        string AlarmedGeometry { get; }
    }
}
