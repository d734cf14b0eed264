// Stands in for the Windows Phone 8 host (Silverlight): the XAML reader behind Application.LoadComponent,
// and the bindings it sets up.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows;

/// <summary>Builds an embedded .xaml onto its component (the root element); events go to the component's
/// methods, also in templates.</summary>
internal sealed class XamlLoader
{
    private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
    private const string X = "http://schemas.microsoft.com/winfx/2006/xaml";
    private static readonly string[] Namespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives",
        "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation" };

    private readonly object component;
    private readonly string file;
    private readonly Dictionary<string, object> names = new();

    private XamlLoader(object component, string file)
    {
        this.component = component;
        this.file = file;
    }

    internal static void Load(object component, Uri uri)
    {
        string path = uri.OriginalString.Substring(uri.OriginalString.IndexOf(";component/", StringComparison.Ordinal) + 11);
        XamlLoader loader = new XamlLoader(component, path);
        if (component is FrameworkElement element)
            element.NameScope = loader.names;
        loader.Build(Read(component.GetType().Assembly, path) ?? throw new InvalidOperationException("No XAML resource " + uri), component);
    }

    internal static Type PageType(string path)
    {
        Assembly app = Application.Current.GetType().Assembly;
        XElement root = Read(app, path) ?? throw new InvalidOperationException("No page /" + path);
        return app.GetType((string)root.Attribute(XName.Get("Class", X)), true);
    }

    private static XElement Read(Assembly assembly, string path)
    {
        string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.Equals(path, StringComparison.OrdinalIgnoreCase));
        return (name == null) ? null : XDocument.Load(assembly.GetManifestResourceStream(name), LoadOptions.SetLineInfo).Root;
    }

    internal static object Convert(object value, Type type)
    {
        if (value == null)
            return (type.IsValueType && Nullable.GetUnderlyingType(type) == null) ? Activator.CreateInstance(type) : null;
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type.IsInstanceOfType(value))
            return value;
        if (type == typeof(string))
            return value.ToString();
        if (type.IsEnum)
            return Enum.Parse(type, (string)value);
        if (type == typeof(PropertyPath))
            return new PropertyPath((string)value);
        // Text reaches other types only through ChangeType with the invariant culture. Values that
        // Silverlight reads with type converters, such as a Thickness or a brush written as text,
        // cannot be converted this way.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private Exception Error(XObject at, string message)
    {
        return new InvalidOperationException($"{file}({((IXmlLineInfo)at).LineNumber}): {message}");
    }

    private Type TypeOf(XName name, XObject at)
    {
        Type type = null;
        if (name.NamespaceName == Presentation)
        {
            type = Namespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null && t.IsPublic);
        }
        else if (name.NamespaceName.StartsWith("clr-namespace:", StringComparison.Ordinal))
        {
            string[] parts = name.NamespaceName.Substring(14).Split(";assembly=");
            type = ((parts.Length > 1) ? Assembly.Load(parts[1]) : component.GetType().Assembly).GetType(parts[0] + "." + name.LocalName);
        }
        return type ?? throw Error(at, "unknown element " + name);
    }

    /// <summary>A DataTemplate keeps its content, to be built for each item.</summary>
    private object Create(XElement e)
    {
        if (e.Name == XName.Get("DataTemplate", Presentation))
        {
            XElement content = e.Elements().Single();
            return new DataTemplate { Build = () => (DependencyObject)new XamlLoader(component, file).Create(content) };
        }
        object obj = Activator.CreateInstance(TypeOf(e.Name, e));
        Build(e, obj);
        return obj;
    }

    private void Build(XElement e, object obj)
    {
        foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration && (a.Name.NamespaceName != X || a.Name.LocalName == "Name")))
        {
            if (a.Name == XName.Get("Name", X))
            {
                names[a.Value] = obj;
                if (obj is FrameworkElement element)
                    element.Name = a.Value;
            }
            else
            {
                SetMember(a, obj, a.Name.LocalName, a.Value);
            }
        }
        foreach (XNode node in e.Nodes().Where(n => !(n is XComment)))
        {
            XElement child = node as XElement;
            bool member = child?.Name.LocalName.Contains('.') == true;
            // Here the content property is picked by element type, and a TextBlock's content goes
            // to Text. Silverlight takes it from each class's ContentProperty attribute, which for
            // TextBlock is Inlines.
            string content = (obj is Panel) ? "Children" : (obj is ItemsControl) ? "Items" : (obj is Popup) ? "Child" : (obj is TextBlock) ? "Text" : "Content";
            PropertyInfo property = Property(node, obj, member ? child.Name.LocalName.Split('.')[1] : content);
            foreach (XNode item in member ? child.Elements() : new[] { node }.AsEnumerable())
            {
                object value = (item is XElement element) ? Create(element) : ((XText)item).Value.Trim();
                object current = property.GetValue(obj);
                if (current is ResourceDictionary resources)
                    resources.Add((string)((XElement)item).Attribute(XName.Get("Key", X)), value);
                else if (current is IList list)
                    list.Add(value);
                else
                    property.SetValue(obj, Convert(value, property.PropertyType));
            }
        }
        (obj as ItemsControl)?.Generate();
    }

    private PropertyInfo Property(XObject at, object obj, string name)
    {
        return obj.GetType().GetProperty(name) ?? throw Error(at, $"{obj.GetType().Name} has no property {name}");
    }

    /// <summary>An event gets the component's method of that name, a property the converted text, a
    /// {StaticResource} or a {Binding}.</summary>
    private void SetMember(XObject at, object obj, string name, string value)
    {
        EventInfo info = obj.GetType().GetEvent(name);
        if (info != null)
        {
            info.AddEventHandler(obj, Delegate.CreateDelegate(info.EventHandlerType, component, value, false, false)
                ?? throw Error(at, $"no method {value} for {name} on {component.GetType().Name}"));
            return;
        }
        PropertyInfo property = Property(at, obj, name);
        if (value.StartsWith("{Binding", StringComparison.Ordinal))
        {
            Binding binding = new Binding();
            foreach ((string key, string setting) in Markup(value).Skip(1))
            {
                PropertyInfo target = typeof(Binding).GetProperty(key ?? "Path") ?? throw Error(at, "unknown binding setting " + key);
                target.SetValue(binding, Convert(Value(setting, at), target.PropertyType));
            }
            BindingExpression expression = new BindingExpression((FrameworkElement)obj, property, binding);
            ((FrameworkElement)obj).Bindings.Add(expression);
            expression.Update();
            return;
        }
        property.SetValue(obj, Convert(Value(value, at), property.PropertyType));
    }

    private object Value(string text, XObject at)
    {
        if (!text.StartsWith('{'))
            return text;
        List<(string, string)> markup = Markup(text);
        // Only StaticResource is resolved, and only from Application.Current.Resources, while any
        // other markup throws. Silverlight also searches the Resources of enclosing elements and
        // accepts other extensions, such as TemplateBinding.
        if (markup[0].Item2 != "StaticResource" || !Application.Current.Resources.TryGetValue(markup[1].Item2, out object found))
            throw Error(at, "cannot resolve " + text);
        return found;
    }

    /// <summary>"{Kind a, K=v, K={Nested x}}" as (null, Kind), then (key or null, value) per setting.</summary>
    private static List<(string, string)> Markup(string text)
    {
        Match markup = Regex.Match(text.Trim(), @"^\{(\w+)\s*(.*)\}$");
        return Regex.Matches(markup.Groups[2].Value, @"\s*(?:(\w+)\s*=\s*)?(\{[^{}]*\}|[^,]+)")
            .Select(m => (m.Groups[1].Success ? m.Groups[1].Value : null, m.Groups[2].Value.Trim()))
            .Prepend(((string)null, markup.Groups[1].Value)).ToList();
    }
}

/// <summary>Follows PropertyChanged along its path from Source or the DataContext; TwoWay writes back.</summary>
internal sealed class BindingExpression
{
    private readonly FrameworkElement target;
    private readonly List<Action> unsubscribe = new();
    private object owner;
    private PropertyInfo source;
    private bool updating;
    internal readonly PropertyInfo Property;
    internal readonly Binding Binding;

    internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
    {
        this.target = target;
        Property = property;
        Binding = binding;
    }

    internal void Update()
    {
        unsubscribe.ForEach(a => a());
        unsubscribe.Clear();
        owner = null;
        object value = Binding.Source ?? target.DataContext;
        foreach (string step in (Binding.Path?.Path ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
        {
            if (value == null)
                return;
            if (value is INotifyPropertyChanged notifier)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step)
                        Update();
                };
                notifier.PropertyChanged += handler;
                unsubscribe.Add(() => notifier.PropertyChanged -= handler);
            }
            owner = value;
            // A missing property throws here; in Silverlight a broken binding path only leaves the
            // target unset and is reported in debug output.
            source = value.GetType().GetProperty(step, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                ?? throw new InvalidOperationException($"Binding: {value.GetType().Name} has no property {step}");
            value = source.GetValue(source.GetMethod.IsStatic ? null : value);
        }
        if (value == null && owner == null)
            return;
        // The converter always gets null as its parameter; Silverlight passes the binding's
        // ConverterParameter and, if set, its ConverterCulture.
        if (Binding.Converter != null)
            value = Binding.Converter.Convert(value, Property.PropertyType, null, CultureInfo.CurrentCulture);
        value = XamlLoader.Convert(value, Property.PropertyType);
        if (Equals(Property.GetValue(target), value))
            return;
        updating = true;
        Property.SetValue(target, value);
        updating = false;
    }

    internal void WriteBack()
    {
        if (updating || Binding.Mode != BindingMode.TwoWay || owner == null)
            return;
        object value = Property.GetValue(target);
        if (Binding.Converter != null)
            value = Binding.Converter.ConvertBack(value, source.PropertyType, null, CultureInfo.CurrentCulture);
        source.SetValue(source.GetMethod.IsStatic ? null : owner, XamlLoader.Convert(value, source.PropertyType));
    }
}
