// Stand-in for the core of UWP XAML (Windows.UI.Xaml): dependency properties, elements, layout, data binding, visual states.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum Visibility { Visible, Collapsed }
    /// <summary>
    /// Only Center and Stretch exist, with Center as 0; UWP also has Left and Right (Top and Bottom
    /// for VerticalAlignment), where Center is 1 and Stretch is 3.
    /// </summary>
    public enum HorizontalAlignment { Center, Stretch }
    public enum VerticalAlignment { Center, Stretch }

    public class RoutedEventArgs : EventArgs
    {
    }

    public sealed class SizeChangedEventArgs : RoutedEventArgs { }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue; PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public sealed class DependencyProperty
    {
        internal string Name;
        internal Type PropertyType;
        internal PropertyChangedCallback Changed;
        internal object DefaultValue;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, Changed = typeMetadata?.PropertyChangedCallback };
            dp.DefaultValue = Values.Convert(typeMetadata?.DefaultValue, propertyType);
            return dp;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
            => Register(name, propertyType, ownerType, defaultMetadata);
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        internal Dictionary<DependencyProperty, BindingExpression> Bindings;

        /// <summary>Raised after any dependency property of this object changed (bindings whose source is this object follow it).</summary>
        internal event Action<DependencyProperty> DependencyPropertyChanged;

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (_values.TryGetValue(dp, out value))
                return value;
            return GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp) => dp.DefaultValue;

        internal bool HasLocalValue(DependencyProperty dp) => _values.ContainsKey(dp);

        public void SetValue(DependencyProperty dp, object value)
        {
            Bindings?.Remove(dp);
            SetValueCore(dp, value);
        }

        internal void SetValueCore(DependencyProperty dp, object value)
        {
            value = Values.Convert(value, dp.PropertyType);
            var old = GetValue(dp);
            _values[dp] = value;
            if (Equals(old, value))
                return;
            dp.Changed?.Invoke(this, new DependencyPropertyChangedEventArgs(old, value));
            DependencyPropertyChanged?.Invoke(dp);
        }
    }

    public class UIElement : DependencyObject
    {
        /// <summary>Set whenever something invalidates layout; the shell repeats its layout pass while it is set.</summary>
        internal static volatile bool LayoutDirty;

        static void Invalidate(DependencyObject d, DependencyPropertyChangedEventArgs e) => LayoutDirty = true;

        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible, Invalidate));
        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        /// <summary>
        /// RenderTransform, RenderTransformOrigin and Clip are plain properties here. They cannot
        /// be bound or styled and report no changes, unlike the dependency properties they are in
        /// UWP.
        /// </summary>
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public RectangleGeometry Clip { get; set; }

        public Size DesiredSize { get; internal set; }
        public Size RenderSize { get; internal set; }

        internal DependencyObject ParentObject;

        /// <summary>
        /// KeyDown is raised only on the element itself, through RaiseKeyDown. UWP routes it,
        /// bubbling up through the parents until the event is marked handled.
        /// </summary>
        public event KeyEventHandler KeyDown;

        internal void RaiseKeyDown(KeyRoutedEventArgs e) => KeyDown?.Invoke(this, e);

        public void Measure(Size availableSize) => MeasureCore(availableSize);
        public void Arrange(Rect finalRect) { LayoutSlot = finalRect; ArrangeCore(finalRect); }
        internal Rect LayoutSlot;
        public void InvalidateMeasure() => LayoutDirty = true;
        public void InvalidateArrange() => LayoutDirty = true;

        internal virtual void MeasureCore(Size availableSize) { }
        internal virtual void ArrangeCore(Rect finalRect) { RenderSize = new Size(finalRect.Width, finalRect.Height); }

        internal virtual IReadOnlyList<UIElement> GetVisualChildren() => Array.Empty<UIElement>();

        /// <summary>Makes this element the parent of a new child (content, child, panel child) and releases the old one.</summary>
        internal void Adopt(object oldChild, object newChild)
        {
            if (oldChild is UIElement o && o.ParentObject == this)
                o.ParentObject = null;
            if (newChild is UIElement n)
            {
                n.ParentObject = this;
                (n as FrameworkElement)?.RefreshBindings(false);
            }
            LayoutDirty = true;
        }

        internal bool IsShown
        {
            get
            {
                for (DependencyObject e = this; e is UIElement u; e = u.ParentObject)
                    if (u.Visibility != Visibility.Visible) return false;
                return true;
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement),
                new PropertyMetadata(null, (d, e) => ((FrameworkElement)d).RefreshBindings(true)));
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN, (d, e) => LayoutDirty = true));
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN, (d, e) => LayoutDirty = true));

        ResourceDictionary _resources;

        public string Name { get; set; }
        public string Language { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double ActualWidth => RenderSize.Width;
        public double ActualHeight => RenderSize.Height;

        public DependencyObject Parent => ParentObject;

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary()); }
            set { _resources = value; }
        }

        public event SizeChangedEventHandler SizeChanged;

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            if (dp == DataContextProperty && ParentObject != null)
                return ParentObject.GetValue(DataContextProperty);
            return base.GetDefaultValue(dp);
        }

        protected virtual Size MeasureOverride(Size availableSize) => new Size(0, 0);
        protected virtual Size ArrangeOverride(Size finalSize) => finalSize;

        internal override void MeasureCore(Size availableSize)
        {
            if (Visibility != Visibility.Visible)
            {
                DesiredSize = new Size(0, 0);
                return;
            }
            double w = Width, h = Height;
            var desired = MeasureOverride(new Size(double.IsNaN(w) ? availableSize.Width : w, double.IsNaN(h) ? availableSize.Height : h));
            if (!double.IsNaN(w)) desired.Width = w;
            if (!double.IsNaN(h)) desired.Height = h;
            DesiredSize = new Size(Math.Min(desired.Width, availableSize.Width), Math.Min(desired.Height, availableSize.Height));
        }

        internal override void ArrangeCore(Rect finalRect)
        {
            if (Visibility != Visibility.Visible)
                return;
            double w = Width, h = Height;
            var size = new Size(
                !double.IsNaN(w) ? w : HorizontalAlignment == HorizontalAlignment.Stretch ? finalRect.Width : Math.Min(DesiredSize.Width, finalRect.Width),
                !double.IsNaN(h) ? h : VerticalAlignment == VerticalAlignment.Stretch ? finalRect.Height : Math.Min(DesiredSize.Height, finalRect.Height));
            var result = ArrangeOverride(size);
            var old = RenderSize;
            RenderSize = result;
            if (old.Width != result.Width || old.Height != result.Height)
                SizeChanged?.Invoke(this, new SizeChangedEventArgs());
        }

        public void SetBinding(DependencyProperty dp, BindingBase binding)
        {
            if (Bindings == null)
                Bindings = new Dictionary<DependencyProperty, BindingExpression>();
            var expression = new BindingExpression(this, dp, (Binding)binding);
            Bindings[dp] = expression;
            expression.Refresh();
        }

        /// <summary>Re-evaluates the bindings that read the (inherited) DataContext, here and below.</summary>
        internal void RefreshBindings(bool root)
        {
            if (!root && HasLocalValue(DataContextProperty))
                return;
            if (Bindings != null)
                foreach (var b in Bindings.Values.ToList())
                    if (b.Binding.Source == null)
                        b.Refresh();
            foreach (var child in GetVisualChildren())
                (child as FrameworkElement)?.RefreshBindings(false);
        }
    }

    public sealed class DataTemplate : DependencyObject { }

    /// <summary>
    /// Indexing reads only this dictionary. UWP's ResourceDictionary lookup also searches
    /// MergedDictionaries, which here are only stored.
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public IList<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();
    }

    public struct Duration
    {
        /// <summary>
        /// The TimeSpan is dropped, so every converted Duration is the same default value; UWP's
        /// Duration keeps the time span.
        /// </summary>
        public static implicit operator Duration(TimeSpan timeSpan) => new Duration();
    }

    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
    }

    public sealed class VisualStateGroup : DependencyObject
    {
        public IList<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    public class VisualStateManager : DependencyObject
    {
        static readonly DependencyProperty VisualStateGroupsProperty =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualStateManager), null);

        public static IList<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (IList<VisualStateGroup>)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
                obj.SetValue(VisualStateGroupsProperty, groups = new List<VisualStateGroup>());
            return groups;
        }

        /// <summary>Sets the named state in the control's groups (or its content root's) and says whether it was found.</summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            foreach (var element in new[] { control, (control as UserControl)?.Content as FrameworkElement })
            {
                if (element == null) continue;
                foreach (var group in GetVisualStateGroups(element))
                {
                    var state = group.States.FirstOrDefault(s => s.Name == stateName);
                    if (state != null)
                    {
                        // Only CurrentState is recorded and useTransitions is ignored; UWP also
                        // runs the state's storyboard and setters.
                        group.CurrentState = state;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>Value conversions of SetValue and bindings (numbers, enums, strings to brushes and geometries).</summary>
    static class Values
    {
        internal static object Convert(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (value is string s)
            {
                if (typeof(Brush).IsAssignableFrom(type)) return SolidColorBrush.Parse(s);
                if (typeof(Geometry).IsAssignableFrom(type)) return new PathGeometry { Markup = s };
                if (type.IsEnum) return Enum.Parse(type, s, true);
            }
            if (type == typeof(string))
                return global::System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return global::System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }
    }
}

namespace Windows.UI.Xaml.Data
{
    /// <summary>
    /// TwoWay is absent, so no binding writes back to its source; UWP defines TwoWay as 3.
    /// </summary>
    public enum BindingMode { OneWay = 1, OneTime = 2 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);
        object ConvertBack(object value, Type targetType, object parameter, string language);
    }

    public sealed class PropertyPath : DependencyObject
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; }
    }

    public class BindingBase : DependencyObject { }

    public class Binding : BindingBase
    {
        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; } = BindingMode.OneWay;
        public IValueConverter Converter { get; set; }
    }

    /// <summary>One binding on one target property: evaluated at once, again on DataContext changes, and (OneWay) on the source's changes.</summary>
    internal sealed class BindingExpression
    {
        readonly FrameworkElement _target;
        readonly DependencyProperty _property;
        internal readonly Binding Binding;
        object _source;
        SynchronizationContext _context;

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            _target = target; _property = property; Binding = binding;
        }

        string PathText => Binding.Path?.Path ?? "";

        internal void Refresh()
        {
            Detach();
            var source = Binding.Source ?? _target.DataContext;
            var path = PathText;
            object value = null;
            var found = true;
            if (path.Length != 0)
            {
                // The path is treated as a single public property name read by reflection. UWP
                // also resolves dotted paths, indexers and attached properties, which here all
                // count as not found.
                var property = source?.GetType().GetProperty(path);
                found = property != null;
                if (found) value = property.GetValue(source);
            }
            else
                value = source;

            if (found && Binding.Converter != null)
                value = Binding.Converter.Convert(value, _property.PropertyType, null, "");
            if (_target.Bindings == null || !_target.Bindings.TryGetValue(_property, out var current) || current != this)
                return;
            _target.SetValueCore(_property, found ? value : _property.DefaultValue);

            if (Binding.Mode != BindingMode.OneTime && path.Length != 0 && source != null)
            {
                _source = source;
                _context = SynchronizationContext.Current;
                if (source is INotifyPropertyChanged npc) npc.PropertyChanged += OnSourceChanged;
                if (source is DependencyObject d) d.DependencyPropertyChanged += OnSourceDependencyPropertyChanged;
            }
        }

        void Detach()
        {
            if (_source is INotifyPropertyChanged npc) npc.PropertyChanged -= OnSourceChanged;
            if (_source is DependencyObject d) d.DependencyPropertyChanged -= OnSourceDependencyPropertyChanged;
            _source = null;
        }

        void OnSourceDependencyPropertyChanged(DependencyProperty dp)
        {
            if (dp.Name == PathText) Update();
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == PathText) Update();
        }

        void Update()
        {
            if (_target.Bindings == null || !_target.Bindings.TryGetValue(_property, out var current) || current != this)
            {
                Detach();
                return;
            }
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => Refresh(), null);
            else
                Refresh();
        }
    }

    public interface ICollectionViewGroup
    {
        IObservableVector<object> GroupItems { get; }
    }

    public interface ICollectionView : IObservableVector<object>
    {
        object CurrentItem { get; }
        int CurrentPosition { get; }
        IObservableVector<object> CollectionGroups { get; }
        event EventHandler<object> CurrentChanged;
        bool MoveCurrentTo(object item);
        bool MoveCurrentToPosition(int index);
        bool MoveCurrentToNext();
        bool MoveCurrentToPrevious();
    }

    public class CollectionViewSource : DependencyObject
    {
        object _source;
        bool _grouped;
        ICollectionView _view;

        public object Source
        {
            get { return _source; }
            set { _source = value; _view = null; }
        }

        public bool IsSourceGrouped
        {
            get { return _grouped; }
            set { _grouped = value; _view = null; }
        }

        public ICollectionView View => _view ?? (_view = _source == null ? null : new CollectionView(_source, _grouped));
    }

    /// <summary>A read-only list that enumerates its source anew on every read (so it follows the source live).</summary>
    internal class LiveList : IObservableVector<object>
    {
        readonly Func<IEnumerable<object>> _items;
        internal LiveList(Func<IEnumerable<object>> items) { _items = items; }

        List<object> Snapshot() => _items().ToList();
        public object this[int index] { get { return Snapshot()[index]; } set { throw new NotSupportedException(); } }
        public int Count => _items().Count();
        public bool IsReadOnly => true;
        public int IndexOf(object item) => Snapshot().IndexOf(item);
        public bool Contains(object item) => IndexOf(item) >= 0;
        public void CopyTo(object[] array, int arrayIndex) => Snapshot().CopyTo(array, arrayIndex);
        public IEnumerator<object> GetEnumerator() => Snapshot().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Add(object item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public void Insert(int index, object item) => throw new NotSupportedException();
        public bool Remove(object item) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
    }

    internal sealed class CollectionViewGroup : ICollectionViewGroup
    {
        internal CollectionViewGroup(object group) { GroupItems = new LiveList(() => ((IEnumerable)group).Cast<object>()); }
        public IObservableVector<object> GroupItems { get; }
    }

    internal sealed class CollectionView : LiveList, ICollectionView
    {
        readonly Dictionary<object, CollectionViewGroup> _groups = new Dictionary<object, CollectionViewGroup>(ReferenceEqualityComparer.Instance);
        int _position;

        internal CollectionView(object source, bool grouped)
            : base(grouped
                ? (Func<IEnumerable<object>>)(() => ((IEnumerable)source).Cast<object>().SelectMany(g => ((IEnumerable)g).Cast<object>()))
                : () => ((IEnumerable)source).Cast<object>())
        {
            if (grouped)
                CollectionGroups = new LiveList(() => ((IEnumerable)source).Cast<object>().Select(GroupOf));
            _position = Count > 0 ? 0 : -1;
        }

        CollectionViewGroup GroupOf(object group)
        {
            CollectionViewGroup result;
            if (!_groups.TryGetValue(group, out result))
                _groups[group] = result = new CollectionViewGroup(group);
            return result;
        }

        public IObservableVector<object> CollectionGroups { get; }
        public event EventHandler<object> CurrentChanged;

        public int CurrentPosition => _position;
        public object CurrentItem => _position >= 0 && _position < Count ? this[_position] : null;

        public bool MoveCurrentToPosition(int index)
        {
            var count = Count;
            if (index < -1 || index > count)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (index != _position)
            {
                _position = index;
                CurrentChanged?.Invoke(this, null);
            }
            return index >= 0 && index < count;
        }

        public bool MoveCurrentTo(object item)
        {
            var index = IndexOf(item);
            MoveCurrentToPosition(index);
            return index >= 0;
        }

        public bool MoveCurrentToNext() => _position < Count && MoveCurrentToPosition(_position + 1);
        public bool MoveCurrentToPrevious() => _position >= 0 && MoveCurrentToPosition(_position - 1);
    }
}

namespace Windows.UI.Xaml.Input
{
    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        public Windows.System.VirtualKey Key { get; internal set; }
    }
}

namespace Windows.UI.Xaml.Markup
{
    /// <summary>
    /// This attribute has no Name property, so it cannot say which property is the content; UWP's
    /// ContentPropertyAttribute carries Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute { }
}

namespace Windows.UI.Xaml.Automation
{
    public sealed class AutomationProperties : DependencyObject { }
}
