// Stands in for the Windows Phone 8 host: phone pages, the app bar, lifetime events, the mail composer
// and the settings store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public IApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        IList Buttons { get; }
        IList MenuItems { get; }
        bool IsVisible { get; set; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
        public bool IsVisible { get; set; } = true;
    }

    public class ApplicationBarIconButton
    {
        /// <summary>
        /// The icon URI is ignored in this stub; on Windows Phone this constructor sets the
        /// button's IconUri.
        /// </summary>
        public ApplicationBarIconButton(Uri iconUri)
        {
        }

        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem(string text) => Text = text;

        public string Text { get; set; }
        public event EventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>The device raises Launching and Closing; it is never deactivated.</summary>
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        /// <summary>
        /// Here Show only prints To and Subject through Device; on Windows Phone it opens the mail
        /// composer so the user can send the message.
        /// </summary>
        public void Show() => Device.Print("--- EmailComposeTask", "To: " + To, "Subject: " + Subject);
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>In the app's isolated store, a line per setting: key, type, JSON value; read on first use,
    /// written by Save() and when the app closes.</summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new();

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ??= Load();

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) => values.ContainsKey(key);
        public void Add(string key, object value) => values.Add(key, value);
        public void Clear() => values.Clear();

        public void Save()
        {
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using StreamWriter writer = new StreamWriter(store.CreateFile(FileName));
            foreach (KeyValuePair<string, object> pair in values)
            {
                Type type = pair.Value?.GetType() ?? typeof(object);
                writer.WriteLine($"{pair.Key}\t{type.FullName}, {type.Assembly.GetName().Name}\t{JsonSerializer.Serialize(pair.Value, type)}");
            }
        }

        internal static void SaveIfLoaded() => applicationSettings?.Save();

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName))
                return settings;
            using StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open));
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string[] parts = line.Split('\t', 3);
                settings.values[parts[0]] = JsonSerializer.Deserialize(parts[2], Type.GetType(parts[1], true));
            }
            return settings;
        }
    }
}
