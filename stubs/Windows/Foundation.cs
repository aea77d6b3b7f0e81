// Stand-in for the Windows Runtime foundation types (Windows.Foundation, Windows.UI colours and text).
using System;
using System.Collections.Generic;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public Rect(Point point, Size size) : this(point.X, point.Y, size.Width, size.Height) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;

        /// <summary>Grows this rect to hold the other one.</summary>
        public void Union(Rect rect)
        {
            double x = Math.Min(X, rect.X), y = Math.Min(Y, rect.Y);
            Width = Math.Max(Right, rect.Right) - x;
            Height = Math.Max(Bottom, rect.Bottom) - y;
            X = x;
            Y = y;
        }
    }
}

namespace Windows.Foundation.Metadata
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class WebHostHiddenAttribute : Attribute { }
}

namespace Windows.Foundation.Collections
{
    public interface IObservableVector<T> : IList<T> { }

    public interface IPropertySet : IDictionary<string, object> { }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public static class Colors
    {
        public static Color White => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
        public static Color Red => Color.FromArgb(0xFF, 0xFF, 0, 0);
    }
}

namespace Windows.UI.Text
{
    public struct FontWeight { }

    public static class FontWeights
    {
        /// <summary>
        /// Every weight here is the same empty value, so ExtraBold carries no weight. In
        /// Windows.UI.Text the struct holds a Weight, and ExtraBold is 800.
        /// </summary>
        public static FontWeight ExtraBold => new FontWeight();
    }
}

namespace Windows.UI.Core
{
    public sealed class CoreDispatcher { }
}
