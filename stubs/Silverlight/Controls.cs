// Stands in for Silverlight's System.Windows.Controls, .Controls.Primitives, .Shapes, .Media and .Media.Imaging:
// properties hold their values, nothing draws.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }
        internal override IEnumerable<UIElement> Kids => [Content];
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new();
        internal override IEnumerable<UIElement> Kids => Children;
    }

    public class Canvas : Panel
    {
        /// <summary>
        /// This stub has no GetLeft or SetLeft accessors, which Silverlight's Canvas has; values go
        /// through GetValue and SetValue instead.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = new(typeof(double), 0.0);
        public static readonly DependencyProperty TopProperty = new(typeof(double), 0.0);
    }

    public class StackPanel : Panel { }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }
        internal override IEnumerable<UIElement> Kids => [Child];
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;
        internal override void Press() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = new(typeof(object), null);
        public static void SetToolTip(DependencyObject element, object value) => element.SetValue(ToolTipProperty, value);
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        public UIElement Child { get; set; }
        public bool IsOpen { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        internal override IEnumerable<UIElement> Kids => [Child];
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Media
{
    public readonly record struct Color(byte A, byte R, byte G, byte B)
    {
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    /// <summary>
    /// Only five colors are defined here, while Silverlight's Colors has more, such as Blue and
    /// Transparent.
    /// </summary>
    public static class Colors
    {
        public static Color Black { get; } = new(255, 0, 0, 0);
        public static Color White { get; } = new(255, 255, 255, 255);
        public static Color Gray { get; } = new(255, 128, 128, 128);
        public static Color LightGray { get; } = new(255, 211, 211, 211);
        public static Color Red { get; } = new(255, 255, 0, 0);
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = new(typeof(Color), default(Color));
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    public class ImageSource : DependencyObject { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// The URI is ignored and nothing loads, where Silverlight's BitmapImage sets UriSource and
        /// downloads the image.
        /// </summary>
        public BitmapImage(Uri uriSource) { }
    }
}
