/*
 * Draws one alarmed inspection item as layered content in board coordinates. Setting AlarmedItem
 * clears the children and rebuilds them in drawing order: the board image, the item's image, each
 * alarm's image, then a grid of state-coloured paths for the alarmed geometry and for alarms too
 * small to see. MeasureOverride reports either the item's bounds size or the whole inspection
 * size, and ArrangeOverride shifts every child so the item's X,Y point sits at the panel's centre.
 * The IsAnimated, IsFilled, Scale and IsBoxed flags are fixed by the constructor and read during
 * every rebuild and measure.
 */
using Peldevio.AOI.SPC;
using Peldevio.Xaml.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace Peldevio.AOI.Inspecting
{
    public sealed class ComponentImagePanel : Panel
    {
        public bool IsAnimated
        {
            get; private set;
        }

        public bool IsFilled
        {
            get; private set;
        }

        /// <summary>
        /// Pixels per board unit; it turns the 10 px minimum marker size into board units, and a
        /// value of 0 or less skips the small-alarm markers entirely.
        /// </summary>
        public double Scale
        {
            get; private set;
        }

        public bool IsBoxed
        {
            get; private set;
        }

        public static readonly DependencyProperty AlarmedItemProperty =
            DependencyProperty.Register("AlarmedItem",
            typeof(Object), typeof(ComponentImagePanel),
                new PropertyMetadata(null, AlarmedItemPropertyChanged));
        
        public Object AlarmedItem
        {
            set
            {
                SetValue(AlarmedItemProperty, value);
            }

            get
            {
                return GetValue(AlarmedItemProperty);
            }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
                "ItemTemplate", typeof(DataTemplate),
                typeof(ComponentImagePanel),
                new PropertyMetadata(null));

        public DataTemplate ItemTemplate
        {
            set
            {
                SetValue(ItemTemplateProperty, value);
            }

            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }
        }

        /// <summary>
        /// The parameterless form gives a still, outline-only, boxed panel; with Scale 0 it never
        /// adds small-alarm markers.
        /// </summary>
        public ComponentImagePanel() : this(false, false, 0.0)
        { }

        public ComponentImagePanel(bool isAnimated, bool isFilled, double scale, bool isBoxed = true)
        {
            IsAnimated = isAnimated;
            IsFilled = isFilled;
            Scale = scale;
            IsBoxed = isBoxed;
        }

        /// <summary>
        /// Places an image so its centre lands on board point (x, y), rotated by angle degrees
        /// about that centre; for example, a 100x40 image at (500, 300) gets TranslateX 450,
        /// TranslateY 280 and rotates about (50, 20).
        /// </summary>
        private void AddImage(ImageViewModel vm, double x, double y, double angle)
        {
            if (vm == null)
            {
                // NOTE: this happens when the image hasn't been loaded yet
                return;
            }

            var img = new Image
            {
                Width = vm.Width,
                Height = vm.Height,
                Stretch = Stretch.Uniform,
                DataContext = vm
            };

            // Binding instead of assigning the source lets the shown image follow the view model's
            // ImageSource property.
            img.SetBinding(Image.SourceProperty,
                new Binding
                {
                    Path = new PropertyPath("ImageSource"),
                    Source = vm
                });

            img.RenderTransform = new CompositeTransform
            {
                CenterX = img.Width * 0.5,
                CenterY = img.Height * 0.5,
                Rotation = angle,
                TranslateX = x - 0.5 * img.Width,
                TranslateY = y - 0.5 * img.Height,
            };

            Children.Add(img);
        }

        static Brush AlarmedGeometryBrush = new SolidColorBrush(Colors.Red);

        static Binding ImageBinding = new Binding
        {
            Path = new PropertyPath("ImageSource")
        };
        /// <summary>
        /// These bindings are shared by every panel and carry no Source, so each path's
        /// DataContext, set to vm.Model, supplies the value.
        /// </summary>
        static Binding AlarmedGeometryBinding = new Binding
        {
            Path = new PropertyPath("AlarmedGeometry"),
            Mode = BindingMode.OneTime,
        };
        /// <summary>
        /// OneWay lets the fill or stroke colour follow changes to the model's State through the
        /// converter.
        /// </summary>
        static Binding StateColorBinding = new Binding
        {
            Path = new PropertyPath("State"),
            Mode = BindingMode.OneWay,
            Converter = new InspectionStateToColorConverter { IsSimple = true }
        };

        /// <summary>
        /// Children are drawn in insertion order, so the board image goes first and the overlay
        /// grid last, keeping markers on top.
        /// </summary>
        private static void AlarmedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as ComponentImagePanel;
            panel.Children.Clear();

            var vm = e.NewValue as Peldevio.AOI.SPC.AlarmedItemViewModel;
            if (vm != null)
            {
                // Draw board image first
                panel.AddImage(vm.Block.Inspection.BoardImage, vm.Block.Inspection.Width * 0.5, vm.Block.Inspection.Height * 0.5, 0);

                panel.AddImage(vm.Image, vm.X, vm.Y, vm.Angle);

                foreach (var alarm in vm.Alarms)
                {
                    // draw image
                    panel.AddImage(alarm.Image, alarm.X, alarm.Y, alarm.Angle);
                }

                // Now draw other items                
                var all = new List<Path>();

                Path path;

                // NOTE: in the next step it is possible for multi inspection items for the same inspectable
                // to share the same area, so reporting on all of them directly could make the path to have
                // overlapping rings, which would mess up the fill effect
                if (vm.AlarmedGeometry != null)
                {
                    path = new Path
                    {
                        DataContext = vm.Model,
                    };
                    path.SetBinding(Path.DataProperty, AlarmedGeometryBinding);
                    all.Add(path);
                }

                // create potential alarm areas
                if (panel.Scale > 0)
                {
                    const double MinPaintWidthPx = 10;
                    // Converts the on-screen minimum to board units; with Scale 2, minW is 5.
                    var minW = MinPaintWidthPx / panel.Scale; 

                    // NOTE: GeometryGroup is used because some alarms can be on top of each other,
                    // and we want the final effect to combine all of them (things become messy if
                    // alarms generate overlapping rings in Path)
                    var gg = new GeometryGroup { FillRule = FillRule.Nonzero };

                    vm.Alarms.ForEach((alarm) =>
                    {
                        var w = alarm.Width;
                        var h = alarm.Height;

                        // An alarm already at least minW in both directions is easy to see, so
                        // this return skips only that alarm. For example, with minW 5, a 3x8 alarm
                        // gets a 5x8 rectangle centred on it and rotated by its angle.
                        if (w >= minW && h >= minW)
                            return;

                        w = Math.Max(minW, w);
                        h = Math.Max(minW, h);

                        var rect = new RectangleGeometry
                        {
                            Rect = new Rect(alarm.X - 0.5 * w, alarm.Y - 0.5 * h, w, h),
                            Transform = new CompositeTransform
                            {
                                CenterX = alarm.X,
                                CenterY = alarm.Y,
                                Rotation = alarm.Angle,
                            }
                        };

                        gg.Children.Add(rect);
                    });

                    // The group gets a path only if at least one alarm was too small to see.
                    if (!gg.Children.Count.Equals(0))
                    {
                        path = new Path { Data = gg, DataContext = vm.Model };
                        all.Add(path);
                    }
                }

                if (all.Count > 0)
                {
                    var grid = new Grid();

                    all.ForEach((shape) =>
                    {
                        // Filled mode paints areas in the state colour with no outline; otherwise
                        // each area gets a 2 px outline in that colour.
                        if (panel.IsFilled)
                        {
                            shape.SetBinding(Path.FillProperty, StateColorBinding);
                            shape.StrokeThickness = 0;
                        }
                        else
                        {
                            shape.SetBinding(Path.StrokeProperty, StateColorBinding);
                            shape.StrokeThickness = 2;
                        }
                    });

                    // Animated panels blink up to 0.8 opacity when filled, or 1 for outlines;
                    // still panels use a fixed 0.6 when filled so the images stay visible beneath.
                    if (panel.IsAnimated)
                        StartBlink(grid, panel.IsFilled ? 0.8 : 1);
                    else
                        grid.Opacity = panel.IsFilled ? 0.6 : 1;

                    // Bindings and stroke settings are applied to each path before it is added to
                    // the grid.
                    all.ForEach(grid.Children.Add);
                    panel.Children.Add(grid);
                }
            }
        }

        /// <summary>
        /// Discrete key frames at 0, 200, 400, 600 and 800 ms hold the values 0, max, max, 0 and 0.
        /// The target is visible from 200 to 600 ms, then hidden until the 2000 ms cycle repeats.
        /// </summary>
        static void StartBlink(DependencyObject ctrl, double maxOpacity)
        {
            var story = new Storyboard();
            var animation = new DoubleAnimationUsingKeyFrames
            {
                RepeatBehavior = RepeatBehavior.Forever,
                Duration = TimeSpan.FromMilliseconds(2000)
            };

            var timeMSec = 0;
            foreach (var sample in new[] { 0, maxOpacity, maxOpacity, 0, 0 })
            {
                animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { Value = sample, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(timeMSec)) });
                timeMSec += 200;
            }

            Storyboard.SetTarget(animation, ctrl);
            Storyboard.SetTargetProperty(animation, "Opacity");
            story.Children.Add(animation);

            // kick off the animation
            story.Begin();
        }

        /// <summary>
        /// Each child gets its desired size, with its top-left at (finalWidth/2 − x, finalHeight/2
        /// − y). Because the children's render transforms already place their content in board
        /// coordinates, board point (x, y) ends up at the panel centre. For example, a 200x100
        /// panel with an item at (500, 300) offsets children by (−400, −250), so (500, 300) appears
        /// at (100, 50).
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var alarm = AlarmedItem as AlarmedItemViewModel;
            if (alarm != null)
            {
                var x = alarm.X;
                var y = alarm.Y;

                foreach (UIElement child in Children)
                {
                    var size = child.DesiredSize;
                    var width = size.Width;
                    var height = size.Height;

                    // With no AlarmedItem, this loop is skipped and the children are left
                    // unarranged.
                    child.Arrange(new Rect(0.5 * finalSize.Width - x, 0.5 * finalSize.Height - y, width, height));
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Infinite space lets each child report its natural size, such as an image's Width and
            // Height, rather than being squeezed to the panel.
            var big = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

            foreach (UIElement child in Children)
            {
                child.Measure(big);
            }

            var alarm = AlarmedItem as AlarmedItemViewModel;
            if (alarm != null)
            {
                // Boxed panels ask only for the item's bounds; unboxed panels ask for the whole
                // inspection area. With no item, the panel asks for 0x0.
                if (IsBoxed)
                {
                    var size = alarm.BoundsSize;
                    return new Size(size.Width, size.Height);
                }
                else
                {
                    return new Size(alarm.Block.Inspection.Width, alarm.Block.Inspection.Height);
                }
            }

            return new Size(0, 0);
        }
    }
}
