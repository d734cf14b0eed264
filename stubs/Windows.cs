// Stands in for the Windows Phone 8 host (Silverlight): the element tree, the application, the message box.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Phone;

namespace System.Windows;

public class DependencyObject
{
}

public enum Visibility
{
    Visible, Collapsed
}

/// <summary>
/// Center is the only member of these enums, so an unset alignment reads as Center here; in
/// Silverlight, FrameworkElement alignments default to Stretch.
/// </summary>
public enum HorizontalAlignment
{
    Center
}

public enum VerticalAlignment
{
    Center
}

public class RoutedEventArgs : EventArgs
{
}

public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

public class UIElement : DependencyObject
{
    internal int? Row, Column;

    public Visibility Visibility { get; set; }
    public double Opacity { get; set; } = 1.0;
    public bool IsHitTestVisible { get; set; } = true;
    public event MouseButtonEventHandler MouseLeftButtonDown;
    public event EventHandler<GestureEventArgs> Tap;

    internal void RaiseTap()
    {
        MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
        Tap?.Invoke(this, new GestureEventArgs());
    }
}

public class FrameworkElement : UIElement
{
    private object dataContext;
    private DependencyObject parent;
    internal Dictionary<string, object> NameScope;
    internal readonly List<BindingExpression> Bindings = new();

    public string Name { get; set; }
    public object Tag { get; set; }
    public HorizontalAlignment HorizontalAlignment { get; set; }
    public VerticalAlignment VerticalAlignment { get; set; }
    public event RoutedEventHandler Loaded;

    public DependencyObject Parent
    {
        get { return parent; }
        internal set
        {
            parent = value;
            if (dataContext == null)
                Refresh();
        }
    }

    public object DataContext
    {
        get { return dataContext ?? (parent as FrameworkElement)?.DataContext; }
        set
        {
            dataContext = value;
            Refresh();
        }
    }

    internal virtual IEnumerable<FrameworkElement> Kids => Enumerable.Empty<FrameworkElement>();

    internal T Adopt<T>(object old, T value)
    {
        if (old is FrameworkElement oldChild)
            oldChild.Parent = null;
        if (value is FrameworkElement child)
            child.Parent = this;
        return value;
    }

    /// <summary>Looks in the namescope of the XAML that holds this element.</summary>
    public object FindName(string name)
    {
        FrameworkElement e = this;
        while (e != null && e.NameScope == null)
            e = e.Parent as FrameworkElement;
        return (e != null && e.NameScope.TryGetValue(name, out object found)) ? found : null;
    }

    private void Refresh()
    {
        foreach (BindingExpression binding in Bindings.Where(b => b.Binding.Source == null))
            binding.Update();
        foreach (FrameworkElement kid in Kids.Where(k => k.dataContext == null).ToList())
            kid.Refresh();
    }

    internal void Changed(string property)
    {
        foreach (BindingExpression binding in Bindings.Where(b => b.Property.Name == property))
            binding.WriteBack();
    }

    /// <summary>Parent first; its children are listed after its handlers ran.</summary>
    internal void RaiseLoaded()
    {
        Loaded?.Invoke(this, new RoutedEventArgs());
        foreach (FrameworkElement kid in Kids.ToList())
            kid.RaiseLoaded();
    }
}

public class ResourceDictionary : Dictionary<object, object>
{
}

public struct Duration
{
    /// <summary>
    /// This stub drops the time span; Silverlight's Duration keeps it in its TimeSpan property.
    /// </summary>
    public Duration(TimeSpan timeSpan)
    {
    }
}

public sealed class PropertyPath
{
    public PropertyPath(string path) => Path = path;

    public string Path { get; }
}

public class Application
{
    public Application() => Current = this;

    public static Application Current { get; private set; }
    public ResourceDictionary Resources { get; } = new();
    public IList ApplicationLifetimeObjects { get; } = new List<object>();

    public static void LoadComponent(object component, Uri resourceLocator) => XamlLoader.Load(component, resourceLocator);
}

public enum MessageBoxButton
{
    OKCancel
}

public enum MessageBoxResult
{
    None, OK, Cancel
}

public static class MessageBox
{
    /// <summary>
    /// The button choice is ignored and the answer comes from Device.Ask; Silverlight shows a modal
    /// dialog with the chosen buttons.
    /// </summary>
    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
    {
        return Device.Ask(messageBoxText, caption);
    }
}
