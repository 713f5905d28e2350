/*
 * Holds the state a file-browser view binds to: the entries of the current directory in Items,
 * search results in SearchItems, and the current directory path. The collections are created once
 * in the constructor and can only be replaced privately, so callers fill or clear them in place.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace FileBrowser
{
    public class FileViewModel : INotifyPropertyChanged
    {
        private string _CurrentDirectory;

        public FileViewModel()
        {
            this.Items = new ObservableCollection<FileItemModel>();
            this.SearchItems = new ObservableCollection<SearchItemModel>();
            SearchType = "*.*";
        }

        public ObservableCollection<FileItemModel> Items { get; private set; }
        public ObservableCollection<SearchItemModel> SearchItems { get; private set; }
        /// <summary>
        /// Appends a backslash to CurrentDirectory, which is why the setter raises change events
        /// for both names.
        /// </summary>
        public string CurrentFolder { get { return _CurrentDirectory + "\\"; } }

        public string CurrentDirectory
        {
            get
            {
                return _CurrentDirectory;
            }
            set
            {
                if (value != _CurrentDirectory)
                {
                    _CurrentDirectory = value;
                    NotifyPropertyChanged("CurrentDirectory");
                    NotifyPropertyChanged("CurrentFolder");
                }
            }
        }

        /// <summary>
        /// Plain fields with no change notification; SearchType starts as the wildcard "*.*".
        /// </summary>
        public string SearchType;
        public string ToFocusItemName;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
