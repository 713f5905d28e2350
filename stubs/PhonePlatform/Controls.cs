// Stand-in for the controls of Silverlight for Windows Phone 7 (System.Windows.Controls and the
// small types around them): their state and events as the app and the phone shell use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new ChildCollection(this);
        }

        public Collection<object> Children { get; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public Media.ImageSource Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class TextBox : Control
    {
        private string text = "";

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Raises TextChanged on every change, also one made from code.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (value != text)
                {
                    text = value;
                    TextChanged?.Invoke(this, new TextChangedEventArgs());
                }
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return content is FrameworkElement element ? new[] { element } : Enumerable.Empty<FrameworkElement>(); }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// A press from the phone shell; a disabled button can't be pressed.
        /// </summary>
        internal void Press()
        {
            if (IsEffectivelyEnabled)
            {
                OnClick();
                Click?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected virtual void OnClick()
        {
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;

        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;

        public ItemsControl()
        {
            Items = new ChildCollection(this);
        }

        public Collection<object> Items { get; }
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (itemsSource is INotifyCollectionChanged old) { old.CollectionChanged -= ItemsSource_CollectionChanged; }
                itemsSource = value;
                if (value is INotifyCollectionChanged now) { now.CollectionChanged += ItemsSource_CollectionChanged; }
                OnItemsChanged();
            }
        }

        /// <summary>
        /// ItemsSource when it is set, else Items.
        /// </summary>
        internal List<object> ShownItems
        {
            get { return (itemsSource ?? Items).Cast<object>().ToList(); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Items.OfType<FrameworkElement>(); }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
        }
    }

    public enum SelectionMode
    {
        Single,
        Multiple,
        Extended
    }

    /// <summary>
    /// Carries no AddedItems or RemovedItems in this stub, unlike the Silverlight
    /// SelectionChangedEventArgs, which lists the items that joined and left the selection.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// SelectedIndex, SelectedItem and SelectedItems are one selection: SelectedItem is the first
    /// item selected. Each change raises SelectionChanged once, also when selected items leave
    /// ItemsSource.
    /// </summary>
    public class ListBox : ItemsControl
    {
        private readonly ObservableCollection<object> selected = new ObservableCollection<object>();
        private bool selecting;

        public ListBox()
        {
            selected.CollectionChanged += (sender, e) =>
            {
                if (!selecting)
                {
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            };
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public SelectionMode SelectionMode { get; set; }
        public IList SelectedItems { get { return selected; } }

        public object SelectedItem
        {
            get { return selected.Count > 0 ? selected[0] : null; }
            set { Select(value == null ? new List<object>() : new List<object> { value }); }
        }

        public int SelectedIndex
        {
            get { return ShownItems.IndexOf(SelectedItem); }
            set { SelectedItem = value < 0 ? null : ShownItems[value]; }
        }

        /// <summary>
        /// Does nothing in this stub, while the Silverlight ListBox scrolls until the given item is
        /// in view.
        /// </summary>
        public void ScrollIntoView(object item)
        {
        }

        /// <summary>
        /// A tap on the item at index, as the phone raises it: MouseLeftButtonDown, the selection
        /// (Multiple mode toggles the item), MouseLeftButtonUp.
        /// </summary>
        internal void Tap(int index)
        {
            object item = ShownItems[index];
            RaiseMouseLeftButton(true);
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = item;
            }
            else if (!selected.Remove(item))
            {
                selected.Add(item);
            }
            RaiseMouseLeftButton(false);
        }

        internal override void OnItemsChanged()
        {
            List<object> shown = ShownItems;
            Select(selected.Where(shown.Contains).ToList());
        }

        private void Select(List<object> items)
        {
            if (items.SequenceEqual(selected))
            {
                return;
            }
            selecting = true;
            selected.Clear();
            items.ForEach(selected.Add);
            selecting = false;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that the child elements of an element in XAML are put into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class XmlLanguage
    {
        public string IetfLanguageTag { get; private set; }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            return new XmlLanguage { IetfLanguageTag = ietfLanguageTag };
        }
    }
}

namespace System.Windows.Media
{
    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// Reads the image; nothing is decoded, since nothing is drawn.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            streamSource.CopyTo(Stream.Null);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}

namespace System.Windows.Threading
{
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// The UI thread's queue: BeginInvoke queues from any thread, with the thread that queued it,
    /// and the phone shell runs what is queued on the UI thread.
    /// </summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher UIThread = new Dispatcher();
        internal readonly System.Collections.Concurrent.BlockingCollection<KeyValuePair<Action, Thread>> Queue = new System.Collections.Concurrent.BlockingCollection<KeyValuePair<Action, Thread>>();

        /// <summary>
        /// Returns nothing in this stub, while the Silverlight BeginInvoke returns a
        /// DispatcherOperation for the queued call.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            Queue.Add(new KeyValuePair<Action, Thread>(a, Thread.CurrentThread));
        }
    }
}
