/*
 * Adds an attachable zoom state to any control and mirrors each change into the control's visual
 * states, plus helpers to read, set and toggle that state.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Peldevio
{
    /// <summary>
    /// 表示缩略显示的状态。
    /// </summary>
    public static class ZoomStateManager
    {
        /// <summary>
        /// The default is ZoomIn, and the changed callback fires only on an actual change. So a
        /// control that never sets the property, or sets the same value, is never sent to a visual
        /// state by this code.
        /// </summary>
        public static readonly DependencyProperty ZoomStateProperty = DependencyProperty.RegisterAttached
            ("ZoomState", typeof(ZoomState), typeof(ZoomStateManager), new PropertyMetadata(ZoomState.ZoomIn, ZoomStatePropertyChanged));

        public static ZoomState GetZoomState(this Control d)
        {
            return (ZoomState)d.GetValue(ZoomStateProperty);
        }

        public static void SetZoomState(this Control d, ZoomState value)
        {
            d.SetValue(ZoomStateProperty, value);
        }

        private static void ZoomStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var x = d as Control;
            if (x == null) return;
            // The visual state name is the enum value name plus "State", e.g. ZoomOut →
            // "ZoomOutState". The control's template must define states with these names. The
            // transition is animated.
            string stateName = e.NewValue.ToString() + "State";
            VisualStateManager.GoToState(x, stateName, true);
        }

        public static bool IsZoomIn(this Control control)
        {
            return control.GetZoomState() == ZoomState.ZoomIn;
        }

        public static bool IsZoomOut(this Control control)
        {
            return control.GetZoomState() == ZoomState.ZoomOut;
        }

        public static void ZoomIn(this Control control)
        {
            control.SetZoomState(ZoomState.ZoomIn);
        }

        public static void ZoomOut(this Control control)
        {
            control.SetZoomState(ZoomState.ZoomOut);
        }

        public static void ZoomFlip(this Control control)
        {
            // Any state other than ZoomIn switches to ZoomIn, so the toggle works only between
            // these two.
            if (control.GetZoomState() == ZoomState.ZoomIn)
            {
                control.ZoomOut();
            }
            else
            {
                control.ZoomIn();
            }
        }
    }
}
