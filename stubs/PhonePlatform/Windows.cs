// Stand-in for System.Windows of Silverlight for Windows Phone 7: the application object, the
// element tree with inherited DataContext and {Binding} values, routed events and MessageBox.
// Nothing is drawn and nothing is laid out; the phone shell (stubs/PhoneShell) reads the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Loads "/Assembly;component/Path.xaml", embedded in that assembly, into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            XamlLoader.Apply(component, XamlLoader.Read(Assembly.Load(parts[0]), parts[1]), component);
        }

        /// <summary>
        /// Reads a content file shipped beside the app; null when there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.TrimStart('/'));
            return File.Exists(path) ? new StreamResourceInfo(new MemoryStream(File.ReadAllBytes(path))) : null;
        }

        /// <summary>
        /// Returns true when a handler marked the exception handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception e)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.UIThread; } }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event EventHandler<Input.MouseButtonEventArgs> MouseLeftButtonDown;
        public event EventHandler<Input.MouseButtonEventArgs> MouseLeftButtonUp;

        internal void RaiseMouseLeftButton(bool down)
        {
            (down ? MouseLeftButtonDown : MouseLeftButtonUp)?.Invoke(this, new Input.MouseButtonEventArgs());
        }
    }

    /// <summary>
    /// Keeps the logical tree (Parent and the children each container reports), the name scope of a
    /// loaded XAML root, the inherited DataContext and the one-way bindings set from XAML.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        private object boundSource;
        private List<KeyValuePair<PropertyInfo, string>> bindings;
        private Dictionary<string, object> names;

        public string Name { get; set; }
        public XmlLanguage Language { get; set; }
        public FrameworkElement Parent { get; private set; }
        public event RoutedEventHandler Loaded;

        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set
            {
                dataContext = value;
                hasDataContext = true;
                UpdateBindings();
            }
        }

        public object FindName(string name)
        {
            object element = null;
            names?.TryGetValue(name, out element);
            return element;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Enumerable.Empty<FrameworkElement>(); }
        }

        internal bool IsEffectivelyEnabled
        {
            get { return (!(this is Controls.Control control) || control.IsEnabled) && (Parent == null || Parent.IsEffectivelyEnabled); }
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        internal void RegisterName(string name, object element)
        {
            (names ??= new Dictionary<string, object>())[name] = element;
        }

        internal void Adopt(object child)
        {
            if (child is FrameworkElement element)
            {
                element.Parent = this;
                element.UpdateBindings();
            }
        }

        internal void SetBinding(PropertyInfo property, string path)
        {
            (bindings ??= new List<KeyValuePair<PropertyInfo, string>>()).Add(new KeyValuePair<PropertyInfo, string>(property, path));
            UpdateBindings();
        }

        /// <summary>
        /// Sets every bound property from the DataContext as it is now, follows that source's
        /// PropertyChanged, and does the same for the children, which inherit the DataContext.
        /// </summary>
        internal void UpdateBindings()
        {
            if (bindings != null)
            {
                object source = DataContext;
                if (source != boundSource)
                {
                    if (boundSource is INotifyPropertyChanged old) { old.PropertyChanged -= Source_PropertyChanged; }
                    if (source is INotifyPropertyChanged now) { now.PropertyChanged += Source_PropertyChanged; }
                    boundSource = source;
                }
                foreach (KeyValuePair<PropertyInfo, string> binding in bindings)
                {
                    SetBoundValue(binding);
                }
            }
            foreach (FrameworkElement child in LogicalChildren)
            {
                child.UpdateBindings();
            }
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (KeyValuePair<PropertyInfo, string> binding in bindings.Where(b => b.Value == e.PropertyName))
            {
                SetBoundValue(binding);
            }
        }

        private void SetBoundValue(KeyValuePair<PropertyInfo, string> binding)
        {
            object value = boundSource?.GetType().GetProperty(binding.Value)?.GetValue(boundSource);
            if (value != null && binding.Key.PropertyType == typeof(string))
            {
                value = value.ToString();
            }
            binding.Key.SetValue(this, value);
        }
    }

    /// <summary>
    /// A collection whose elements become children of its owner.
    /// </summary>
    internal class ChildCollection : Collection<object>
    {
        private readonly FrameworkElement owner;

        public ChildCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    /// <summary>
    /// Keeps the XAML of its content; LoadContent builds a new tree from it each time.
    /// </summary>
    public class DataTemplate
    {
        internal XElement Content;

        public DependencyObject LoadContent()
        {
            return (DependencyObject)XamlLoader.Create(Content, null);
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        /// <summary>
        /// Set by the phone shell, which shows the message and returns the user's answer.
        /// </summary>
        internal static Func<string, string, MessageBoxButton, MessageBoxResult> Answer;

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Answer(messageBoxText, caption, button);
        }
    }
}
