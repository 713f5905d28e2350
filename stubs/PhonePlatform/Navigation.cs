// Stand-in for page navigation in Silverlight for Windows Phone 7 (System.Windows.Navigation and
// the Page and Frame controls): a frame with a back stack of page objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
            RaiseLoaded();
        }
    }

    public class Frame : ContentControl
    {
        private readonly Stack<Page> backStack = new Stack<Page>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>
        /// Creates the page of "/Page.xaml?key=value&amp;..." with its query string and shows it.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // The page is created and shown before Navigate returns, whereas Silverlight for
            // Windows Phone navigates asynchronously and raises Navigated later.
            string[] parts = source.OriginalString.Split('?');
            Page page;
            try
            {
                page = (Page)XamlLoader.CreatePage(parts[0]);
            }
            catch (Exception e)
            {
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs(source, e);
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled)
                {
                    throw;
                }
                return false;
            }
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
            {
                string[] keyValue = pair.Split('=');
                query[Uri.UnescapeDataString(keyValue[0])] = Uri.UnescapeDataString(keyValue.Length > 1 ? keyValue[1] : "");
            }
            page.NavigationContext = new NavigationContext(query);
            page.NavigationService = new NavigationService(this);
            if (Content is Page current)
            {
                backStack.Push(current);
            }
            Show(page);
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        private void Show(Page page)
        {
            Content = page;
            NavigationEventArgs e = new NavigationEventArgs();
            page.NavigatedTo(e);
            Navigated?.Invoke(this, e);
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly System.Windows.Controls.Frame frame;

        internal NavigationService(System.Windows.Controls.Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; }
    }

    /// <summary>
    /// Carries no Uri or Content in this stub, unlike the Silverlight NavigationEventArgs, which
    /// gives both.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }
}
