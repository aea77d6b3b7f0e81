/*
 * Holds a single shared zoom factor between 0.25 and 4 that changes by doubling or halving, and
 * exposes commands and display text that stay in step with it.
 */
using System;
using System.Linq;

namespace Peldevio.AOI.Inspecting
{
    public class ZoomManager : BindableBase
    {
        public static readonly ZoomManager Current = new ZoomManager();

        public RelayCommand ZoomInCommand { get; private set; }

        public RelayCommand ZoomOutCommand { get; private set; }

        double _zoomValue = 1;

        private ZoomManager()
        {
            // The commands are disabled at the limits: zoom-in when the factor is 4, zoom-out when
            // it is 0.25.
            ZoomInCommand = new RelayCommand(ZoomIn, () => ZoomValue < 4);
            ZoomOutCommand = new RelayCommand(ZoomOut, () => ZoomValue > 0.25);
        }

        //放大或缩小比例值
        public double ZoomValue
        {
            get { return _zoomValue; }
            // Each change notifies both the value and the derived text, and re-queries both
            // commands so bound buttons enable or disable.
            private set
            {
                _zoomValue = value;
                OnPropertyChanged(nameof(ZoomValue));
                OnPropertyChanged(nameof(ZoomText));
                ZoomInCommand.RaiseCanExecuteChanged();
                ZoomOutCommand.RaiseCanExecuteChanged();
            }
        }

        public string ZoomText
        {
            // Formats as a percentage with one decimal, e.g. 0.25 → "25.0%".
            get { return string.Format("{0:0.0%}", ZoomValue); }
        }

        public void ZoomIn()
        {
            // Starting at 1, this steps through 2 and then 4; the Min keeps it at 4 if called
            // again.
            ZoomValue = Math.Min(4, ZoomValue * 2);
        }

        public void ZoomOut()
        {
            ZoomValue = Math.Max(0.25, ZoomValue * 0.5);
        }
    }
}
