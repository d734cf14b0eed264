// Stands in for the Windows Phone 8 host (Silverlight): input, brushes, shapes, navigation, popups,
// animations and binding.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Microsoft.Phone;
using Microsoft.Phone.Controls;

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Media
{
    public struct Color
    {
        /// <summary>
        /// Exposes no A, R, G or B properties, unlike Silverlight's Color.
        /// </summary>
        private byte a, r, g, b;

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { a = a, r = r, g = g, b = b };

        public override string ToString() => $"#{a:X2}{r:X2}{g:X2}{b:X2}";
    }

    public static class Colors
    {
        public static Color Gray => Color.FromArgb(255, 128, 128, 128);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color LightGray => Color.FromArgb(255, 211, 211, 211);
        public static Color Orange => Color.FromArgb(255, 255, 165, 0);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; set; }
        public override string ToString() => Color.ToString();
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New, Back
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationMode NavigationMode { get; internal set; }
    }

    /// <summary>
    /// Has no Cancel, unlike Silverlight's, so a page can't stop a navigation in this stub.
    /// </summary>
    public class NavigatingCancelEventArgs : EventArgs
    {
        public NavigationMode NavigationMode { get; internal set; }
    }

    /// <summary>The phone's frame: the page shown and the back stack.</summary>
    public sealed class NavigationService
    {
        internal static readonly NavigationService Frame = new();
        private readonly Stack<(PhoneApplicationPage, string)> back = new();
        internal PhoneApplicationPage Current;
        internal string CurrentUri;

        public bool CanGoBack => back.Count > 0;

        public bool Navigate(Uri source)
        {
            Type type = XamlLoader.PageType(source.OriginalString.Split('?')[0].TrimStart('/'));
            Current?.OnNavigatingFrom(new NavigatingCancelEventArgs { NavigationMode = NavigationMode.New });
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            if (Current != null)
                back.Push((Current, CurrentUri));
            Show(page, source.OriginalString, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            if (back.Count == 0)
                throw new InvalidOperationException("There is no entry in the back stack to go back to.");
            Current.OnNavigatingFrom(new NavigatingCancelEventArgs { NavigationMode = NavigationMode.Back });
            (PhoneApplicationPage page, string uri) = back.Pop();
            Show(page, uri, NavigationMode.Back);
        }

        /// <summary>
        /// The page left gets no OnNavigatedFrom, unlike on the phone, which calls it on the page
        /// being left.
        /// </summary>
        private void Show(PhoneApplicationPage page, string uri, NavigationMode mode)
        {
            Current = page;
            CurrentUri = uri;
            page.NavigationService = this;
            page.OnNavigatedTo(new NavigationEventArgs { NavigationMode = mode });
            page.RaiseLoaded();
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new();
        private UIElement child;
        private bool isOpen;

        /// <summary>
        /// No Opened event, unlike Silverlight's Popup, which raises one when IsOpen becomes true.
        /// </summary>
        public event EventHandler Closed;

        public UIElement Child
        {
            get { return child; }
            set { child = Adopt(child, value); }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (value == isOpen)
                    return;
                isOpen = value;
                if (value)
                {
                    Open.Add(this);
                }
                else
                {
                    Open.Remove(this);
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        internal override IEnumerable<FrameworkElement> Kids => (child is FrameworkElement element) ? new[] { element } : base.Kids;
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }
        public event EventHandler Completed;

        internal void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    /// <summary>Begin() sets each target property to To at once and queues Completed.</summary>
    public sealed class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new();

        public static void SetTarget(Timeline timeline, DependencyObject target) => timeline.Target = target;

        public static void SetTargetProperty(Timeline element, PropertyPath path) => element.TargetProperty = path;

        public void Begin()
        {
            // From, Duration and the children's own Completed events are ignored, unlike
            // Silverlight, which animates over Duration and raises Completed on each child
            // timeline.
            foreach (DoubleAnimation animation in Children.OfType<DoubleAnimation>().Where(a => a.To.HasValue))
                animation.Target.GetType().GetProperty(animation.TargetProperty.Path).SetValue(animation.Target, animation.To.Value);
            Device.Post(RaiseCompleted);
        }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay, TwoWay
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object Source { get; set; }
    }
}
