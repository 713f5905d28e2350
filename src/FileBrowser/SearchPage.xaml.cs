/*
 * Searches the view model's current directory for names matching a pattern and lists the results
 * in the view model's SearchItems. Done stores the pattern, clears old results, switches the pivot
 * to its second page, disables it and shows a progress bar, then starts a worker thread. The
 * worker enumerates the directory through IFileIO, sorts by name and queues SearchFilesCompleted
 * on the UI thread, which adds the results and re-enables the pivot. Picking a result sets the
 * view model's directory and focus name and goes back; the back key is blocked while the worker
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FileSystemIO;
using NativeLib;
using System.Threading;


namespace FileBrowser
{
    public partial class SearchPage : PhoneApplicationPage
    {
        IFileIO FileIO;
        List<Files> SearchListFiles;
        /// <summary>
        /// Null until the first search starts; the back-key handler checks it.
        /// </summary>
        Thread WorkThread;

        /// <summary>
        /// Created in code, added last to LayoutRoot and hidden until a search starts.
        /// </summary>
        public ProgressBar SearchProgressBar;

        public SearchPage()
        {
            InitializeComponent();

            FileIO = new FileIO();
            SearchListFiles = new List<Files>();

            ProgressBarInitialize();

            // 将数据源分配给数据绑定控件
            DataContext = App.ViewModel;
        }

        private void ProgressBarInitialize()
        {
            SearchProgressBar = new ProgressBar();
            SearchProgressBar.IsIndeterminate = true;

            LayoutRoot.Children.Add(SearchProgressBar);

            SearchProgressBar.Visibility = Visibility.Collapsed;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Pre-fills the box with the last pattern stored on the view model.
            SearchTextBox.Text = App.ViewModel.SearchType;
        }

        /// <summary>
        /// Runs on the worker thread started by DoneButton_Click; it changes no control and only
        /// fills SearchListFiles before handing off to the dispatcher.
        /// </summary>
        public void SearchFiles()
        {
            SearchListFiles.Clear();

            // EnumDirectory looks only in the one directory given, not its subfolders, and assigns
            // a new list to the field, so the Clear above only empties the previous list.
            FileIO.EnumDirectory(App.ViewModel.CurrentDirectory, App.ViewModel.SearchType, out SearchListFiles);

            /* 排序 */
            SearchListFiles.Sort(delegate(Files p1, Files p2) { return Comparer<string>.Default.Compare(p1.Name, p2.Name); });

            // Controls and the bound SearchItems collection are changed on the UI thread, so
            // completion is queued through the page's dispatcher.
            Dispatcher.BeginInvoke(SearchFilesCompleted);
        }

        /// <summary>
        /// Runs on the UI thread after the worker finishes; an empty result still re-enables the
        /// pivot and hides the progress bar.
        /// </summary>
        public void SearchFilesCompleted()
        {
            foreach (Files FileInfo in SearchListFiles)
            {
                App.ViewModel.SearchItems.Add(new SearchItemModel
                {
                    Directory = FileInfo.Directory,
                    dwAttribute = FileInfo.Attribute,
                    Name = FileInfo.Name
                });
            }

            RootPivotPage.IsEnabled = true;
            SearchProgressBar.Visibility = Visibility.Collapsed;
        }

        private void SearchListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means nothing is selected, which happens when the selection is cleared, so that
            // case does nothing.
            if (SearchListBox.SelectedIndex != -1)
            {
                // For a directory the browser moves into it with no item to focus; for a file it
                // moves to the folder holding the file and names the file to focus.
                if (App.ViewModel.SearchItems[SearchListBox.SelectedIndex].IsDirectory)
                {
                    App.ViewModel.CurrentDirectory = App.ViewModel.SearchItems[SearchListBox.SelectedIndex].Path;
                    App.ViewModel.ToFocusItemName = "";
                }
                else
                {
                    App.ViewModel.CurrentDirectory = App.ViewModel.SearchItems[SearchListBox.SelectedIndex].Directory;
                    App.ViewModel.ToFocusItemName = App.ViewModel.SearchItems[SearchListBox.SelectedIndex].Name;
                }

                NavigationService.GoBack();
            }
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty pattern starts no search.
            if (SearchTextBox.Text == "")
            {
                return;
            }

            App.ViewModel.SearchType = SearchTextBox.Text;
            App.ViewModel.SearchItems.Clear();

            /* 跳转到搜索列表 */
            RootPivotPage.SelectedIndex = 1;
            // The pivot stays disabled until SearchFilesCompleted runs, so no second search or
            // selection can start while the worker fills the list.
            RootPivotPage.IsEnabled = false;
            SearchProgressBar.Visibility = Visibility.Visible;

            WorkThread = new Thread(SearchFiles);
            WorkThread.Start();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Cancelling the event keeps the page open while the worker is alive; once it has
        /// finished, or if no search was ever started, back navigation proceeds.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            if (WorkThread == null)
            {
                return;
            }
            else if (!WorkThread.IsAlive)
            {
                return;
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
