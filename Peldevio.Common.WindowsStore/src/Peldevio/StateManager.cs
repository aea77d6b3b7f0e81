/*
 * Exposes an attached string property that, when set on a Control, moves that control to the
 * visual state of the same name, so bindings can drive visual states.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Peldevio;

public static class StateManager
{
    public static readonly DependencyProperty CurrentStateProperty =
        DependencyProperty.RegisterAttached(
            "CurrentState", 
            typeof(string), 
            typeof(StateManager), 
            new PropertyMetadata(default(string), CurrentStatePropertyChanged));

    public static string GetCurrentState(DependencyObject obj) => (string)obj.GetValue(CurrentStateProperty);
    public static void SetCurrentState(DependencyObject obj, string value) => obj.SetValue(CurrentStateProperty, value);

    /// <summary>
    /// Setting the same value twice raises no change, so re-entering a state needs a different
    /// value in between.
    /// </summary>
    private static void CurrentStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Non-Control targets and null values are ignored.
        if (d is not Control control) 
            return;

        if (e.NewValue is not string stateName) 
            return;

        // The false argument applies the state immediately, without transitions.
        VisualStateManager.GoToState(control, stateName, false);
    }
}
