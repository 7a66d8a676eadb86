// Stands in for Silverlight's System.Windows with .Input, .Threading, .Resources and .Browser: the element tree,
// its events, and a dispatcher that runs queued work and due timers when the Host lets it. Nothing draws.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal readonly Type Type;
        internal readonly object Default;
        internal DependencyProperty(Type type, object defaultValue) { Type = type; Default = defaultValue; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new();
        public object GetValue(DependencyProperty dp) => values.TryGetValue(dp, out var value) ? value : dp.Default;
        /// <summary>
        /// Any value is stored as given, where Silverlight throws when the value does not fit the
        /// property's type.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value) => values[dp] = value;
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Cursor Cursor { get; set; }
        public event MouseEventHandler MouseEnter, MouseLeave;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        internal void Enter() => MouseEnter?.Invoke(this, new MouseEventArgs());
        internal void Leave() => MouseLeave?.Invoke(this, new MouseEventArgs());
        /// <summary>
        /// Press reaches only this element's own handlers, while Silverlight's MouseLeftButtonDown
        /// bubbles up to the parents until one sets Handled.
        /// </summary>
        internal virtual void Press() => MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public string Name { get; set; } = "";
        public object FindName(string name) => Tree(false).FirstOrDefault(e => e.Name == name);
        internal virtual IEnumerable<UIElement> Kids => [];

        // This element and those below it; with shown, only what is not Collapsed and not in a closed Popup.
        internal IEnumerable<FrameworkElement> Tree(bool shown)
        {
            if (shown && Visibility == Visibility.Collapsed)
                return [];
            var below = shown && this is Controls.Primitives.Popup { IsOpen: false } ? [] : Kids.OfType<FrameworkElement>();
            return below.SelectMany(e => e.Tree(shown)).Prepend(this);
        }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs(Exception exceptionObject) : EventArgs
    {
        public Exception ExceptionObject { get; } = exceptionObject;
        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; } = new();
        public Threading.Dispatcher Dispatcher { get; } = new();
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text and returns at once, where Silverlight shows a modal dialog and waits
        /// for OK.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
    }
}

namespace System.Windows.Input
{
    public sealed class Cursor { }

    public static class Cursors
    {
        public static Cursor Arrow { get; } = new();
        public static Cursor Hand { get; } = new();
    }

    public class MouseEventArgs : RoutedEventArgs { }
    public class MouseButtonEventArgs : MouseEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        internal readonly List<DispatcherTimer> Timers = new();
        readonly Queue<Action> work = new();

        public void BeginInvoke(Action a) => work.Enqueue(a);

        // Runs the queued work and every timer that is due.
        internal void RunDue()
        {
            for (DispatcherTimer timer; ;)
                if (work.TryDequeue(out var action))
                    Application.Guard(action);
                else if ((timer = Timers.FirstOrDefault(t => t.Due <= Clock.Elapsed)) != null)
                {
                    timer.Due += timer.Interval;
                    Application.Guard(timer.Fire);
                }
                else
                    return;
        }

        internal void Run(TimeSpan time)
        {
            for (var end = Clock.Elapsed + time; Clock.Elapsed < end; System.Threading.Thread.Sleep(1))
                RunDue();
        }
    }

    public class DispatcherTimer
    {
        internal TimeSpan Due;
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        static List<DispatcherTimer> Timers => Deployment.Current.Dispatcher.Timers;

        public void Start()
        {
            Due = Dispatcher.Clock.Elapsed + Interval;
            if (!Timers.Contains(this))
                Timers.Add(this);
        }

        public void Stop() => Timers.Remove(this);
        internal void Fire() => Tick?.Invoke(this, EventArgs.Empty);
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo(IO.Stream stream)
    {
        public IO.Stream Stream { get; } = stream;
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// Prints the script instead of running it in the page, as Silverlight's Eval does.
        /// </summary>
        public void Eval(string code) => Console.WriteLine(code);
    }
}

// Only named by using directives in src/.
namespace System.Windows.Ink { class Stroke { } }
namespace System.Windows.Media.Animation { class Storyboard { } }
