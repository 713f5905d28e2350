/*
 * Shows the details of one entry from the shared view model's Items list and lets the user change
 * its archive, read-only, hidden and system attributes. The constructor builds an application bar
 * with Done and Cancel buttons. OnNavigatedTo reads the selectedItem query value as an index into
 * App.ViewModel.Items and binds the page to that entry. Done folds the four check boxes into the
 * entry's attribute bits, writes them through IFileIO and returns to the previous page whether or
 * not the write succeeded; Cancel only returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using FileSystemIO;
using NativeLib;

namespace FileBrowser
{
    public partial class DetailsPage : PhoneApplicationPage
    {
        IFileIO FileIO;
        ApplicationBarIconButton AppBarBtnDone;
        ApplicationBarIconButton AppBarBtnCancel;
        /// <summary>
        /// Set in OnNavigatedTo and stays null if the page is reached without a selectedItem value;
        /// the Done handler reads and updates it.
        /// </summary>
        FileItemModel FileItem;

        public DetailsPage()
        {
            InitializeComponent();

            FileIO = new FileIO();

            AppBarInitialize();
        }

        /// <summary>
        /// Builds a fresh application bar holding the Done and Cancel buttons, in that order, with
        /// labels taken from the Resource strings.
        /// </summary>
        private void AppBarInitialize()
        {
            ApplicationBar = new ApplicationBar();

            AppBarBtnDone = new ApplicationBarIconButton(new Uri("Images/AppBar/Done.png", UriKind.Relative));
            AppBarBtnDone.Text = Resource.Done;
            ApplicationBar.Buttons.Add(AppBarBtnDone);

            AppBarBtnDone.Click += new EventHandler(AppBarBtnDone_Click);

            AppBarBtnCancel = new ApplicationBarIconButton(new Uri("Images/AppBar/Cancel.png", UriKind.Relative));
            AppBarBtnCancel.Text = Resource.Cancel;
            ApplicationBar.Buttons.Add(AppBarBtnCancel);

            AppBarBtnCancel.Click += new EventHandler(AppBarBtnCancel_Click);
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            string sSelectedIndex = "";

            // Without a selectedItem value no entry is picked and DataContext is left as it was.
            if (this.NavigationContext.QueryString.TryGetValue("selectedItem", out sSelectedIndex))
            {
                // The value is an index into App.ViewModel.Items, e.g. "3" selects the fourth
                // entry.
                int nSelectedIndex = int.Parse(sSelectedIndex);

                if (App.ViewModel.Items[nSelectedIndex].IsDirectory)
                {
                    SizePanel.Visibility = Visibility.Collapsed; //目录不显示大小
                }

                // DataContext drives the page bindings, while FileItem keeps the same entry for
                // the Done handler.
                DataContext = App.ViewModel.Items[nSelectedIndex];
                FileItem = App.ViewModel.Items[nSelectedIndex];
            }
        }

        private void AppBarBtnDone_Click(object sender, EventArgs e)
        {
            uint dwOldAttribute = FileItem.dwAttribute;

            // IsChecked is a nullable bool, so comparing with true treats an undetermined box the
            // same as an unchecked one.
            if (ArchiveCheck.IsChecked == true)
            {
                // The model is updated before the write is attempted and gets its old bits back
                // if the write fails.
                FileItem.dwAttribute |= (uint)FileAttributes.Archive;
            }
            else
            {
                // Clearing uses the complement of one flag, e.g. with Archive and ReadOnly both
                // set only the Archive bit is removed and ReadOnly stays.
                FileItem.dwAttribute &= (uint)~FileAttributes.Archive;
            }

            if (ReadOnlyCheck.IsChecked == true)
            {
                FileItem.dwAttribute |= (uint)FileAttributes.ReadOnly;
            }
            else
            {
                FileItem.dwAttribute &= (uint)~FileAttributes.ReadOnly;
            }

            if (HiddenCheck.IsChecked == true)
            {
                FileItem.dwAttribute |= (uint)FileAttributes.Hidden;
            }
            else
            {
                FileItem.dwAttribute &= (uint)~FileAttributes.Hidden;
            }

            if (SystemCheck.IsChecked == true)
            {
                FileItem.dwAttribute |= (uint)FileAttributes.System;
            }
            else
            {
                FileItem.dwAttribute &= (uint)~FileAttributes.System;
            }

            // The whole attribute word is written at once, so bits this page does not show, such
            // as Directory, are passed back unchanged.
            if (!FileIO.SetFileAttributes(FileItem.Path, FileItem.dwAttribute))
            {
                FileItem.dwAttribute = dwOldAttribute;
                MessageBox.Show("Set file attributes fail.");
            }

            // Reached on both success and failure of the write.
            NavigationService.GoBack();
        }

        private void AppBarBtnCancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
