// Stand-in for the Microsoft.Phone assemblies of Windows Phone 7 (Microsoft.Phone.Controls with the
// Pivot and the phone toolkit's TransitionFrame, Microsoft.Phone.Shell) and for
// IsolatedStorageSettings, which keeps its values in a file beside the device root.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal bool RaiseBackKeyPress()
        {
            CancelEventArgs e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            return e.Cancel;
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        /// <summary>
        /// The back key: the page may cancel it; else the frame goes back, or, on the first page,
        /// returns false, and the app closes.
        /// </summary>
        internal bool BackKey()
        {
            if (((PhoneApplicationPage)Content).RaiseBackKeyPress())
            {
                return true;
            }
            if (CanGoBack)
            {
                GoBack();
                return true;
            }
            return false;
        }
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class Pivot : ItemsControl
    {
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        /// <summary>
        /// A press from the phone shell; a disabled item can't be pressed.
        /// </summary>
        internal void Press()
        {
            if (IsEnabled)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new List<ApplicationBarMenuItem>();
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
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

    /// <summary>
    /// Created from App.xaml; the phone shell raises Launching at start and Closing when the back
    /// key leaves the first page. This stand-in neither deactivates nor reactivates an app.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning disable CS0067 // never raised: the phone shell does not switch apps
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// The app's settings, kept as text in settings.json in the device folder (FILEBROWSER_DEVICE,
    /// else ./phone), beside root/. They are read at the app's start and saved when it closes.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, string> pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                        {
                            applicationSettings.values.Add(pair.Key, pair.Value);
                        }
                    }
                }
                return applicationSettings;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("FILEBROWSER_DEVICE") ?? "phone", "settings.json"); }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        public void Save()
        {
            Dictionary<string, string> text = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                text.Add(pair.Key, Convert.ToString(pair.Value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(text));
        }

        /// <summary>
        /// A new start of the app reads the saved settings again.
        /// </summary>
        internal static void Reload()
        {
            applicationSettings = null;
        }
    }
}
