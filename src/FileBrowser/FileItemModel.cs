/*
 * Wraps one file-system entry for data binding in a file list. Callers fill Directory, Name,
 * dwFileSize and dwAttribute, and the getters turn those raw values into display text and an icon.
 * Setting dwAttribute splits the attribute bitmask into the Is* flags. For non-directories it also
 * derives the upper-case extension held in _Type, which both Type and Icon read. Size formats the
 * byte count on first read and keeps the result, and each Icon* property loads its PNG through
 * LoadIcon on first use. Only Name and Type raise PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System;

namespace FileBrowser
{
    /// <summary>
    /// Setup order matters. Name must be set before dwAttribute, and dwFileSize and dwAttribute
    /// must have their final values before Size is first read, because Size is computed once and
    /// cached.
    /// </summary>
    public class FileItemModel : INotifyPropertyChanged
    {
        /// <summary>
        /// _IsDirectory and the other Is* fields below are written only by the dwAttribute setter
        /// and are exposed read-only; they stay false until that setter runs with a nonzero value.
        /// </summary>
        private bool _IsDirectory;
        public bool IsDirectory { get { return _IsDirectory; } }

        private bool _IsReadOnly;
        public bool IsReadOnly { get { return _IsReadOnly; } }

        private bool _IsSystem;
        public bool IsSystem { get { return _IsSystem; } }

        private bool _IsHidden;
        public bool IsHidden { get { return _IsHidden; } }

        private bool _IsArchive;
        public bool IsArchive { get { return _IsArchive; } }

        private bool _IsInRom;
        public bool IsInRom { get { return _IsInRom; } }

        private bool _IsCompressed;
        public bool IsCompressed { get { return _IsCompressed; } }

        private bool _IsRomModule;
        public bool IsRomModule { get { return _IsRomModule; } }

        private bool _IsEncrypted;
        public bool IsEncrypted { get { return _IsEncrypted; } }


        private string _Directory;

        /// <summary>
        /// Joins with a backslash without checking for one already present: Directory "\Windows"
        /// and Name "a.txt" give "\Windows\a.txt", a Directory ending in "\" gives a doubled
        /// separator, and a null Directory gives "\a.txt". Path raises no change notification of
        /// its own.
        /// </summary>
        public string Path { get { return _Directory + "\\" + _Name; } }

        /// <summary>
        /// Changing Directory raises no PropertyChanged, so it does not refresh bound views of
        /// Path.
        /// </summary>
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

        /// <summary>
        /// Must be assigned before dwAttribute, because that setter reads Name to derive the
        /// extension; a null Name makes that setter throw. Only "Name" is notified here, not Path
        /// or Type.
        /// </summary>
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
                }
            }
        }

        private uint _dwFileSize;

        /// <summary>
        /// Raw byte count. As a uint it tops out just below 4 GB, and Size reads it only on its
        /// first call.
        /// </summary>
        public uint dwFileSize
        {
            get
            {
                return _dwFileSize;
            }
            set
            {
                if (value != _dwFileSize)
                {
                    _dwFileSize = value;
                }
            }
        }

        private string _Size;
        /// <summary>
        /// Computed on first read and cached in _Size. Nothing clears the cache, so later changes
        /// to dwFileSize or dwAttribute do not alter the text already produced.
        /// </summary>
        public string Size
        {
            get
            {
                if (_Size == null)
                {
                    // Directories show an empty size string.
                    if (_IsDirectory)
                    {
                        _Size = "";
                    }
                    else
                    {
                        float f;
                        // Each threshold is strictly greater-than, so exactly 1024 bytes shows as
                        // "1024 B" rather than "1.00 KB".
                        if (_dwFileSize > 1024 * 1024 * 1024)
                        {
                            // Float division keeps the fraction: 3,221,225,472 bytes / 1024 / 1024
                            // / 1024 = 3, shown as "3.00 GB".
                            f = ((float)_dwFileSize) / 1024 / 1024 / 1024;
                            _Size = f.ToString("0.00") + " GB";
                        }
                        else
                        {
                            if (_dwFileSize > 1024 * 1024)
                            {
                                // Example: 5,767,168 bytes / 1024 / 1024 = 5.5, shown as "5.50
                                // MB".
                                f = ((float)_dwFileSize) / 1024 / 1024;
                                _Size = f.ToString("0.00") + " MB";
                            }
                            else
                            {
                                if (_dwFileSize > 1024)
                                {
                                    f = ((float)_dwFileSize) / 1024;
                                    // 1,536 bytes gives 1.5, formatted "1.50 KB"; the decimal
                                    // separator follows the current culture.
                                    _Size = f.ToString("0.00") + " KB";
                                }
                                else
                                {
                                    // Sizes of at most 1024 bytes show the whole byte count,
                                    // including 0 as "0 B".
                                    _Size = _dwFileSize.ToString() + " B";
                                }
                            }
                        }
                    }
                }
                return _Size;
            }
        }

        private string _Type;
        /// <summary>
        /// Directories report only the localized folder word. Files report the extension, a space,
        /// then the localized file word, e.g. "TXT" plus Resource.File; an extensionless file
        /// therefore starts with a space.
        /// </summary>
        public string Type
        {
            get
            {
                if (_IsDirectory) { return Resource.Folder; }
                return _Type + " " + Resource.File;
            }
            // Stores the text as given, without the upper-casing dwAttribute applies, so Icon
            // matches it only if it is already upper case. A later dwAttribute change to a
            // non-directory value overwrites it.
            set
            {
                if (value != _Type)
                {
                    _Type = value;
                    NotifyPropertyChanged("Type");
                }
            }
        }

        private uint _dwAttribute;

        /// <summary>
        /// Equal values are ignored. Otherwise every Is* flag is cleared and rebuilt from the new
        /// bits, so no flag from an earlier value survives.
        /// </summary>
        public uint dwAttribute
        {
            get
            {
                return _dwAttribute;
            }
            set
            {
                if (value != _dwAttribute)
                {
                    _IsDirectory = false;
                    _IsReadOnly = false;
                    _IsHidden = false;
                    _IsSystem = false;
                    _IsArchive = false;
                    _IsInRom = false;
                    _IsCompressed = false;
                    _IsRomModule = false;
                    _IsEncrypted = false;

                    // Each test masks one NativeLib.FileAttributes bit; e.g. 0x23 sets ReadOnly
                    // (0x01), Hidden (0x02) and Archive (0x20).
                    if ((value & (uint)NativeLib.FileAttributes.ReadOnly) != 0)
                    {
                        _IsReadOnly = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.Hidden) != 0)
                    {
                        _IsHidden = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.System) != 0)
                    {
                        _IsSystem = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.Archive) != 0)
                    {
                        _IsArchive = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.InRom) != 0)
                    {
                        _IsInRom = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.Compressed) != 0)
                    {
                        _IsCompressed = true;
                    }
                    if ((value & (uint)NativeLib.FileAttributes.RomModule) != 0)
                    {
                        _IsRomModule = true;
                    }

                    if ((value & (uint)NativeLib.FileAttributes.Encrypted) != 0)
                    {
                        _IsEncrypted = true;
                    }

                    // Directory entries keep whatever _Type held before; only files derive a new
                    // one.
                    if ((value & (uint)NativeLib.FileAttributes.Directory) != 0)
                    {
                        _IsDirectory = true;
                    }
                    else
                    {
                        // Takes the text after the last dot, so "report.final.docx" gives "docx"
                        // and "a." gives an empty string. With no dot, LastIndexOf returns -1 and
                        // Substring(0) returns the whole name, which the next check turns into an
                        // empty type.
                        _Type = Name.Substring(Name.LastIndexOf('.') + 1);
                        if (_Type == Name)
                        {
                            _Type = "";
                        }
                        // Upper-casing with the invariant culture lets Icon compare against fixed
                        // upper-case extensions whatever the name's case or the device culture.
                        _Type = _Type.ToUpperInvariant();
                    }

                    _dwAttribute = value;
                }
            }
        }

        /// <summary>
        /// Picks a bitmap by the upper-case extension in _Type, matching exactly, so variants such
        /// as "JPG" and "JPEG" are listed separately. Any unlisted extension, including an empty
        /// one, falls through to IconFile.
        /// </summary>
        public BitmapImage Icon
        {
            get
            {
                if (_IsDirectory)
                {
                    return IconFolder;
                }
                else
                {
                    if (_Type == "DLL")
                    {
                        return IconDLL;
                    }
                    else if (_Type == "MUI")
                    {
                        return IconLang;
                    }
                    else if (_Type == "XAP")
                    {
                        return IconXap;
                    }
                    else if (_Type == "ZIP")
                    {
                        return IconZip;
                    }
                    else if (_Type == "DOC" || _Type == "DOCX" || _Type == "DOT" || _Type == "DOTX")
                    {
                        return IconWord;
                    }
                    else if (_Type == "XLS" || _Type == "XLSX" || _Type == "XLT" || _Type == "XLTX")
                    {
                        return IconExcel;
                    }
                    else if (_Type == "PPT" || _Type == "PPTX")
                    {
                        return IconPPT;
                    }
                    else if (_Type == "JPG" || _Type == "JPEG" || _Type == "BMP" ||
                        _Type == "PNG" || _Type == "GIF" || _Type == "ICO")
                    {
                        return IconPic;
                    }
                    else if (_Type == "MP3" || _Type == "WAV" || _Type == "WMA" || _Type == "M4A" || _Type == "AAC")
                    {
                        return IconSound;
                    }
                    else if (_Type == "CER")
                    {
                        return IconCert;
                    }
                    else if (_Type == "EXE")
                    {
                        return IconExecute;
                    }
                    else if (_Type == "PROVXML")
                    {
                        return IconScript;
                    }
                    else if (_Type == "HTM" || _Type == "HTML" || _Type == "XML")
                    {
                        return IconWeb;
                    }
                    else if (_Type == "WMV" || _Type == "MP4" || _Type == "3GP")
                    {
                        return IconMovie;
                    }
                    else if (_Type == "TXT" || _Type == "INI")
                    {
                        return IconText;
                    }
                    else if (_Type == "TTF" || _Type == "TTC")
                    {
                        return IconFont;
                    }
                    else
                    {
                        return IconFile;
                    }
                }
            }
        }

        /// <summary>
        /// Each Icon* property follows the same pattern: LoadIcon runs on first access and the
        /// bitmap is cached in an instance field. Every FileItemModel therefore loads and holds its
        /// own copies.
        /// </summary>
        private BitmapImage _IconFolder;
        public BitmapImage IconFolder
        {
            get
            {
                if (_IconFolder == null)
                {
                    _IconFolder = LoadIcon("Folder");
                }
                return _IconFolder;
            }
        }

        private BitmapImage _IconFile;
        public BitmapImage IconFile
        {
            get
            {
                if (_IconFile == null)
                {
                    _IconFile = LoadIcon("File");
                }
                return _IconFile;
            }
        }

        private BitmapImage _IconDLL;
        public BitmapImage IconDLL
        {
            get
            {
                if (_IconDLL == null)
                {
                    _IconDLL = LoadIcon("DLL");
                }
                return _IconDLL;
            }
        }

        private BitmapImage _IconLang;
        public BitmapImage IconLang
        {
            get
            {
                if (_IconLang == null)
                {
                    _IconLang = LoadIcon("Lang");
                }
                return _IconLang;
            }
        }

        private BitmapImage _IconText;
        public BitmapImage IconText
        {
            get
            {
                if (_IconText == null)
                {
                    _IconText = LoadIcon("Text");
                }
                return _IconText;
            }
        }

        private BitmapImage _IconFont;
        public BitmapImage IconFont
        {
            get
            {
                if (_IconFont == null)
                {
                    _IconFont = LoadIcon("Font");
                }
                return _IconFont;
            }
        }

        private BitmapImage _IconXap;
        public BitmapImage IconXap
        {
            get
            {
                if (_IconXap == null)
                {
                    _IconXap = LoadIcon("Xap");
                }
                return _IconXap;
            }
        }

        private BitmapImage _IconZip;
        public BitmapImage IconZip
        {
            get
            {
                if (_IconZip == null)
                {
                    _IconZip = LoadIcon("Zip");
                }
                return _IconZip;
            }
        }

        private BitmapImage _IconWord;
        public BitmapImage IconWord
        {
            get
            {
                if (_IconWord == null)
                {
                    _IconWord = LoadIcon("Word");
                }
                return _IconWord;
            }
        }

        private BitmapImage _IconExcel;
        public BitmapImage IconExcel
        {
            get
            {
                if (_IconExcel == null)
                {
                    _IconExcel = LoadIcon("Excel");
                }
                return _IconExcel;
            }
        }

        private BitmapImage _IconPPT;
        public BitmapImage IconPPT
        {
            get
            {
                if (_IconPPT == null)
                {
                    _IconPPT = LoadIcon("PPT");
                }
                return _IconPPT;
            }
        }

        private BitmapImage _IconPic;
        public BitmapImage IconPic
        {
            get
            {
                if (_IconPic == null)
                {
                    _IconPic = LoadIcon("Pic");
                }
                return _IconPic;
            }
        }

        private BitmapImage _IconSound;
        public BitmapImage IconSound
        {
            get
            {
                if (_IconSound == null)
                {
                    _IconSound = LoadIcon("Sound");
                }
                return _IconSound;
            }
        }

        private BitmapImage _IconCert;
        public BitmapImage IconCert
        {
            get
            {
                if (_IconCert == null)
                {
                    _IconCert = LoadIcon("Cert");
                }
                return _IconCert;
            }
        }

        private BitmapImage _IconExecute;
        public BitmapImage IconExecute
        {
            get
            {
                if (_IconExecute == null)
                {
                    _IconExecute = LoadIcon("Execute");
                }
                return _IconExecute;
            }
        }

        private BitmapImage _IconScript;
        public BitmapImage IconScript
        {
            get
            {
                if (_IconScript == null)
                {
                    _IconScript = LoadIcon("Script");
                }
                return _IconScript;
            }
        }

        private BitmapImage _IconWeb;
        public BitmapImage IconWeb
        {
            get
            {
                if (_IconWeb == null)
                {
                    _IconWeb = LoadIcon("Web");
                }
                return _IconWeb;
            }
        }

        private BitmapImage _IconMovie;
        public BitmapImage IconMovie
        {
            get
            {
                if (_IconMovie == null)
                {
                    _IconMovie = LoadIcon("Movie");
                }
                return _IconMovie;
            }
        }

        /// <summary>
        /// Relative resource folder; LoadIcon appends the icon name and ".png".
        /// </summary>
        string _BitmapFileLocation = @"Images/Icon/";

        /// <summary>
        /// Builds a relative URI such as "Images/Icon/Folder.png" and opens it with
        /// Application.GetResourceStream. It then fills a new BitmapImage from that stream, and the
        /// using block disposes the stream once SetSource returns.
        /// </summary>
        public BitmapImage LoadIcon(string BitmapFileName)
        {
            string uristring = _BitmapFileLocation + BitmapFileName + ".png";
            System.Windows.Resources.StreamResourceInfo Info = Application.GetResourceStream(new System.Uri(uristring, UriKind.Relative));
            BitmapImage bitmap = new BitmapImage();
            using (Info.Stream)
            {
                bitmap.SetSource(Info.Stream);
            }
            return bitmap;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the null check skips the call
        /// when nothing has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
