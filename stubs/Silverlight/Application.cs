// Stands in for Silverlight's System.Windows.Application: its events, its resources and the XAML loader.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
            Deployment.Current = new Deployment();
        }

        internal void Start() => Guard(() => Startup?.Invoke(this, new StartupEventArgs()));
        internal void End() => Guard(() => Exit?.Invoke(this, EventArgs.Empty));

        // A handler's exception goes to UnhandledException, and on when no handler sets Handled.
        internal static void Guard(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(ex);
                Current.UnhandledException?.Invoke(Current, args);
                if (!args.Handled)
                    throw;
            }
        }

        // "/assembly;component/file" is an embedded resource of that assembly; any other URI a file beside it.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // In this stub a component URI is read as a manifest resource named by its path, and
            // any other URI as a file beside the program, where Silverlight reads both from the
            // application package.
            string uri = uriResource.OriginalString;
            int part = uri.IndexOf(";component/");
            return new StreamResourceInfo(part < 0
                ? File.OpenRead(Path.Combine(AppContext.BaseDirectory, uri))
                : Assembly.Load(uri[1..part]).GetManifestResourceStream(uri[(part + 11)..]));
        }

        public static void LoadComponent(object component, Uri resourceLocator) =>
            Build(component, XElement.Load(GetResourceStream(resourceLocator).Stream), component);

        static void Build(object target, XElement xaml, object component)
        {
            var type = target.GetType();
            // Attributes that match no attached property, event or property are skipped here,
            // where Silverlight's XAML parser throws on them.
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName != "Class"))
            {
                string[] name = attribute.Name.LocalName.Split('.');
                if (name.Length == 2)
                {
                    var dp = (DependencyProperty)Stub(name[0]).GetField(name[1] + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(dp, Parse(attribute.Value, dp.Type));
                }
                else if (type.GetEvent(name[0]) is EventInfo handler)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                else if (type.GetProperty(name[0]) is PropertyInfo property)
                    property.SetValue(target, Parse(attribute.Value, property.PropertyType));
            }
            foreach (var element in xaml.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                var child = Activator.CreateInstance(Stub(element.Name.LocalName));
                Build(child, element, component);
                if (target is Panel panel)
                    panel.Children.Add((UIElement)child);
                else
                    (type.GetProperty("Child") ?? type.GetProperty("Content")).SetValue(target, child);
            }
        }

        static Type Stub(string name) => typeof(Application).Assembly.GetTypes().First(t => t.Name == name);

        /// <summary>
        /// Brush text is looked up only among this stub's Colors names, while Silverlight's XAML
        /// also accepts #-hex color values.
        /// </summary>
        static object Parse(string text, Type type) =>
            type == typeof(double) ? double.Parse(text, CultureInfo.InvariantCulture)
            : type == typeof(Brush) ? new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null))
            : type == typeof(ImageSource) ? new BitmapImage(new Uri(text, UriKind.Relative))
            : text;
    }
}
