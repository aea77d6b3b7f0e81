/*
 * ComponentZoomdInView is a layout panel that stacks every child over the full area it is given.
 * It also satisfies SemanticZoom's ISemanticZoomInformation contract. The view-change and
 * MakeVisible callbacks hold no logic, and the three properties only store what is assigned to
 * them.
 */
namespace Peldevio.AOI.Inspecting
{
    using System.Resources;
    using Windows.Foundation;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Automation;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Media.Imaging;
    using Windows.UI.Xaml.Navigation;
    using Windows.UI.Xaml.Shapes;

    public class ComponentZoomdInView : Panel, ISemanticZoomInformation
    {
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var c in Children)
            {
                // Each child gets the same rectangle at the origin, so the children overlap and
                // fill the panel.
                c.Arrange(new Rect(new Point(),finalSize));
            }
            return finalSize;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (var c in Children)
            {
                c.Measure(availableSize);
            }
            return new Size();
        }

        public void CompleteViewChange()
        {
        }

        public void CompleteViewChangeFrom(SemanticZoomLocation source, SemanticZoomLocation destination)
        {
        }

        public void CompleteViewChangeTo(SemanticZoomLocation source, SemanticZoomLocation destination)
        {
        }

        public void InitializeViewChange()
        {
        }

        /// <summary>
        /// A plain auto-property with no change notification or other side effect when it is set.
        /// </summary>
        public bool IsActiveView
        {
            get;
            set;
        }

        public bool IsZoomedInView
        {
            get;
            set;
        }

        public void MakeVisible(SemanticZoomLocation item)
        {
        }

        public SemanticZoom SemanticZoomOwner
        {
            get;
            set;
        }

        public void StartViewChangeFrom(SemanticZoomLocation source, SemanticZoomLocation destination)
        {
        }

        public void StartViewChangeTo(SemanticZoomLocation source, SemanticZoomLocation destination)
        {
        }
    }
}
