/*
 * Turns a model's physical size into pixels and lazily creates a bitmap from the context-supplied
 * image URL.
 */
using System;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;

namespace Peldevio.AOI.SPC
{
    public class ImageViewModel : BindableBase
    {
        public IImage Model { get; private set; }

        public double Width { get; private set; }

        public double Height { get; private set; }

        private BitmapImage _imgSrc;
        public BitmapImage ImageSource
        {
            get
            {
                // The bitmap is created on the first read and cached, so later reads reuse it even
                // if Url would now return something else.
                if (_imgSrc == null)
                    _imgSrc = new BitmapImage { UriSource = Url };
                return _imgSrc;
            }
        }

        public bool IsLoaded { get; private set; }

        public Uri Url => SPCContext.GetImageUrl(Model);

        public ImageViewModel(IImage model, double mmPerPixel)
        {
            Model = model;
            // For example, a 10 mm width at 0.02 mm per pixel gives 500 pixels; an mmPerPixel of
            // zero yields infinity or NaN.
            Width = Model.Width / mmPerPixel;
            Height = Model.Height / mmPerPixel;
        }


    }
}
