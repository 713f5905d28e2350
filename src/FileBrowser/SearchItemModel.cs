/*
 * Represents one search result for binding. Callers set Directory, Name and dwAttribute, and the
 * model exposes the joined Path and whether the entry is a directory. Unlike the file-list item,
 * it tracks only the Directory attribute bit.
 */
using System.ComponentModel;

namespace FileBrowser
{
    public class SearchItemModel : INotifyPropertyChanged
    {
        private bool _IsDirectory;
        public bool IsDirectory { get { return _IsDirectory; } }

        private string _Directory;
        /// <summary>
        /// Computed on each read. Setting Name raises a Path change, but Directory raises none, so
        /// changing Directory alone does not notify bound Path text.
        /// </summary>
        public string Path { get { return _Directory + "\\" + _Name; } }

        public string Directory
        {
            get
            {
                return _Directory;
            }
            set
            {
                if (value != _Directory)
                {
                    _Directory = value;
                }
            }
        }

        private string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value != _Name)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                    NotifyPropertyChanged("Path");
                }
            }
        }

        private uint _dwAttribute;

        public uint dwAttribute
        {
            get
            {
                return _dwAttribute;
            }
            set
            {
                // Equal values are ignored. Otherwise _IsDirectory is recomputed from the
                // Directory bit (0x10): 0x30 gives true, 0x20 gives false.
                if (value != _dwAttribute)
                {
                    _IsDirectory = false;

                    if ((value & (uint)NativeLib.FileAttributes.Directory) != 0)
                    {
                        _IsDirectory = true;
                    }

                    _dwAttribute = value;
                }
            }
        }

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
