/*
 * A panel that layers every visible child over its whole arranged area and clips drawing to that
 * rectangle.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Peldevio.Xaml.Controls;

public class ClipBorder : Panel
{
    protected override Size ArrangeOverride(Size finalSize)
    {
        // The clip is rebuilt on each arrange so it follows resizes.
        Clip = new RectangleGeometry { Rect = new Rect(new Point(0, 0), finalSize) };

        foreach (var child in this.Children)
        {
            if (child.Visibility == Visibility.Visible)
            {
                child.Arrange(new Rect(new Point(0, 0), finalSize));
            }
        }

        return finalSize;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        foreach (var child in this.Children)
        {
            child.Measure(availableSize);
        }

        // A zero desired size means children never enlarge the panel; its size comes from what the
        // parent arranges.
        return new Size(0, 0);
    }
}
