// Stand-in for the UWP XAML controls (Windows.UI.Xaml.Controls, .Primitives, .Documents, .Navigation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Windows.Foundation;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public enum Orientation { Vertical, Horizontal }

    public sealed class TextChangedEventArgs : RoutedEventArgs { }

    /// <summary>
    /// Carries no AddedItems or RemovedItems, unlike UWP's, so handlers must read SelectedItem or
    /// SelectedIndex.
    /// </summary>
    public sealed class SelectionChangedEventArgs : RoutedEventArgs { }

    public class Control : FrameworkElement
    {
        /// <summary>Layout of a single child in the whole rect (content controls, borders, presenters).</summary>
        internal static Size MeasureChild(UIElement child, Size availableSize)
        {
            if (child == null) return new Size(0, 0);
            child.Measure(availableSize);
            return child.DesiredSize;
        }

        internal static Size ArrangeChild(UIElement child, Size finalSize)
        {
            child?.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }

        internal static IReadOnlyList<UIElement> One(object child) => child is UIElement e ? new[] { e } : Array.Empty<UIElement>();
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl),
                new PropertyMetadata(null, (d, e) => ((UIElement)d).Adopt(e.OldValue, e.NewValue)));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IReadOnlyList<UIElement> GetVisualChildren() => One(Content);
        protected override Size MeasureOverride(Size availableSize) => MeasureChild(Content as UIElement, availableSize);
        protected override Size ArrangeOverride(Size finalSize) => ArrangeChild(Content as UIElement, finalSize);
    }

    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl),
                new PropertyMetadata(null, (d, e) => ((UIElement)d).Adopt(e.OldValue, e.NewValue)));

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IReadOnlyList<UIElement> GetVisualChildren() => One(Content);
        protected override Size MeasureOverride(Size availableSize) => MeasureChild(Content, availableSize);
        protected override Size ArrangeOverride(Size finalSize) => ArrangeChild(Content, finalSize);
    }

    public class Page : UserControl
    {
        public Frame Frame { get; internal set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    public class Frame : ContentControl
    {
        readonly List<KeyValuePair<Type, object>> _backStack = new List<KeyValuePair<Type, object>>();
        KeyValuePair<Type, object> _current;

        public bool CanGoBack => _backStack.Count > 0;

        public bool Navigate(Type sourcePageType, object parameter = null)
        {
            if (_current.Key != null)
                _backStack.Add(_current);
            Show(sourcePageType, parameter);
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) return;
            var entry = _backStack[_backStack.Count - 1];
            // The page being left is discarded, not pushed onto a forward stack as in UWP, and
            // this stub has no GoForward.
            _backStack.RemoveAt(_backStack.Count - 1);
            Show(entry.Key, entry.Value);
        }

        /// <summary>
        /// Only OnNavigatedTo is called on the new page, with just the parameter. UWP also calls
        /// OnNavigatedFrom on the old page and raises the frame's Navigating and Navigated events.
        /// </summary>
        void Show(Type type, object parameter)
        {
            var page = Activator.CreateInstance(type);
            _current = new KeyValuePair<Type, object>(type, parameter);
            if (page is Page p) p.Frame = this;
            Content = page;
            (page as Page)?.OnNavigatedTo(new NavigationEventArgs(parameter));
        }

        /// <summary>One line per page (back stack, then the current one): type name, parameter kind and value.</summary>
        public string GetNavigationState()
        {
            var entries = _backStack.ToList();
            if (_current.Key != null) entries.Add(_current);
            return string.Join("\n", entries.Select(e =>
            {
                var p = e.Value;
                var kind = p == null ? "null" : p.GetType().Name;
                // Accepts only string, int, long, double and bool, while UWP also serializes other
                // basic types such as char, Guid and the remaining numeric types.
                if (p != null && !(p is string || p is int || p is long || p is double || p is bool))
                    throw new InvalidOperationException("Navigation parameter not serializable: " + p.GetType());
                return e.Key.AssemblyQualifiedName + "\t" + kind + "\t" + Uri.EscapeDataString(Convert.ToString(p, CultureInfo.InvariantCulture) ?? "");
            }));
        }

        public void SetNavigationState(string navigationState)
        {
            _backStack.Clear();
            _current = default;
            var entries = navigationState.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line =>
            {
                var parts = line.Split('\t');
                var text = Uri.UnescapeDataString(parts[2]);
                object p = parts[1] == "null" ? null : Convert.ChangeType(text, Type.GetType("System." + parts[1]), CultureInfo.InvariantCulture);
                return new KeyValuePair<Type, object>(Type.GetType(parts[0], true), p);
            }).ToList();
            if (entries.Count == 0) return;
            _backStack.AddRange(entries.Take(entries.Count - 1));
            Show(entries[entries.Count - 1].Key, entries[entries.Count - 1].Value);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        internal override IReadOnlyList<UIElement> GetVisualChildren() => Children.ToList();
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement _owner;
        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); _owner.Adopt(null, item); }
        protected override void SetItem(int index, UIElement item) { _owner.Adopt(this[index], null); base.SetItem(index, item); _owner.Adopt(null, item); }
        protected override void RemoveItem(int index) { _owner.Adopt(this[index], null); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var item in this) _owner.Adopt(item, null); base.ClearItems(); UIElement.LayoutDirty = true; }
    }

    /// <summary>Places every child in the whole rect.</summary>
    public class Grid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            double w = 0, h = 0;
            foreach (var child in Children)
            {
                child.Measure(availableSize);
                w = Math.Max(w, child.DesiredSize.Width);
                h = Math.Max(h, child.DesiredSize.Height);
            }
            return new Size(w, h);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var child in Children)
                child.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            var vertical = Orientation == Orientation.Vertical;
            var childSize = vertical ? new Size(availableSize.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, availableSize.Height);
            double along = 0, across = 0;
            foreach (var child in Children)
            {
                child.Measure(childSize);
                along += vertical ? child.DesiredSize.Height : child.DesiredSize.Width;
                across = Math.Max(across, vertical ? child.DesiredSize.Width : child.DesiredSize.Height);
            }
            return vertical ? new Size(across, along) : new Size(along, across);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double offset = 0;
            foreach (var child in Children)
            {
                if (Orientation == Orientation.Vertical)
                {
                    child.Arrange(new Rect(0, offset, finalSize.Width, child.DesiredSize.Height));
                    offset += child.DesiredSize.Height;
                }
                else
                {
                    child.Arrange(new Rect(offset, 0, child.DesiredSize.Width, finalSize.Height));
                    offset += child.DesiredSize.Width;
                }
            }
            return finalSize;
        }
    }

    /// <summary>
    /// This stub overrides no layout, so Canvas itself does not apply Left and Top, whereas UWP's
    /// Canvas places each child at those offsets.
    /// </summary>
    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        public static double GetLeft(UIElement element) => (double)element.GetValue(LeftProperty);
        public static double GetTop(UIElement element) => (double)element.GetValue(TopProperty);
    }

    public class Border : FrameworkElement
    {
        UIElement _child;

        public UIElement Child
        {
            get { return _child; }
            set { var old = _child; _child = value; Adopt(old, value); }
        }

        internal override IReadOnlyList<UIElement> GetVisualChildren() => Control.One(Child);
        /// <summary>
        /// Measures the child in the whole space, whereas UWP's Border also adds its
        /// BorderThickness and Padding, which this stub lacks.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) => Control.MeasureChild(Child, availableSize);
        protected override Size ArrangeOverride(Size finalSize) => Control.ArrangeChild(Child, finalSize);
    }

    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter),
                new PropertyMetadata(null, (d, e) => ((UIElement)d).Adopt(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        internal override IReadOnlyList<UIElement> GetVisualChildren() => Control.One(Content);
        protected override Size MeasureOverride(Size availableSize) => Control.MeasureChild(Content as UIElement, availableSize);
        protected override Size ArrangeOverride(Size finalSize) => Control.ArrangeChild(Content as UIElement, finalSize);
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata("", (d, e) => LayoutDirty = true));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush Foreground { get; set; }
        /// <summary>
        /// Inlines is a separate list from Text, unlike UWP, where setting Text replaces the
        /// inlines. Only Run elements count toward DisplayText.
        /// </summary>
        public IList<Inline> Inlines { get; } = new List<Inline>();

        /// <summary>What the block shows: its Text, else its runs.</summary>
        internal string DisplayText => !string.IsNullOrEmpty(Text) ? Text : string.Concat(Inlines.OfType<Run>().Select(r => r.Text));
    }

    public class TextBox : Control
    {
        /// <summary>
        /// TextChanged is raised synchronously inside the property callback, while UWP raises it
        /// asynchronously after the text changes.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox),
                new PropertyMetadata("", (d, e) => ((TextBox)d).TextChanged?.Invoke(d, new TextChangedEventArgs())));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object Header { get; set; }
        public event TextChangedEventHandler TextChanged;
    }

    public class ToggleSwitch : Control
    {
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register("IsOn", typeof(bool), typeof(ToggleSwitch),
                new PropertyMetadata(false, (d, e) => ((ToggleSwitch)d).Toggled?.Invoke(d, new RoutedEventArgs())));

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public object Header { get; set; }
        public event RoutedEventHandler Toggled;
    }

    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ItemsControl),
                new PropertyMetadata(null, (d, e) => ((ItemsControl)d).OnItemsSourceChanged()));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMemberPath { get; set; }

        internal virtual void OnItemsSourceChanged() => LayoutDirty = true;

        /// <summary>The items as they are now (the source is read anew each time).</summary>
        internal IList<object> GetItems() => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        internal string ItemText(object item)
        {
            // Only one property name is looked up, so a dotted path such as A.B finds nothing and
            // shows empty text, whereas UWP resolves a full property path.
            if (item != null && !string.IsNullOrEmpty(DisplayMemberPath))
                item = item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item);
            return Convert.ToString(item, CultureInfo.CurrentCulture) ?? "";
        }
    }

    public class Button : ButtonBase { }

    public class ListView : Selector { }

    public sealed class ProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing), new PropertyMetadata(false));

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }

    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Stretch Stretch { get; set; } = Stretch.Uniform;
    }

    public class DataTemplateSelector
    {
        public DataTemplate SelectTemplate(object item, DependencyObject container) => SelectTemplateCore(item, container);
        protected virtual DataTemplate SelectTemplateCore(object item, DependencyObject container) => null;
    }

    /// <summary>
    /// Empty in this stub: none of UWP's zoomed-in and zoomed-out views or view-change events
    /// exist.
    /// </summary>
    public sealed class SemanticZoom : Control { }

    public sealed class SemanticZoomLocation { }

    public interface ISemanticZoomInformation
    {
        bool IsActiveView { get; set; }
        bool IsZoomedInView { get; set; }
        SemanticZoom SemanticZoomOwner { get; set; }
        void CompleteViewChange();
        void CompleteViewChangeFrom(SemanticZoomLocation source, SemanticZoomLocation destination);
        void CompleteViewChangeTo(SemanticZoomLocation source, SemanticZoomLocation destination);
        void InitializeViewChange();
        void MakeVisible(SemanticZoomLocation item);
        void StartViewChangeFrom(SemanticZoomLocation source, SemanticZoomLocation destination);
        void StartViewChangeTo(SemanticZoomLocation source, SemanticZoomLocation destination);
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public static class LayoutInformation
    {
        public static Rect GetLayoutSlot(FrameworkElement element) => element.LayoutSlot;
    }

    public class ButtonBase : ContentControl
    {
        public ICommand Command { get; set; }
        public event RoutedEventHandler Click;

        /// <summary>What a user's click does: Click, then the Command.</summary>
        internal void PerformClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
            // The command always gets null because this stub has no CommandParameter, which UWP
            // passes to CanExecute and Execute.
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }

    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector),
                new PropertyMetadata(-1, (d, e) => ((Selector)d).OnSelectedIndexChanged((int)e.NewValue)));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector),
                new PropertyMetadata(null, (d, e) => ((Selector)d).OnSelectedItemChanged(e.NewValue)));

        bool _syncing;

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnItemsSourceChanged()
        {
            base.OnItemsSourceChanged();
            _syncing = true;
            SetValueCore(SelectedItemProperty, null);
            SetValueCore(SelectedIndexProperty, -1);
            _syncing = false;
        }

        void OnSelectedIndexChanged(int index)
        {
            if (_syncing) return;
            var items = GetItems();
            SelectedItem = index >= 0 && index < items.Count ? items[index] : null;
        }

        void OnSelectedItemChanged(object newItem)
        {
            if (_syncing) return;
            _syncing = true;
            SetValueCore(SelectedIndexProperty, GetItems().IndexOf(newItem));
            _syncing = false;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }

    public sealed class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new List<Popup>();
        UIElement _child;
        bool _isOpen;

        public UIElement Child
        {
            get { return _child; }
            set { var old = _child; _child = value; Adopt(old, value); }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (_isOpen == value) return;
                _isOpen = value;
                LayoutDirty = true;
                if (value)
                    Open.Add(this);
                else
                {
                    Open.Remove(this);
                    Closed?.Invoke(this, null);
                }
            }
        }

        public bool IsLightDismissEnabled { get; set; }
        public TransitionCollection ChildTransitions { get; set; }
        public event EventHandler<object> Closed;
    }
}

namespace Windows.UI.Xaml.Documents
{
    public abstract class TextElement : DependencyObject
    {
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
    }

    public abstract class Inline : TextElement { }

    public sealed class Run : Inline
    {
        public string Text { get; set; }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    /// <summary>
    /// Only Parameter is carried, whereas UWP's NavigationEventArgs also gives NavigationMode and
    /// SourcePageType.
    /// </summary>
    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(object parameter) { Parameter = parameter; }
        public object Parameter { get; }
    }
}
