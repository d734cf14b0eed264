// Stands in for the Windows Phone 8 host: the device, a console that runs the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone;

/// <summary>Starts the app, then reads commands (tap TEXT, back, quit); after each it runs the queued work
/// and prints the screen.</summary>
public static class Device
{
    private static readonly Queue<Action> work = new();
    private static readonly TextReader input = Console.In;
    private static readonly TextWriter output = Console.Out;

    /// <summary>Called by the Main generated from App.xaml. An unhandled exception ends the app, exit code 1.</summary>
    public static void Run(Func<Application> createApp, string[] args)
    {
        try
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            PhoneApplicationService service = createApp().ApplicationLifetimeObjects.OfType<PhoneApplicationService>().FirstOrDefault();
            // Only Launching, here, and Closing, at the end, are raised; the phone also raises
            // Deactivated and Activated when the app leaves and returns to the foreground.
            service?.RaiseLaunching();
            string start = (args.Length > 0) ? args[0] : "/" + XDocument.Load("WMAppManifest.xml").Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            NavigationService frame = NavigationService.Frame;
            frame.Navigate(new Uri(start, UriKind.Relative));
            Settle();
            string line;
            while ((line = Read()) != null && line != "quit")
            {
                // A back command goes straight to navigation with no BackKeyPress, unlike the
                // phone, where a page can cancel the hardware Back key in OnBackKeyPress.
                if (line == "back" && !frame.CanGoBack)
                {
                    frame.Current.OnNavigatingFrom(new NavigatingCancelEventArgs { NavigationMode = NavigationMode.Back });
                    break;
                }
                if (line == "back")
                    frame.GoBack();
                else if (line.StartsWith("tap "))
                    Tap(line.Substring(4).Trim());
                else
                    output.WriteLine("unknown command: " + line);
                Settle();
            }
            service?.RaiseClosing();
            IsolatedStorageSettings.SaveIfLoaded();
        }
        catch (Exception e)
        {
            // No Application.UnhandledException is raised first, as on the phone, so a handler
            // there cannot mark the exception handled and keep the app running.
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            output.WriteLine($"--- unhandled exception: {e.GetType().FullName}: {e.Message}");
            Console.Error.WriteLine(e);
            Environment.ExitCode = 1;
        }
        output.Flush();
    }

    internal static void Post(Action action) => work.Enqueue(action);

    internal static void Print(params string[] lines) => Array.ForEach(lines, output.WriteLine);

    internal static MessageBoxResult Ask(string text, string caption)
    {
        Print("--- MessageBox: " + caption, text, "(ok/cancel)");
        string answer;
        while ((answer = Read()?.ToLowerInvariant()) != null)
        {
            if (answer == "ok" || answer == "cancel")
                return (answer == "ok") ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            output.WriteLine("answer ok or cancel");
        }
        return MessageBoxResult.Cancel;
    }

    private static string Read()
    {
        string line;
        while ((line = input.ReadLine()?.Trim()) == "")
        {
        }
        if (line != null)
            output.WriteLine("> " + line);
        return line;
    }

    private static void Settle()
    {
        // Queued work runs only between commands and all at once, and a queue still refilling
        // after 100000 actions throws, where the phone's dispatcher would keep running it.
        for (int count = 0; work.Count > 0; count++)
        {
            if (count == 100000)
                throw new InvalidOperationException("The dispatcher's queue never empties.");
            work.Dequeue()();
        }
        NavigationService frame = NavigationService.Frame;
        StringBuilder screen = new StringBuilder("--- " + frame.CurrentUri + "\n");
        Show(screen, frame.Current, 0);
        IApplicationBar bar = frame.Current.ApplicationBar;
        if (bar != null && bar.IsVisible)
        {
            foreach (ApplicationBarIconButton button in bar.Buttons)
                screen.Append("AppBarButton: " + button.Text + (button.IsEnabled ? "\n" : " (disabled)\n"));
            foreach (ApplicationBarMenuItem item in bar.MenuItems)
                screen.Append("MenuItem: " + item.Text + "\n");
        }
        foreach (Popup popup in Popup.Open)
            Show(screen.Append("--- popup\n"), (FrameworkElement)popup.Child, 0);
        output.Write(screen.ToString());
        output.Flush();
    }

    /// <summary>A line per visible element that shows something, indented under the shown one holding it:
    /// kind (a UserControl's type), ": text", brush, " (row,column)".</summary>
    private static void Show(StringBuilder screen, FrameworkElement e, int depth)
    {
        if (e.Visibility == Visibility.Collapsed)
            return;
        string text = (e as TextBlock)?.Text ?? (((e as ContentControl)?.Content is FrameworkElement) ? null : (e as ContentControl)?.Content?.ToString());
        Brush brush = (e as Control)?.Background ?? (e as Rectangle)?.Fill;
        if (e is CheckBox box)
            text = ((box.IsChecked == true) ? "[x] " : "[ ] ") + text;
        if (!string.IsNullOrEmpty(text) || brush != null || e is ProgressBar || (e is UserControl && !(e is PhoneApplicationPage)))
        {
            screen.Append(' ', 2 * depth++).Append(e.GetType().Name);
            if (!string.IsNullOrEmpty(text))
                screen.Append(": " + text.Replace("\r", "").Replace('\n', ' '));
            if (brush != null)
                screen.Append(" " + brush);
            if (e.Row != null || e.Column != null)
                screen.Append($" ({e.Row ?? 0},{e.Column ?? 0})");
            screen.Append('\n');
        }
        if (!(e is Popup))
        {
            foreach (FrameworkElement kid in e.Kids)
                Show(screen, kid, depth);
        }
    }

    /// <summary>Looks in the open popups, the page, then the app bar's buttons and menu items.</summary>
    private static void Tap(string text)
    {
        PhoneApplicationPage page = NavigationService.Frame.Current;
        FrameworkElement found = Popup.Open.Select(p => Find((FrameworkElement)p.Child, text)).FirstOrDefault(f => f != null) ?? Find(page, text);
        IApplicationBar bar = (page.ApplicationBar?.IsVisible == true) ? page.ApplicationBar : new ApplicationBar();
        ApplicationBarIconButton button = bar.Buttons.Cast<ApplicationBarIconButton>().FirstOrDefault(b => b.Text == text);
        ApplicationBarMenuItem item = bar.MenuItems.Cast<ApplicationBarMenuItem>().FirstOrDefault(m => m.Text == text);
        if (found != null)
            Activate(found);
        else if (button != null && button.IsEnabled)
            button.RaiseClick();
        else if (button != null)
            output.WriteLine("disabled: " + text);
        else if (item != null)
            item.RaiseClick();
        else
            output.WriteLine("not found: " + text);
    }

    private static FrameworkElement Find(FrameworkElement e, string text)
    {
        if (e.Visibility == Visibility.Collapsed || !e.IsHitTestVisible)
            return null;
        if (e.Name == text || (e as TextBlock)?.Text == text || (e as ContentControl)?.Content?.ToString() == text
            || (e is UserControl && e.GetType().Name == text))
            return e;
        return (e is Popup) ? null : e.Kids.Select(k => Find(k, text)).FirstOrDefault(f => f != null);
    }

    /// <summary>The nearest button, check box or list item holding the element takes the tap, else the
    /// element gets MouseLeftButtonDown and Tap.</summary>
    private static void Activate(FrameworkElement found)
    {
        for (FrameworkElement e = found; e != null; e = e.Parent as FrameworkElement)
        {
            if (e is Button button)
            {
                button.RaiseClick();
                return;
            }
            if (e is CheckBox box)
            {
                box.IsChecked = box.IsChecked != true;
                return;
            }
            if (e is ListBoxItem listItem)
            {
                ListBox list = (ListBox)listItem.Parent;
                list.SelectedItem = list.Items.Contains(listItem) ? listItem : listItem.DataContext;
                return;
            }
        }
        found.RaiseTap();
    }
}
