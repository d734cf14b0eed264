// Stands in for the Windows Phone 8 host (Silverlight): the controls.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls;

public class UIElementCollection : Collection<UIElement>
{
    private readonly FrameworkElement owner;

    internal UIElementCollection(FrameworkElement owner) => this.owner = owner;

    protected override void InsertItem(int index, UIElement item)
    {
        // No check that the item already has a parent, unlike Silverlight, which throws when an
        // element is added while it is the child of another.
        base.InsertItem(index, item);
        ((FrameworkElement)item).Parent = owner;
    }

    protected override void RemoveItem(int index)
    {
        ((FrameworkElement)this[index]).Parent = null;
        base.RemoveItem(index);
    }
}

public class Panel : FrameworkElement
{
    public Panel() => Children = new UIElementCollection(this);

    public UIElementCollection Children { get; }
    internal override IEnumerable<FrameworkElement> Kids => Children.Cast<FrameworkElement>();
}

public class Grid : Panel
{
    public static void SetRow(FrameworkElement element, int value) => element.Row = value;

    public static void SetColumn(FrameworkElement element, int value) => element.Column = value;
}

public class StackPanel : Panel
{
}

public class TextBlock : FrameworkElement
{
    public string Text { get; set; }
    public Brush Foreground { get; set; }
}

public class Control : FrameworkElement
{
    public Brush Background { get; set; }
}

public class ContentControl : Control
{
    private object content;

    public object Content
    {
        get { return content; }
        set { content = Adopt(content, value); }
    }

    internal override IEnumerable<FrameworkElement> Kids => (content is FrameworkElement element) ? new[] { element } : base.Kids;
}

public class Button : ContentControl
{
    public event RoutedEventHandler Click;

    internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
}

public class CheckBox : ContentControl
{
    private bool? isChecked = false;

    public bool? IsChecked
    {
        get { return isChecked; }
        set
        {
            isChecked = value;
            Changed("IsChecked");
        }
    }
}

public class UserControl : Control
{
    private UIElement content;

    public UIElement Content
    {
        get { return content; }
        set { content = Adopt(content, value); }
    }

    internal override IEnumerable<FrameworkElement> Kids => (content is FrameworkElement element) ? new[] { element } : base.Kids;
}

public class ProgressBar : Control
{
    public bool IsIndeterminate { get; set; }
}

public class DataTemplate : DependencyObject
{
    internal Func<DependencyObject> Build;

    public DependencyObject LoadContent() => Build();
}

/// <summary>An element item shows as it is, any other in a container with the item as DataContext and
/// content from ItemTemplate.</summary>
public class ItemsControl : Control
{
    private IEnumerable itemsSource;
    private DataTemplate itemTemplate;
    private readonly List<FrameworkElement> containers = new();

    /// <summary>
    /// Changing Items, or an observable ItemsSource, doesn't rebuild the containers in this stub;
    /// Silverlight updates the shown items as the collection changes.
    /// </summary>
    public IList Items { get; } = new List<object>();
    internal override IEnumerable<FrameworkElement> Kids => containers;

    public IEnumerable ItemsSource
    {
        get { return itemsSource; }
        set
        {
            itemsSource = value;
            Generate();
        }
    }

    public DataTemplate ItemTemplate
    {
        get { return itemTemplate; }
        set
        {
            itemTemplate = value;
            Generate();
        }
    }

    internal void Generate()
    {
        containers.ForEach(c => c.Parent = null);
        containers.Clear();
        foreach (object item in itemsSource ?? Items)
        {
            FrameworkElement container = item as FrameworkElement;
            if (container == null)
            {
                ContentControl generated = (this is ListBox) ? new ListBoxItem() : new ContentControl();
                generated.DataContext = item;
                generated.Content = (itemTemplate != null) ? itemTemplate.LoadContent() : item;
                container = generated;
            }
            containers.Add(container);
            container.Parent = this;
        }
    }
}

/// <summary>
/// Carries no AddedItems or RemovedItems, unlike Silverlight's, which lists them.
/// </summary>
public class SelectionChangedEventArgs : RoutedEventArgs
{
}

public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

public class ListBox : ItemsControl
{
    private object selectedItem;

    public event SelectionChangedEventHandler SelectionChanged;

    public object SelectedItem
    {
        get { return selectedItem; }
        set
        {
            if (Equals(value, selectedItem))
                return;
            selectedItem = value;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }
}

public class ListBoxItem : ContentControl
{
}
