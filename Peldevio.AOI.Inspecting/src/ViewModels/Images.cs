/*
 * Images holds four border bitmaps, each loaded from the app package assets. They are created once
 * when the class is first used and shared by every reference.
 */
using System;
using Windows.UI.Xaml.Media.Imaging;

namespace Peldevio.AOI.Inspecting
{
    static class Images
    {
        public static readonly BitmapImage GreenBorder = new BitmapImage(new Uri("ms-appx:///Assets/ImageBorderGreen_32x32.png"));
        public static readonly BitmapImage RedBorder = new BitmapImage(new Uri("ms-appx:///Assets/ImageBorderRed_32x32.png"));
        public static readonly BitmapImage BrownBorder = new BitmapImage(new Uri("ms-appx:///Assets/ImageBorderBrown_32x32.png"));
        /// <summary>
        /// Unlike the other three, this field's name carries a colour but its asset file name has
        /// none.
        /// </summary>
        public static readonly BitmapImage BlueBorder = new BitmapImage(new Uri("ms-appx:///Assets/ImageBorder_32x32.png"));
    }
}
