/*
 * Declares the file operations the browser uses: directory create, enumerate, copy and delete;
 * file copy, move, delete, open and view; and attribute and size access. It also defines the Files
 * record that enumeration returns.
 */
using System.Collections.Generic;


namespace FileSystemIO
{
    /// <summary>
    /// One enumerated entry: its containing directory, name, attribute bitmask and size in bytes,
    /// the same four values FileItemModel takes.
    /// </summary>
    public struct Files
    {
        public string Directory;
        public string Name;
        public uint Attribute;
        public uint Size;
    }

    public interface IFileIO
    {
        bool CreateDirectory(string PathName);
        bool RemoveDirectory(string PathName);
        /// <summary>
        /// Results come back through the out list, one Files value per entry.
        /// </summary>
        void EnumDirectory(string PathName, string FileType, out List<Files> ListFile);
        bool CopyDirectory(string PathName, string NewPathName);
        bool DeleteDirectory(string PathName);
        bool CopyFile(string FileName, string NewFileName);
        bool MoveFile(string FileName, string NewFileName);
        bool DeleteFile(string FileName);
        bool OpenFile(string FileName);
        bool ViewFile(string FileName);
        bool GetFileAttribute(string FileName, out uint Attribute);
        bool SetFileAttributes(string FileName, uint Attribute);
        bool GetFileSize(string FileName, out uint FileSize);
    }
}
