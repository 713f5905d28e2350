/*
 * Drives the main file-browser page: it lists a directory, opens and views items, copies, cuts,
 * pastes, deletes, renames and creates folders, and saves the current directory when the page is
 * closed with the back key. Listing, deleting and pasting each fill or read one of the shared
 * lists, do the disk work on a worker thread, and then post a matching Completed method to the UI
 * thread through the Dispatcher. While that happens, the application bar is hidden and a progress
 * bar is shown. App.ViewModel holds the current directory and the bound Items collection. One text
 * panel serves both rename and new folder, and TextPanelType tells the two apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FileSystemIO;

namespace FileBrowser {
    public partial class MainPage : PhoneApplicationPage {

        /// <summary>
        /// All disk work goes through this interface, and each target path is built as the current
        /// directory, a backslash and the item name.
        /// </summary>
        private IFileIO FileIO;
        private IsolatedStorageSettings AppSettings;
        /// <summary>
        /// Holds the most recently started worker. The back key is refused while this thread is
        /// alive.
        /// </summary>
        private Thread WorkThread;

        private ApplicationBarIconButton AppBarBtnOpen,
                                         AppBarBtnBack,
                                         AppBarBtnRefresh,
                                         AppBarBtnSearch;

        private ApplicationBarMenuItem AppBarMenuItemView,
                                       AppBarMenuItemCopy,
                                       AppBarMenuItemCut,
                                       AppBarMenuItemPaste,
                                       AppBarMenuItemDelete,
                                       AppBarMenuItemRename,
                                       AppBarMenuItemNewFolder,
                                       AppBarMenuItemProperty,
                                       AppBarMenuItemSelect,
                                       AppBarMenuItemAbout;

        public ProgressBar MainProgressBar;

        /// <summary>
        /// Wildcard pattern passed to EnumDirectory; "*" matches every entry.
        /// </summary>
        private string SearchType = "*";
        /// <summary>
        /// Index of the item that was already the only selection when a touch began, or -1. A tap
        /// on an item that is already selected opens it.
        /// </summary>
        private int SelectedItemIndex;

        /// <summary>
        /// True when the clipboard was filled by Copy and false when it was filled by Cut;
        /// PasteFiles reads it to choose between copying and moving.
        /// </summary>
        private bool IsClipFilesListCopy;

        /// <summary>
        /// Written only by ShowFiles on the worker thread, then copied into the bound Items
        /// collection on the UI thread by ShowFilesCompleted.
        /// </summary>
        private List<FileItemModel> ListViewFiles;
        /// <summary>
        /// Items captured by Copy or Cut. The list is kept until a paste completes and is then
        /// cleared.
        /// </summary>
        private List<FileItemModel> ListClipFiles;
        /// <summary>
        /// Snapshot of the selection taken by the Delete handler, read by the worker and again by
        /// DeleteFilesCompleted.
        /// </summary>
        private List<FileItemModel> ListDeleteFiles;

        /// <summary>
        /// 0 while the text panel creates a folder, 1 while it renames the selected item.
        /// </summary>
        private int TextPanelType;

        /// <summary>
        /// Directory shown by the last Refresh. OnNavigatedTo compares it with the view model to
        /// find out whether another page changed the directory.
        /// </summary>
        private string CurrentDirectory;

        //构造函数
        public MainPage() {
            InitializeComponent();

            #region 初始化
            FileIO = new FileIO();

            ListViewFiles = new List<FileItemModel>();
            ListClipFiles = new List<FileItemModel>();
            ListDeleteFiles = new List<FileItemModel>();

            MainListBox.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            SelectedItemIndex = -1;

            // An empty string means there is no item to focus after loading.
            App.ViewModel.ToFocusItemName = "";

            AppSettings = IsolatedStorageSettings.ApplicationSettings;
            // Restores the directory saved by the back-key handler. An empty string stands for the
            // top level, where Up is disabled.
            if(AppSettings.Contains("CurrentDirectory")) {
                App.ViewModel.CurrentDirectory = AppSettings["CurrentDirectory"] as string;
            }
            else {
                App.ViewModel.CurrentDirectory = "";
            }
            CurrentDirectory = App.ViewModel.CurrentDirectory;
            #endregion

            #region 初始化
            // Both must exist before Refresh runs, because Refresh shows the progress bar and sets
            // the Up button.
            ProgressBarInitialize();
            AppBarInitialize();//初始化程序底栏
            #endregion

            DataContext = App.ViewModel;

            Loaded += new RoutedEventHandler(MainPage_Loaded);

            // Starts the first listing on a worker thread; the list fills in later through
            // ShowFilesCompleted.
            Refresh();
        }

        //页面载入完成时执行
        private void MainPage_Loaded(object sender, RoutedEventArgs e) {
            #region 定位
            // Another page may set ToFocusItemName before this page loads. The matching item is
            // scrolled to and selected once, and the name is then cleared so that later loads do
            // not select it again.
            if(App.ViewModel.ToFocusItemName != "") {
                foreach(var i in App.ViewModel.Items) {
                    if(App.ViewModel.ToFocusItemName == i.Name) {
                        MainListBox.ScrollIntoView(i);
                        MainListBox.SelectedItem = i;
                        break;
                    }
                }
                App.ViewModel.ToFocusItemName = "";
            }
            #endregion
        }

        #region 初始化部分
        //初始化进度条
        private void ProgressBarInitialize() {
            // Indeterminate and collapsed until an operation shows it.
            MainProgressBar = new ProgressBar();
            MainProgressBar.IsIndeterminate = true;
            ContentPanel.Children.Add(MainProgressBar);
            MainProgressBar.Visibility = Visibility.Collapsed;
        }
        //初始化底部程序栏及其菜单项
        private void AppBarInitialize() {
            ApplicationBar = new ApplicationBar();

            AppBarBtnOpen = new ApplicationBarIconButton(new Uri("Images/AppBar/Open.png", UriKind.Relative));
            AppBarBtnOpen.Text = Resource.Open;
            ApplicationBar.Buttons.Add(AppBarBtnOpen);
            AppBarBtnOpen.Click += new EventHandler(AppBarBtnOpen_Click);

            AppBarBtnBack = new ApplicationBarIconButton(new Uri("Images/AppBar/Up.png", UriKind.Relative));
            AppBarBtnBack.Text = Resource.Up;
            ApplicationBar.Buttons.Add(AppBarBtnBack);
            AppBarBtnBack.Click += new EventHandler(AppBarBtnBack_Click);

            AppBarBtnRefresh = new ApplicationBarIconButton(new Uri("Images/AppBar/Refresh.png", UriKind.Relative));
            AppBarBtnRefresh.Text = Resource.Refresh;
            ApplicationBar.Buttons.Add(AppBarBtnRefresh);
            AppBarBtnRefresh.Click += new EventHandler(AppBarBtnRefresh_Click);

            AppBarBtnSearch = new ApplicationBarIconButton(new Uri("Images/AppBar/Search.png", UriKind.Relative));
            AppBarBtnSearch.Text = Resource.Search;
            ApplicationBar.Buttons.Add(AppBarBtnSearch);
            AppBarBtnSearch.Click += new EventHandler(AppBarBtnSearch_Click);


            AppBarMenuItemView = new ApplicationBarMenuItem();
            AppBarMenuItemView.Text = Resource.View;
            ApplicationBar.MenuItems.Add(AppBarMenuItemView);
            AppBarMenuItemView.Click += new EventHandler(AppBarMenuItemView_Click);

            AppBarMenuItemCopy = new ApplicationBarMenuItem();
            AppBarMenuItemCopy.Text = Resource.Copy;
            ApplicationBar.MenuItems.Add(AppBarMenuItemCopy);
            AppBarMenuItemCopy.Click += new EventHandler(AppBarMenuItemCopy_Click);

            AppBarMenuItemCut = new ApplicationBarMenuItem();
            AppBarMenuItemCut.Text = Resource.Cut;
            ApplicationBar.MenuItems.Add(AppBarMenuItemCut);
            AppBarMenuItemCut.Click += new EventHandler(AppBarMenuItemCut_Click);

            AppBarMenuItemPaste = new ApplicationBarMenuItem();
            AppBarMenuItemPaste.Text = Resource.Paste;
            ApplicationBar.MenuItems.Add(AppBarMenuItemPaste);
            AppBarMenuItemPaste.Click += new EventHandler(AppBarMenuItemPaste_Click);

            AppBarMenuItemDelete = new ApplicationBarMenuItem();
            AppBarMenuItemDelete.Text = Resource.Delete;
            ApplicationBar.MenuItems.Add(AppBarMenuItemDelete);
            AppBarMenuItemDelete.Click += new EventHandler(AppBarMenuItemDelete_Click);

            AppBarMenuItemRename = new ApplicationBarMenuItem();
            AppBarMenuItemRename.Text = Resource.Rename;
            ApplicationBar.MenuItems.Add(AppBarMenuItemRename);
            AppBarMenuItemRename.Click += new EventHandler(AppBarMenuItemRename_Click);

            AppBarMenuItemNewFolder = new ApplicationBarMenuItem();
            AppBarMenuItemNewFolder.Text = Resource.NewFolder;
            ApplicationBar.MenuItems.Add(AppBarMenuItemNewFolder);
            AppBarMenuItemNewFolder.Click += new EventHandler(AppBarMenuItemNewFolder_Click);

            AppBarMenuItemProperty = new ApplicationBarMenuItem();
            AppBarMenuItemProperty.Text = Resource.Property;
            ApplicationBar.MenuItems.Add(AppBarMenuItemProperty);
            AppBarMenuItemProperty.Click += new EventHandler(AppBarMenuItemProperty_Click);

            AppBarMenuItemSelect = new ApplicationBarMenuItem();
            AppBarMenuItemSelect.Text = Resource.SelectionMode;
            ApplicationBar.MenuItems.Add(AppBarMenuItemSelect);
            AppBarMenuItemSelect.Click += new EventHandler(AppBarMenuItemSelect_Click);

            AppBarMenuItemAbout = new ApplicationBarMenuItem();
            AppBarMenuItemAbout.Text = Resource.About;
            ApplicationBar.MenuItems.Add(AppBarMenuItemAbout);
            AppBarMenuItemAbout.Click += new EventHandler(AppBarMenuItemAbout_Click);

            // Commands that act on a selection start disabled because nothing is selected yet;
            // SelectionChanged enables them. Paste stays off until Copy or Cut fills the
            // clipboard.
            AppBarBtnOpen.IsEnabled = false;
            AppBarMenuItemView.IsEnabled = false;
            AppBarMenuItemCopy.IsEnabled = false;
            AppBarMenuItemCut.IsEnabled = false;
            AppBarMenuItemPaste.IsEnabled = false;
            AppBarMenuItemDelete.IsEnabled = false;
            AppBarMenuItemRename.IsEnabled = false;
            AppBarMenuItemProperty.IsEnabled = false;
        }
        #endregion
        #region 页面导航事件
        //页面导航到目标页面时发生的事件,用于控制程序栏中按钮等的可用性
        protected override void OnNavigatedTo(NavigationEventArgs e) {
            // Relists only when the view model's directory differs from the one last shown, so a
            // plain return keeps the current list.
            if(CurrentDirectory != App.ViewModel.CurrentDirectory) {
                Refresh();
            }
        }
        #endregion
        #region MainListBox触发事件
        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            bool IsEnabledItemMenu;            

            // -1 means nothing is selected. The remembered tap index is reset as well, so the next
            // touch-up cannot open an item that is no longer selected.
            if(MainListBox.SelectedIndex == -1) {
                IsEnabledItemMenu = false;
                SelectedItemIndex = -1;
            }
            else {
                IsEnabledItemMenu = true;
            }

            // Copy, Cut and Delete work on any number of selected items, so any selection enables
            // them.
            AppBarMenuItemCopy.IsEnabled = IsEnabledItemMenu;
            AppBarMenuItemCut.IsEnabled = IsEnabledItemMenu;
            AppBarMenuItemDelete.IsEnabled = IsEnabledItemMenu;

            // Open, Rename and Property act on exactly one item, in either selection mode, so they
            // are enabled only when a single item is selected.
            if(MainListBox.SelectedItems.Count == 1) {
                AppBarBtnOpen.IsEnabled = true;
                AppBarMenuItemView.IsEnabled = !App.ViewModel.Items[MainListBox.SelectedIndex].IsDirectory;
                AppBarMenuItemProperty.IsEnabled = true;
                AppBarMenuItemRename.IsEnabled = true;
            }
            else {
                AppBarBtnOpen.IsEnabled = false;
                // View is turned off in this branch and is on above exactly when the one selected
                // item is a file, so it stays off whenever a folder is selected.
                AppBarMenuItemView.IsEnabled = false;
                AppBarMenuItemProperty.IsEnabled = false;
                AppBarMenuItemRename.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs at touch-down in single mode. It remembers the selected index only if one item is
        /// already selected, so that touch-up can tell a tap on the selected item from a tap that
        /// changes the selection.
        /// </summary>
        private void MainListBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if(MainListBox.SelectionMode == System.Windows.Controls.SelectionMode.Single) {
                if(MainListBox.SelectedItems.Count == 1) {
                    SelectedItemIndex = MainListBox.SelectedIndex;
                }
                else {
                    SelectedItemIndex = -1;
                }
            }
        }

        /// <summary>
        /// Example: folder 3 is already selected; a tap records 3 at touch-down and still sees 3 at
        /// touch-up, so the folder opens. A tap on item 5 records 3 and sees 5, so it only selects.
        /// A tap opens directories only.
        /// </summary>
        private void MainListBox_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if(MainListBox.SelectionMode == System.Windows.Controls.SelectionMode.Single &&
               SelectedItemIndex != -1 &&
               SelectedItemIndex == MainListBox.SelectedIndex) {
                if(App.ViewModel.Items[MainListBox.SelectedIndex].IsDirectory) {
                    OpenFiles(App.ViewModel.Items[SelectedItemIndex]);
                }               
            }
        }

        #endregion

        /// <summary>
        /// A directory is entered by changing the view-model directory and listing it again. A file
        /// goes to FileIO.OpenFile, and an error box appears when that returns false.
        /// </summary>
        public void OpenFiles(FileItemModel Item) {
            if(Item.IsDirectory) {
                App.ViewModel.CurrentDirectory = Item.Path;
                Refresh();
            }
            else {
                if(!FileIO.OpenFile(Item.Path)) {
                    MessageBox.Show(Resource.OpenFailed, Resource.Error, MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Hides the bar and shows the progress bar while listing, so no command can act on the
        /// half-cleared list; ShowFilesCompleted brings them back.
        /// </summary>
        public void Refresh() {
            ApplicationBar.IsVisible = false;
            MainProgressBar.Visibility = Visibility.Visible;

            // The empty string is the top level, which has no parent to go up to.
            if(App.ViewModel.CurrentDirectory == "") {
                AppBarBtnBack.IsEnabled = false;
            }
            else {
                AppBarBtnBack.IsEnabled = true;
            }

            // Recorded before the worker starts, so OnNavigatedTo compares against the directory
            // being listed.
            CurrentDirectory = App.ViewModel.CurrentDirectory;

            // Cleared on the UI thread before the worker starts; the worker writes only to
            // ListViewFiles.
            App.ViewModel.Items.Clear();

            WorkThread = new Thread(ShowFiles);
            WorkThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. It enumerates the view-model directory with SearchType, wraps
        /// each entry with its attribute and size, sorts, and posts ShowFilesCompleted to the UI
        /// thread.
        /// </summary>
        public void ShowFiles() {
            List<Files> ViewList;
            
            ListViewFiles.Clear();

            FileIO.EnumDirectory(App.ViewModel.CurrentDirectory, SearchType, out ViewList);
            foreach(var i in ViewList) {
                ListViewFiles.Add(new FileItemModel {
                    Directory = App.ViewModel.CurrentDirectory,
                    Name = i.Name,
                    dwAttribute = i.Attribute,
                    dwFileSize = i.Size
                });
            }

            //将文件排序
            ListViewFiles.Sort((FileItemModel p1, FileItemModel p2) => {
                // Directories come first, because comparing p2 before p1 puts true ahead of false.
                // Within each group, names follow default string order. For example, a folder "b"
                // sorts before a file "a".
                return p1.IsDirectory == p2.IsDirectory ?
                       Comparer<string>.Default.Compare(p1.Name, p2.Name) :
                       Comparer<bool>.Default.Compare(p2.IsDirectory, p1.IsDirectory);
            });

            // BeginInvoke returns at once, and the filled list is handed to the UI thread to
            // publish.
            Dispatcher.BeginInvoke(ShowFilesCompleted);
        }
            
        /// <summary>
        /// Runs on the UI thread. It appends the sorted entries to the bound collection, then
        /// restores the bar and hides the progress bar.
        /// </summary>
        public void ShowFilesCompleted() {            
            foreach(var i in ListViewFiles) {
                App.ViewModel.Items.Add(i);
            }            
            ApplicationBar.IsVisible = true;
            MainProgressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Worker step of Delete: each captured item is removed from disk with DeleteDirectory for
        /// folders and DeleteFile for files, and then DeleteFilesCompleted is posted.
        /// </summary>
        public void DeleteFiles() {
            foreach(var i in ListDeleteFiles) {
                if(i.IsDirectory) FileIO.DeleteDirectory(i.Path);
                else FileIO.DeleteFile(i.Path);
            }
            Dispatcher.BeginInvoke(DeleteFilesCompleted);
        }

        /// <summary>
        /// Removes each deleted item still in the view, then re-enables the bar and the list that
        /// the Delete handler turned off.
        /// </summary>
        public void DeleteFilesCompleted() {
            foreach(var i in ListDeleteFiles) {
                if(App.ViewModel.Items.Contains(i)) {
                    App.ViewModel.Items.Remove(i);
                }
            }
            ApplicationBar.IsVisible = true;
            MainProgressBar.Visibility = Visibility.Collapsed;
            MainListBox.IsEnabled = true;
        }

        /// <summary>
        /// Worker step of Paste: each clipboard item is written into the current directory under
        /// its own name, copied or moved according to IsClipFilesListCopy.
        /// </summary>
        public void PasteFiles() {
            foreach(var i in ListClipFiles) {
                if(i.IsDirectory) {
                    if(IsClipFilesListCopy) {
                        FileIO.CopyDirectory(i.Path, App.ViewModel.CurrentDirectory + "\\" + i.Name);
                    }
                    else {
                        // A cut folder is moved when possible; when MoveFile fails it is copied
                        // and the source deleted once the copy has succeeded, which gives the same
                        // result across locations where a move is refused. Cut files get no such
                        // fallback.
                        if(!FileIO.MoveFile(i.Path, App.ViewModel.CurrentDirectory + "\\" + i.Name)) {
                            if(FileIO.CopyDirectory(i.Path, App.ViewModel.CurrentDirectory + "\\" + i.Name)) {
                                FileIO.DeleteDirectory(i.Path);
                            }
                        }
                    }
                }
                else {
                    if(IsClipFilesListCopy) {
                        FileIO.CopyFile(i.Path, App.ViewModel.CurrentDirectory + "\\" + i.Name);                        
                    }
                    else {
                        FileIO.MoveFile(i.Path, App.ViewModel.CurrentDirectory + "\\" + i.Name);                        
                    }
                }
            }
            Dispatcher.BeginInvoke(PasteFilesCompleted);
        }

        /// <summary>
        /// Runs on the UI thread after PasteFiles. The clipboard is emptied at the end and Paste is
        /// disabled, so one Copy or Cut can be pasted only once.
        /// </summary>
        public void PasteFilesCompleted() {
            uint attribute, size;
            foreach(var i in ListClipFiles) {
                // Each clip item is reused as the new list entry: its Directory is pointed at the
                // target and its attribute and size are read again from the pasted copy, because a
                // copy or move can change them. An item not found at the target was not pasted and
                // is left out.
                i.Directory = App.ViewModel.CurrentDirectory;
                if(!FileIO.GetFileAttribute(i.Path, out attribute)) {
                    continue;
                }
                FileIO.GetFileSize(i.Path, out size);
                i.dwAttribute = attribute;
                i.dwFileSize = size;
                App.ViewModel.Items.Add(i);
            }
            AppBarMenuItemPaste.IsEnabled = false;
            ApplicationBar.IsVisible = true;
            MainProgressBar.Visibility = Visibility.Collapsed;
            MainListBox.IsEnabled = true;

            // Scrolls to the first pasted item. This must come before the Clear below, which
            // empties the list.
            MainListBox.ScrollIntoView(ListClipFiles[0]);
            ListClipFiles.Clear();
        }

        #region 程序栏按钮/菜单项点击事件
        //菜单项:打开
        private void AppBarBtnOpen_Click(object sender, EventArgs e) {
            // Open is enabled only for a single selection, so SelectedItem is that one item.
            OpenFiles((FileItemModel)MainListBox.SelectedItem);
        }
        //菜单项:后退
        private void AppBarBtnBack_Click(object sender, EventArgs e) {
            // The top level has no parent; null is treated the same way.
            if(App.ViewModel.CurrentDirectory == "" || App.ViewModel.CurrentDirectory == null) {
                return;
            }
            // Drops the last backslash segment: "\A\B" becomes "\A", and "\A" becomes ""
            // (LastIndexOf gives 0), which is the top level.
            App.ViewModel.CurrentDirectory =
                App.ViewModel.CurrentDirectory.Substring(0, App.ViewModel.CurrentDirectory.LastIndexOf('\\'));
            Refresh();
        }
        //菜单项:刷新
        private void AppBarBtnRefresh_Click(object sender, EventArgs e) {
            Refresh();
        }
        //菜单项:搜索
        private void AppBarBtnSearch_Click(object sender, EventArgs e) {
            // On return, OnNavigatedTo relists only if the directory changed.
            NavigationService.Navigate(new Uri("/SearchPage.xaml", UriKind.Relative));
        }


        //菜单项:查看
        private void AppBarMenuItemView_Click(object sender, EventArgs e) {
            // View is enabled only when the single selected item is a file.
            FileIO.ViewFile(((FileItemModel)MainListBox.SelectedItem).Path);
        }
        //菜单项:复制
        private void AppBarMenuItemCopy_Click(object sender, EventArgs e) {
            // Replaces the clipboard with the current selection and marks it as a copy. Clearing
            // the selection then disables the item commands through SelectionChanged.
            IsClipFilesListCopy = true;
            ListClipFiles.Clear();
            foreach(FileItemModel i in MainListBox.SelectedItems) {
                ListClipFiles.Add(i);
            }
            MainListBox.SelectedIndex = -1;
            AppBarMenuItemPaste.IsEnabled = true;
        }
        //菜单项:剪切
        private void AppBarMenuItemCut_Click(object sender, EventArgs e) {
            // Same flow as Copy, but the clipboard is marked as a move.
            IsClipFilesListCopy = false;
            ListClipFiles.Clear();            
            foreach(FileItemModel i in MainListBox.SelectedItems) {
                ListClipFiles.Add(i);
            }
            MainListBox.SelectedIndex = -1;
            AppBarMenuItemPaste.IsEnabled = true;
        }
        //菜单项:粘贴
        private void AppBarMenuItemPaste_Click(object sender, EventArgs e) {
            //WorkThread操作
            List<FileItemModel> ListReplaceItem = new List<FileItemModel>();
            MessageBoxResult ReplaceConfirmResult;
            string ConfirmMessage;

            // Pasting into the directory the items came from does nothing. Only the first item is
            // checked, since all clipboard items were taken from one listing.
            if(ListClipFiles[0].Directory == App.ViewModel.CurrentDirectory) {
                return;
            }
            
            // Name clashes are looked up in the view list, not on disk. For each clipboard item,
            // the first view entry with the same name is collected for the confirmation.
            foreach(FileItemModel i in ListClipFiles) {
                foreach(FileItemModel j in App.ViewModel.Items) {
                    if(i.Name == j.Name) {
                        ListReplaceItem.Add(j);
                        break;
                    }
                }
            }

            if(ListReplaceItem.Count > 0) {
                ConfirmMessage = Resource.ReplaceConfirm;
                foreach(FileItemModel i in ListReplaceItem) {
                    // Each clashing name goes on its own line under the ReplaceConfirm text.
                    ConfirmMessage = ConfirmMessage + "\n" + i.Name;
                }
                ReplaceConfirmResult =
                    MessageBox.Show(ConfirmMessage, "", MessageBoxButton.OKCancel);
                if(ReplaceConfirmResult == MessageBoxResult.Cancel) {
                    return;
                }
                else {
                    // After OK, the clashing entries leave the view so that PasteFilesCompleted
                    // can add the pasted items without showing a name twice.
                    foreach(var i in ListReplaceItem) {
                        App.ViewModel.Items.Remove(i);
                    }
                }
            }

            // The list and bar stay disabled until PasteFilesCompleted, so the clipboard cannot
            // change while the worker reads it.
            ApplicationBar.IsVisible = false;
            MainProgressBar.Visibility = Visibility.Visible;
            MainListBox.IsEnabled = false;
            WorkThread = new Thread(PasteFiles);//新线程操作文件IO
            WorkThread.Start();
        }
        //菜单项:删除
        private void AppBarMenuItemDelete_Click(object sender, EventArgs e) {
            //GUI操作
            ListDeleteFiles.Clear();

            string ConfirmMessage, TypeString;
            MessageBoxResult DeleteConfirmResult;

            // Snapshot of the selection; the worker and the Completed step both read this list.
            foreach(FileItemModel i in MainListBox.SelectedItems) {
                ListDeleteFiles.Add(i);
            }

            // Several items get one message that lists every name. A single item gets the
            // DeleteConfirm format, with its name as {0} and the folder or file text as {1}.
            if(ListDeleteFiles.Count > 1) {
                ConfirmMessage = Resource.DeleteFollowingConfirm;
                foreach (var i in ListDeleteFiles) {
                    ConfirmMessage = ConfirmMessage + "\n" + i.Name;
                }
                DeleteConfirmResult =
                    MessageBox.Show(ConfirmMessage, "", MessageBoxButton.OKCancel);
            }
            else {
                TypeString = ListDeleteFiles[0].IsDirectory ? Resource.Folder : Resource.File;
                ConfirmMessage = string.Format(Resource.DeleteConfirm, ListDeleteFiles[0].Name, TypeString);
                DeleteConfirmResult =
                    MessageBox.Show(ConfirmMessage, "", MessageBoxButton.OKCancel);
            }

            // Cancel leaves the disk and view untouched. Only OK hides the bar and the list and
            // starts the worker.
            if(DeleteConfirmResult == MessageBoxResult.OK) {
                ApplicationBar.IsVisible = false;
                MainProgressBar.Visibility = Visibility.Visible;
                MainListBox.IsEnabled = false;
                WorkThread = new Thread(DeleteFiles);//新线程操作文件IO
                WorkThread.Start();
            }
        }
        //菜单项:重命名
        private void AppBarMenuItemRename_Click(object sender, EventArgs e) {
            // Fills the text panel with the current name. TextBox_TextChanged keeps OK disabled
            // while the text still equals that name.
            TextPanelType = 1;
            TextBox.Text = ((FileItemModel)MainListBox.SelectedItem).Name;            
            TextPanel.Visibility = Visibility.Visible;
            ApplicationBar.IsVisible = false;
            MainListBox.IsEnabled = false;
        }
        //菜单项:新建文件夹
        private void AppBarMenuItemNewFolder_Click(object sender, EventArgs e) {
            // OK is enabled here directly, because TextChanged does nothing for type 0.
            TextPanelType = 0;
            TextBox.Text = Resource.NewFolder;
            OKButton.IsEnabled = true;
            TextPanel.Visibility = Visibility.Visible;
            ApplicationBar.IsVisible = false;
            MainListBox.IsEnabled = false;
        }
        //菜单项:属性
        private void AppBarMenuItemProperty_Click(object sender, EventArgs e) {
            // The details page receives only the index of the selected item, as the selectedItem
            // query value.
            NavigationService.Navigate(
                new Uri("/DetailsPage.xaml?selectedItem=" + MainListBox.SelectedIndex, UriKind.Relative));
        }

        /// <summary>
        /// Switches between single and multiple selection, clearing the selection each time. A
        /// check mark on the menu text shows multiple mode. Tap-to-open works only in single mode.
        /// </summary>
        private void AppBarMenuItemSelect_Click(object sender, EventArgs e) {
            if(MainListBox.SelectionMode == System.Windows.Controls.SelectionMode.Single) {
                MainListBox.SelectedIndex = -1;
                MainListBox.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
                AppBarMenuItemSelect.Text = Resource.SelectionMode + "    √";
            }
            else { 
                MainListBox.SelectedItems.Clear();
                MainListBox.SelectionMode = System.Windows.Controls.SelectionMode.Single;
                AppBarMenuItemSelect.Text = Resource.SelectionMode;
            }
        }
        //菜单项:关于
        private void AppBarMenuItemAbout_Click(object sender, EventArgs e) {
            MessageBox.Show("FileBrowser Version 1.0.0.0 Beta" + "\n" +
                            "Copyright © Sam Rivers 2011-2012",
                Resource.About, MessageBoxButton.OK);
        }
        #endregion
        #region 弹出框控制部分
        //弹出框卸载时调用的方法
        private bool TextPanelUnload() {
            // Closes the text panel if it is open and restores the bar and list. It returns true
            // when it closed the panel, so the back key can be consumed.
            if(TextPanel.Visibility == Visibility.Visible) {
                TextPanel.Visibility = Visibility.Collapsed;
                switch(TextPanelType) {
                    case 0:
                    case 1:
                        ApplicationBar.IsVisible = true;
                        MainListBox.IsEnabled = true;
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }
        #endregion
        #region 弹出框内各触发事件
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) {
            switch(TextPanelType) {
                case 0:
                    break;
                case 1:
                    // Renaming to the unchanged name disables OK.
                    if(TextBox.Text == ((FileItemModel)MainListBox.SelectedItem).Name) {
                        OKButton.IsEnabled = false;
                    }
                    else {
                        OKButton.IsEnabled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e) {
            // An empty name is ignored, and the panel stays open.
            if(TextBox.Text == "") {
                return;
            }

            FileItemModel FocusItem = null;

            switch(TextPanelType) {
                case 0:
                    //新建文件夹
                    //先遍历,判断是是否有同名项目
                    bool IsNameExisted = false;
                    // Duplicates are checked against the view list with exact, case-sensitive
                    // string comparison; a match shows an error and keeps the panel open.
                    foreach(FileItemModel i in App.ViewModel.Items) {
                        if(TextBox.Text == i.Name) {
                            MessageBox.Show(Resource.NewFolderFailed, Resource.Error, MessageBoxButton.OK);
                            IsNameExisted = true;
                            break;
                        }
                    }
                    if(IsNameExisted) {
                        return;
                    }

                    // A failed CreateDirectory shows the same error and leaves the panel open.
                    if(!FileIO.CreateDirectory(App.ViewModel.CurrentDirectory + "\\" + TextBox.Text)) {
                        MessageBox.Show(Resource.NewFolderFailed, Resource.Error, MessageBoxButton.OK);
                        return;
                    }
                    uint attribute;
                    // The new folder's attribute is read back from disk, and the entry is added
                    // without a size.
                    FileIO.GetFileAttribute(App.ViewModel.CurrentDirectory + "\\" + TextBox.Text, out attribute);

                    FileItemModel Newfolder = new FileItemModel {
                         Directory = App.ViewModel.CurrentDirectory,
                         Name = TextBox.Text,
                         dwAttribute = attribute
                    };
                    App.ViewModel.Items.Add(Newfolder);
                    FocusItem = Newfolder;
                    break;
                case 1:
                    // Rename is a MoveFile within the same directory. The model's Name changes
                    // only when the move succeeds; otherwise the item keeps its old name.
                    if(FileIO.MoveFile(((FileItemModel)MainListBox.SelectedItem).Path,
                                       App.ViewModel.CurrentDirectory + "\\" + TextBox.Text)) {
                        ((FileItemModel)MainListBox.SelectedItem).Name = TextBox.Text;
                    }

                    FocusItem = (FileItemModel)(MainListBox.SelectedItem);
                    break;
                default:
                    break;
            }

            MainListBox.ScrollIntoView(FocusItem);
            
            TextPanel.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = true;
            MainListBox.IsEnabled = true;

            // Selected and scrolled to again after the list is re-enabled.
            MainListBox.SelectedItem = FocusItem;
            MainListBox.ScrollIntoView(FocusItem);
        }
        #endregion

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e) {
            // While a worker thread runs, the back key is swallowed so the page cannot close in
            // the middle of an operation.
            if(WorkThread != null && WorkThread.IsAlive == true) {
                e.Cancel = true;
                return;
            }
            // If the text panel was open, back only closes it. Otherwise the current directory is
            // saved and the page may close; the old key is removed first because Add refuses an
            // existing key.
            if(!TextPanelUnload()) {
                if(AppSettings.Contains("CurrentDirectory")) { AppSettings.Remove("CurrentDirectory"); }
                AppSettings.Add("CurrentDirectory", App.ViewModel.CurrentDirectory);
            }
            else {
                e.Cancel = true;
            }
        }
    }
}
