// Stand-in for the UWP app model and the Windows shell (Windows.UI.Xaml.Application/Window, Windows.ApplicationModel,
// .Activation): Application.Start runs the app on a single-threaded dispatcher and drives it by text commands on stdin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Storage;
using Windows.System;
using Windows.UI.ApplicationSettings;
using Windows.UI.Notifications;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;

namespace Windows.ApplicationModel
{
    public sealed class SuspendingDeferral
    {
        readonly SuspendingOperation _operation;
        bool _done;
        internal SuspendingDeferral(SuspendingOperation operation) { _operation = operation; }

        public void Complete()
        {
            if (_done) return;
            _done = true;
            Interlocked.Decrement(ref _operation.Pending);
        }
    }

    public sealed class SuspendingOperation
    {
        internal int Pending;

        public SuspendingDeferral GetDeferral()
        {
            Interlocked.Increment(ref Pending);
            return new SuspendingDeferral(this);
        }
    }

    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}

namespace Windows.ApplicationModel.Activation
{
    /// <summary>
    /// Only two states exist here, while the real enum also has Running, Suspended and
    /// ClosedByUser. The shell reports Terminated for any launch that follows a run which reached
    /// suspension and wrote its marker file.
    /// </summary>
    public enum ApplicationExecutionState { NotRunning, Terminated }

    public sealed class LaunchActivatedEventArgs
    {
        public ApplicationExecutionState PreviousExecutionState { get; internal set; }
    }
}

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);
    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public sealed class ApplicationInitializationCallbackParams { }

    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }

        public event SuspendingEventHandler Suspending;

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        /// <summary>Runs the app and the shell on the calling thread; returns after `quit` or the end of standard input.</summary>
        public static void Start(ApplicationInitializationCallback callback) => Shell.Run(callback);

        internal void Launch(LaunchActivatedEventArgs args) => OnLaunched(args);

        internal SuspendingOperation Suspend()
        {
            var args = new SuspendingEventArgs();
            Suspending?.Invoke(this, args);
            return args.SuspendingOperation;
        }
    }

    public sealed class Window
    {
        static Window _current;

        public static Window Current => _current ?? (_current = new Window());
        internal static void Reset() => _current = new Window();

        public UIElement Content { get; set; }
        /// <summary>
        /// Bounds is fixed at 1366 by 768 here, whereas the real Window.Bounds reports the actual
        /// size of the app window.
        /// </summary>
        public Rect Bounds => new Rect(0, 0, 1366, 768);
        /// <summary>
        /// Activate does nothing here, whereas in UWP it brings the app window to the foreground.
        /// </summary>
        public void Activate() { }
    }

    /// <summary>The single-threaded dispatcher: posted work runs on the shell's thread, in order.</summary>
    sealed class ShellDispatcher : SynchronizationContext
    {
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> _queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        readonly int _threadId = Environment.CurrentManagedThreadId;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_queue)
            {
                _queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(_queue);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == _threadId) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        internal void Wake() { lock (_queue) Monitor.PulseAll(_queue); }

        /// <summary>Runs the work queued now (not what it queues in turn).</summary>
        internal void RunPending()
        {
            int count;
            lock (_queue) count = _queue.Count;
            for (var i = 0; i < count; i++)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (_queue) item = _queue.Dequeue();
                try { item.Key(item.Value); }
                catch (Exception e) { Console.Error.WriteLine("error: " + e); }
            }
        }

        internal void WaitForWork(int milliseconds)
        {
            lock (_queue)
                if (_queue.Count == 0) Monitor.Wait(_queue, milliseconds);
        }

        internal void Pump(int milliseconds, Func<bool> until = null)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            for (TimeSpan left; (left = end - DateTime.UtcNow) > TimeSpan.Zero && (until == null || !until());)
            {
                RunPending();
                WaitForWork((int)Math.Min(50, Math.Max(1, left.TotalMilliseconds)));
            }
            RunPending();
        }
    }

    /// <summary>The host: launch, commands from stdin, the screen on stdout, suspension at the end.</summary>
    static class Shell
    {
        static ShellDispatcher _dispatcher;

        /// <summary>
        /// Windows feeds the app touch, mouse and keyboard input through its XAML message loop.
        /// Here the calling thread instead becomes the UI thread. It takes one text command per
        /// line from standard input, runs the posted work and a layout pass after each command, and
        /// prints the visible tree to standard output.
        /// </summary>
        internal static void Run(ApplicationInitializationCallback callback)
        {
            var previous = SynchronizationContext.Current;
            _dispatcher = new ShellDispatcher();
            SynchronizationContext.SetSynchronizationContext(_dispatcher);
            try
            {
                Window.Reset();
                Popup.Open.Clear();
                SettingsPane.Reset();
                BadgeUpdateManager.Value = null;

                var marker = Path.Combine(ApplicationData.Current.LocalFolder.Path, "suspended.marker");
                var state = File.Exists(marker) ? ApplicationExecutionState.Terminated : ApplicationExecutionState.NotRunning;
                File.Delete(marker);

                callback(new ApplicationInitializationCallbackParams());
                var app = Application.Current;
                app.Launch(new LaunchActivatedEventArgs { PreviousExecutionState = state });
                _dispatcher.RunPending();
                Layout();

                var commands = new BlockingCollection<string>();
                var input = Console.In;
                new Thread(() =>
                {
                    string line;
                    while ((line = input.ReadLine()) != null) { commands.Add(line); _dispatcher.Wake(); }
                    commands.CompleteAdding();
                    _dispatcher.Wake();
                }) { IsBackground = true, Name = "shell input" }.Start();

                while (!commands.IsCompleted)
                {
                    _dispatcher.RunPending();
                    string command;
                    if (commands.TryTake(out command))
                    {
                        if (command.Trim() == "quit") break;
                        Execute(command.Trim());
                    }
                    else
                        _dispatcher.WaitForWork(50);
                }

                // Suspending is raised only once here, at shutdown after quit or the end of input,
                // and the app gets up to 10 seconds of dispatcher time to complete its deferrals.
                // Windows raises it whenever the app leaves the foreground, and the app may later
                // resume.
                var operation = app.Suspend();
                _dispatcher.Pump(10000, () => Volatile.Read(ref operation.Pending) == 0);
                File.WriteAllText(marker, "");
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        static void Execute(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1);
            var restSpace = rest.IndexOf(' ');
            var name = restSpace < 0 ? rest : rest.Substring(0, restSpace);
            var arg = restSpace < 0 ? "" : rest.Substring(restSpace + 1);
            var output = Console.Out;

            switch (verb)
            {
                case "":
                    return;
                case "show":
                    break;
                case "click":
                    {
                        var e = Find(name, output);
                        if (e is ButtonBase b) b.PerformClick();
                        else if (e is ToggleSwitch t) t.IsOn = !t.IsOn;
                        else if (e != null) output.WriteLine("not clickable: " + name);
                        break;
                    }
                case "type":
                    {
                        var e = Find(name, output);
                        if (e is TextBox t) t.Text = arg;
                        else if (e != null) output.WriteLine("not a text box: " + name);
                        break;
                    }
                case "select":
                    {
                        var e = Find(name, output);
                        int index;
                        if (e is Selector s && int.TryParse(arg, out index) && index >= -1 && index < s.GetItems().Count) s.SelectedIndex = index;
                        else if (e != null) output.WriteLine("cannot select: " + line);
                        break;
                    }
                case "key":
                    {
                        VirtualKey key;
                        var target = (Window.Current.Content as Frame)?.Content as UIElement ?? Window.Current.Content;
                        // The key is raised on the frame's current page, or on the window content,
                        // and not on the focused element where XAML starts routing KeyDown.
                        if (Enum.TryParse(rest, true, out key) && target != null) target.RaiseKeyDown(new KeyRoutedEventArgs { Key = key });
                        else output.WriteLine("unknown key: " + rest);
                        break;
                    }
                case "settings":
                    {
                        var commands = SettingsPane.RequestCommands();
                        if (rest.Length == 0)
                            foreach (var c in commands) output.WriteLine("setting: " + c.Label);
                        else
                        {
                            var c = commands.FirstOrDefault(x => string.Equals(x.Label, rest, StringComparison.OrdinalIgnoreCase)
                                || string.Equals(Convert.ToString(x.Id, CultureInfo.InvariantCulture), rest, StringComparison.OrdinalIgnoreCase));
                            if (c != null) c.Invoked?.Invoke(c);
                            else output.WriteLine("no setting: " + rest);
                        }
                        break;
                    }
                case "back":
                    {
                        var frame = Window.Current.Content as Frame;
                        if (frame != null && frame.CanGoBack) frame.GoBack();
                        else output.WriteLine("cannot go back");
                        break;
                    }
                case "wait":
                    {
                        int ms;
                        if (int.TryParse(rest, out ms)) _dispatcher.Pump(ms);
                        else output.WriteLine("bad wait: " + rest);
                        break;
                    }
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }

            _dispatcher.RunPending();
            Layout();
            output.Write(Screen());
            output.WriteLine("---");
            output.Flush();
        }

        static IEnumerable<UIElement> Roots() =>
            new[] { Window.Current.Content }.Concat(Popup.Open.Select(p => p.Child)).Where(e => e != null);

        static IEnumerable<UIElement> Descendants(UIElement e) =>
            new[] { e }.Concat(e.GetVisualChildren().SelectMany(Descendants));

        /// <summary>The named element in the window or an open popup, if a user can see it.</summary>
        static UIElement Find(string name, TextWriter output)
        {
            var e = Roots().SelectMany(Descendants).FirstOrDefault(x => (x as FrameworkElement)?.Name == name);
            if (e == null) output.WriteLine("not found: " + name);
            else if (!e.IsShown) output.WriteLine("hidden: " + name);
            else return e;
            return null;
        }

        /// <summary>Layout at the window size (popups at their Canvas.Left/Top), repeated while elements invalidate it.</summary>
        static void Layout()
        {
            var bounds = Window.Current.Bounds;
            var size = new Size(bounds.Width, bounds.Height);
            for (var i = 0; i < 5; i++)
            {
                UIElement.LayoutDirty = false;
                var root = Window.Current.Content;
                root?.Measure(size);
                root?.Arrange(bounds);
                foreach (var popup in Popup.Open.ToList())
                {
                    var child = popup.Child;
                    if (child == null) continue;
                    child.Measure(size);
                    // Popups are placed here by their Canvas.Left and Canvas.Top values and
                    // measured at the window size. A real XAML Popup is positioned by its
                    // HorizontalOffset and VerticalOffset.
                    child.Arrange(new Rect(new Point(Canvas.GetLeft(popup), Canvas.GetTop(popup)), child.DesiredSize));
                }
                if (!UIElement.LayoutDirty) break;
            }
        }

        static string Screen()
        {
            var sb = new StringBuilder();
            var badge = BadgeUpdateManager.Value;
            if (badge != null) sb.Append("badge: ").AppendLine(badge);
            if (Window.Current.Content != null) Print(Window.Current.Content, sb);
            foreach (var popup in Popup.Open.ToList())
            {
                sb.AppendLine("popup:");
                if (popup.Child != null) Print(popup.Child, sb);
            }
            return sb.ToString();
        }

        static void Line(StringBuilder sb, string text)
        {
            foreach (var l in text.Replace("\r\n", "\n").Split('\n'))
                sb.Append("  ").AppendLine(l);
        }

        static string Format(double v) => double.IsNaN(v) ? "?" : Math.Round(v).ToString(CultureInfo.InvariantCulture);

        static void Print(UIElement e, StringBuilder sb)
        {
            if (e.Visibility != Visibility.Visible) return;
            var name = (e as FrameworkElement)?.Name;
            switch (e)
            {
                case TextBlock t:
                    if (t.DisplayText.Length != 0) Line(sb, t.DisplayText);
                    return;
                case TextBox t:
                    Line(sb, $"{name}: [{t.Text}]");
                    return;
                case ButtonBase b:
                    var content = b.Content is TextBlock tb ? tb.DisplayText : b.Content is UIElement ? "" : Convert.ToString(b.Content, CultureInfo.CurrentCulture);
                    Line(sb, $"[{name}] {content}".TrimEnd());
                    return;
                case ToggleSwitch s:
                    Line(sb, $"{name}: {(s.IsOn ? "on" : "off")}");
                    return;
                case ItemsControl list:
                    var selected = (list as Selector)?.SelectedItem;
                    Line(sb, $"{name}:");
                    foreach (var item in list.GetItems())
                        Line(sb, (selected != null && Equals(item, selected) ? "> " : "  ") + list.ItemText(item));
                    return;
                case Image image:
                    if (image.Source == null) return;
                    var bitmap = image.Source as BitmapSource;
                    double w = image.Width, h = image.Height;
                    if (double.IsNaN(w) && bitmap != null && bitmap.PixelWidth > 0) { w = bitmap.PixelWidth; h = bitmap.PixelHeight; }
                    if (double.IsNaN(w)) { w = image.ActualWidth; h = image.ActualHeight; }
                    Line(sb, $"(image {Format(w)}x{Format(h)})");
                    return;
                case ProgressRing ring:
                    if (ring.IsActive) Line(sb, "(busy)");
                    return;
            }
            foreach (var child in e.GetVisualChildren())
                Print(child, sb);
        }
    }
}
