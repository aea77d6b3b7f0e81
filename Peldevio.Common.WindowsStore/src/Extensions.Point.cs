/*
 * Gives Point and Size component-wise arithmetic: each operation works on X and Y, or on Width and
 * Height, separately. It either pairs the matching components of two values or applies one scalar
 * to both. For example, (2,3).Mul((4,5)) gives (8,15), and (2,3).Add(1) gives (3,4).
 */
using Windows.Foundation;

namespace Peldevio
{
    public static partial class Extensions
    {
        public static Point Add(this Point a, Point b) => new Point(a.X + b.X, a.Y + b.Y);
        public static Point Sub(this Point a, Point b) => new Point(a.X - b.X, a.Y - b.Y);
        public static Point Mul(this Point a, Point b) => new Point(a.X * b.X, a.Y * b.Y);
        /// <summary>
        /// Dividing by a zero component follows double rules and gives infinity or NaN rather than
        /// throwing.
        /// </summary>
        public static Point Div(this Point a, Point b) => new Point(a.X / b.X, a.Y / b.Y);

        public static Point Add(this Point a, double b) => new Point(a.X + b, a.Y + b);
        public static Point Sub(this Point a, double b) => new Point(a.X - b, a.Y - b);
        /// <summary>
        /// Scalar versions scale both axes equally; for example, (2,3).Mul(0.5) gives (1,1.5).
        /// </summary>
        public static Point Mul(this Point a, double b) => new Point(a.X * b, a.Y * b);
        public static Point Div(this Point a, double b) => new Point(a.X / b, a.Y / b);

        public static Size Add(this Size a, Size b) => new Size(a.Width + b.Width, a.Height + b.Height);
        public static Size Sub(this Size a, Size b) => new Size(a.Width - b.Width, a.Height - b.Height);
        public static Size Mul(this Size a, Size b) => new Size(a.Width * b.Width, a.Height * b.Height);
        public static Size Div(this Size a, Size b) => new Size(a.Width / b.Width, a.Height / b.Height);

        public static Size Add(this Size a, double b) => new Size(a.Width + b, a.Height + b);
        public static Size Sub(this Size a, double b) => new Size(a.Width - b, a.Height - b);
        public static Size Mul(this Size a, double b) => new Size(a.Width * b, a.Height * b);
        public static Size Div(this Size a, double b) => new Size(a.Width / b, a.Height / b);
    }
}
