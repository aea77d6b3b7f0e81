// Stand-in for UWP XAML media (Windows.UI.Xaml.Media, .Shapes, .Animation): brushes, geometries, transforms, visual tree, storyboards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Media
{
    public enum Stretch { Uniform }
    public enum SweepDirection { Counterclockwise, Clockwise }
    public enum FillRule { Nonzero }

    public class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }

        /// <summary>XAML's brush syntax: a colour name ("Red", "LimeGreen") or "#AARRGGBB" / "#RRGGBB".</summary>
        internal static SolidColorBrush Parse(string text)
        {
            text = text.Trim();
            if (text.StartsWith("#"))
            {
                var v = uint.Parse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (text.Length == 7) v |= 0xFF000000;
                return new SolidColorBrush(Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v));
            }
            var c = global::System.Drawing.Color.FromName(text);
            if (!c.IsKnownColor)
                throw new FormatException("Unknown colour: " + text);
            return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
        }
    }

    public class ImageSource : DependencyObject { }

    public class Geometry : DependencyObject
    {
        public Transform Transform { get; set; }
    }

    public sealed class PathGeometry : Geometry
    {
        public IList<PathFigure> Figures { get; } = new List<PathFigure>();

        /// <summary>The path markup this geometry was made from (string-to-Geometry conversion), if any.</summary>
        internal string Markup;

        public override string ToString() => Markup ?? base.ToString();
    }

    public sealed class PathFigure : DependencyObject
    {
        public Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public IList<PathSegment> Segments { get; } = new List<PathSegment>();
    }

    public class PathSegment : DependencyObject { }

    public sealed class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public sealed class ArcSegment : PathSegment
    {
        public Point Point { get; set; }
        public Size Size { get; set; }
        public bool IsLargeArc { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public sealed class GeometryGroup : Geometry
    {
        public FillRule FillRule { get; set; }
        public IList<Geometry> Children { get; } = new List<Geometry>();
    }

    public class GeneralTransform : DependencyObject
    {
        public virtual Point TransformPoint(Point point) => point;

        /// <summary>The bounding box of the transformed corners.</summary>
        public Rect TransformBounds(Rect rect)
        {
            var corners = new[]
            {
                TransformPoint(new Point(rect.Left, rect.Top)), TransformPoint(new Point(rect.Right, rect.Top)),
                TransformPoint(new Point(rect.Left, rect.Bottom)), TransformPoint(new Point(rect.Right, rect.Bottom)),
            };
            double x0 = corners.Min(p => p.X), y0 = corners.Min(p => p.Y);
            return new Rect(x0, y0, corners.Max(p => p.X) - x0, corners.Max(p => p.Y) - y0);
        }
    }

    public class Transform : GeneralTransform { }

    /// <summary>Rotation by Angle degrees (clockwise on screen, y down) about the origin.</summary>
    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }

        public override Point TransformPoint(Point point)
        {
            var a = Angle * Math.PI / 180;
            double cos = Math.Cos(a), sin = Math.Sin(a);
            return new Point(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos);
        }
    }

    /// <summary>
    /// TranslateTransform, CompositeTransform and TransformGroup keep the inherited TransformPoint,
    /// which returns the point unchanged, so in this stub they move nothing; in UWP they apply
    /// their offsets, rotation and children.
    /// </summary>
    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public sealed class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Rotation { get; set; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
    }

    public sealed class TransformGroup : Transform
    {
        public IList<Transform> Children { get; } = new List<Transform>();
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference) => (reference as UIElement)?.GetVisualChildren().Count ?? 0;
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((UIElement)reference).GetVisualChildren()[childIndex];
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(Shape), null);
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(Shape), null);

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness { get; set; } = 1;
    }

    public sealed class Path : Shape
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(Geometry), typeof(Path), null);

        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum EdgeTransitionLocation { Left, Right }

    public struct RepeatBehavior
    {
        /// <summary>
        /// Forever is only the default struct in this stub, whereas in UWP it gives a behavior of
        /// type Forever that repeats without end.
        /// </summary>
        public static RepeatBehavior Forever => new RepeatBehavior();
    }

    public struct KeyTime
    {
        /// <summary>
        /// The time span is ignored here, so every KeyTime is the same default value; in UWP the
        /// KeyTime keeps the given time.
        /// </summary>
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) => new KeyTime();
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
    }

    /// <summary>Nothing is animated.</summary>
    public sealed class Storyboard : Timeline
    {
        public IList<Timeline> Children { get; } = new List<Timeline>();

        /// <summary>
        /// SetTarget and SetTargetProperty discard their arguments in this stub, whereas in UWP
        /// they set the attached properties that name the object and property a timeline animates.
        /// </summary>
        public static void SetTarget(Timeline timeline, DependencyObject target) { }
        public static void SetTargetProperty(Timeline element, string path) { }
        /// <summary>
        /// Begin does nothing here; in UWP it starts the storyboard's animations.
        /// </summary>
        public void Begin() { }
    }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public IList<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public sealed class DiscreteDoubleKeyFrame : DoubleKeyFrame { }

    public class Transition : DependencyObject { }

    public sealed class TransitionCollection : List<Transition> { }

    public sealed class PaneThemeTransition : Transition
    {
        public EdgeTransitionLocation Edge { get; set; }
    }
}
