/*
 * Lays out children side by side in one row. Each child gets the same width: the available width
 * split evenly, capped at ItemMaxWidth, and each uses the full available height.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Peldevio.AOI.Inspecting
{
    public class UniformGrid : Panel
    {
        public static readonly DependencyProperty ItemMaxWidthProperty = DependencyProperty.Register(nameof(ItemMaxWidth), typeof(double), typeof(UniformGrid), new PropertyMetadata(double.PositiveInfinity, ItemMaxWidthPropertyChanged));

        /// <summary>
        /// 小格子最大宽。
        /// </summary>
        public double ItemMaxWidth
        {
            get { return (double)GetValue(ItemMaxWidthProperty); }
            set { SetValue(ItemMaxWidthProperty, value); }
        }

        /// <summary>
        /// A new maximum width changes every slot's size, so both measure and arrange passes must
        /// rerun.
        /// </summary>
        static void ItemMaxWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var x = d as UniformGrid;
            if (x != null)
            {
                x.InvalidateMeasure();
                x.InvalidateArrange();
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // With 600 px, 4 children and ItemMaxWidth 120, each child gets 120 px at x = 0, 120,
            // 240 and 360, leaving 120 px empty on the right. With no children the division gives
            // infinity, but the loop does not run.
            var h = Math.Min(ItemMaxWidth, finalSize.Width / Children.Count);
            var v = finalSize.Height;

            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].Arrange(new Rect(i * h, 0, h, v));
            }

            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            //根据最大小格子宽度计算小格子宽度
            var width = Math.Min(ItemMaxWidth, availableSize.Width / Children.Count);

            //取可用高度为小格子高度
            var height = availableSize.Height;

            var size = new Size(width, height);

            foreach (UIElement child in Children)
            {
                child.Measure(size);
            }

            // Reports the total width of all slots and zero height, and zero width when there are
            // no children.
            return new Size(Children.Count == 0 ? 0 : width * Children.Count, 0);
        }
    }
}
