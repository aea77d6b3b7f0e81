/*
 * Shows a single alarm mark for the bound alarmed item, scaled and letterboxed to the inspection
 * image's size. Setting AlarmedItem rebuilds the children: any old presenter is removed, and a
 * ContentPresenter is added whose template stays bound to ItemTemplate. Measuring gives each
 * presenter its natural size. Arranging then uses the image's Width and Height on the item's
 * Block.Inspection to map the item's X, Y, Height and Angle onto the panel.
 */
using Peldevio.AOI.SPC;
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Markup;

namespace Peldevio.AOI.Inspecting
{
    public sealed class ComponentMarkPanel : Panel
    {
        public object AlarmedItem
        {
            get { return GetValue(AlarmedItemProperty); }
            set { SetValue(AlarmedItemProperty, value); }
        }
        public static readonly DependencyProperty AlarmedItemProperty = DependencyProperty.Register("AlarmedItem",
            typeof(object), typeof(ComponentMarkPanel), new PropertyMetadata(null, AlarmedItemPropertyChanged));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate",
            typeof(DataTemplate), typeof(ComponentMarkPanel), new PropertyMetadata(null));

        public ComponentMarkPanel()
        {
        }

        /// <summary>
        /// Clearing first means a null or non-AlarmedItemViewModel value leaves the panel empty. A
        /// valid value yields one presenter.
        /// </summary>
        static void AlarmedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as ComponentMarkPanel;
            panel.Children.Clear();
            var item = e.NewValue as AlarmedItemViewModel;
            if (item == null)
                return;
            ContentPresenter presenter;
            panel.Children.Add(presenter = new ContentPresenter() { Content = item });
            // The template is bound rather than copied, so a later ItemTemplate change also
            // reaches the presenter that already exists.
            presenter.SetBinding(ContentPresenter.ContentTemplateProperty,
                new Binding() { Path = new PropertyPath("ItemTemplate"), Source = panel });
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var item = AlarmedItem as AlarmedItemViewModel;
            var vm = item == null ? null : item.Block.Inspection;
            // Zero or missing sizes skip placement, which keeps the scale division from producing
            // infinity or NaN.
            if (vm != null && vm.Width != 0 && vm.Height != 0 && finalSize.Width != 0 && finalSize.Height != 0)
            {
                // Uniform fit with centring. For an 800x600 panel and a 1600x1000 image, scale is
                // min(0.5, 0.6) = 0.5, offsetX = 0, and offsetY = 0.5 * (600 - 500) = 50.
                double scale = Math.Min(finalSize.Width / vm.Width, finalSize.Height / vm.Height);
                double offsetX = 0.5 * (finalSize.Width - vm.Width * scale);
                double offsetY = 0.5 * (finalSize.Height - vm.Height * scale);

                foreach (ContentPresenter presenter in Children)
                {
                    // The cast relies on the children being the presenters added by
                    // AlarmedItemPropertyChanged.
                    var alarmItem = (AlarmedItemViewModel)presenter.Content;

                    var desiredSize = presenter.DesiredSize;
                    var x = scale * alarmItem.X;
                    var y = scale * alarmItem.Y;
                    var width = desiredSize.Width;
                    var height = desiredSize.Height;

                    presenter.RenderTransformOrigin = new Point(0.5, 0);
                    Transform transform = new TranslateTransform() { Y = 0.5 * alarmItem.Height * scale };
                    if (alarmItem.Angle != 0)
                    {
                        transform = new TransformGroup() { Children = { transform, new RotateTransform() { Angle = alarmItem.Angle } } };
                    }
                    presenter.RenderTransform = transform;
                    presenter.Arrange(new Rect(x - 0.5 * width + offsetX, y + offsetY, width, height));
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Infinite space lets each presenter report its natural DesiredSize, which
            // ArrangeOverride uses as the mark's width and height.
            var size = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (var child in Children)
            {
                child.Measure(size);
            }
            // The panel itself asks for no space, so its size comes from the parent layout.
            return new Size() { };
        }
    }
}
