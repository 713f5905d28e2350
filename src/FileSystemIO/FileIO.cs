/*
 * Carries out file-system operations for the browser pages by calling the native library through
 * INative and turning each native return code into a bool. Single-item operations are one native
 * call each; EnumDirectory walks a find handle to build a list of Files, and CopyDirectory and
 * DeleteDirectory recurse over that list. OpenFile picks how to open a file from its extension:
 * executables and provisioning files are handled directly, and other types are looked up under
 * CLASSES_ROOT to find a handler command. Every instance creates its own Native object, so
 * constructing one registers the COM library again, and a failed registration throws from this
 * constructor.
 */
using System;
using System.Collections.Generic;
using NativeLib;

namespace FileSystemIO
{
    /// <summary>
    /// Wraps the native calls so that each operation returns true or false instead of throwing;
    /// a nonzero native result reports false, and exceptions are only written to the console.
    /// </summary>
    public class FileIO : IFileIO
    {
        public string Message = "";
        public int MessageType = 0;
        public int MessageRet = 0;
        /// <summary>
        /// The native bridge every operation goes through; set once in the constructor.
        /// </summary>
        private INative native;

        public FileIO()
        {
            native = new Native();

            Message = "";
            MessageType = 0;
            MessageRet = 0;
        }

        /// <summary>
        /// Returns false when the native call reports a nonzero code or throws; CopyDirectory then
        /// checks whether the target already exists.
        /// </summary>
        public bool CreateDirectory(string PathName) //创建目录
        {
            try
            {
                if (native.W32CreateDirectory(PathName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        public bool RemoveDirectory(string PathName) //删除目录
        {
            try
            {
                if (native.W32RemoveDirectory(PathName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the entries of PathName that match FileType, in that one directory only and in the
        /// order the native find returns them; each entry records PathName as its directory.
        /// </summary>
        public void EnumDirectory(string PathName, string FileType, out List<Files> ListFile) //枚举目录
        {
            // Only a nonzero handle is closed at the end.
            IntPtr hFile = IntPtr.Zero;

            string FileName = "";
            uint FileAttributes = 0;
            uint FileSize = 0;
            bool Found = true;

            // Assigned before the try so callers get an empty list, not null, when the first
            // lookup fails or throws.
            ListFile = new List<Files>();

            try
            {
                // A nonzero result means nothing matched, so nothing is added and the loop is skipped.
                if (native.W32FindFirstFile(PathName + "\\" + FileType, out hFile, out FileName, out FileAttributes, out FileSize) != 0)
                {
                    Found = false;
                }
                else
                {
                    ListFile.Add(new Files { Directory = PathName, Name = FileName, Attribute = FileAttributes, Size = FileSize });
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                Found = false;
            }

            // The loop ends at the first nonzero result of W32FindNextFile, or when it throws.
            while (Found)
            {
                try
                {
                    if (native.W32FindNextFile(hFile, out FileName, out FileAttributes, out FileSize) != 0)
                    {
                        break;
                    }

                    ListFile.Add(new Files { Directory = PathName, Name = FileName, Attribute = FileAttributes, Size = FileSize });
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    break;
                }
            }

            // The handle is closed whether the loop ended on a nonzero code or after an exception;
            // a failure to close is only logged.
            if (hFile != IntPtr.Zero)
            {
                try
                {
                    native.W32FindClose(hFile);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
        }
        /// <summary>
        /// Copies the tree under PathName into NewPathName depth-first, in enumeration order, and
        /// stops at the first failed copy, leaving whatever was already copied in place.
        /// </summary>
        public bool CopyDirectory(string PathName, string NewPathName) //复制目录
        {
            uint Attribute;

            try
            {
                // CreateDirectory catches its own errors; an existing target folder does not stop
                // the copy, but a target that could not be made does.
                if (!CreateDirectory(NewPathName) && !GetFileAttribute(NewPathName, out Attribute))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            List<Files> ListFile;

            /* 枚举SourceDir下的文件和目录 */

            EnumDirectory(PathName, "*", out ListFile);

            /* 根据复制规则来复制文件或者子目录 */

            foreach (Files FileInfo in ListFile)
            {
                // An entry with the Directory bit recurses and any other entry is copied as a
                // file, e.g. source A holding file x and folder B copies A\x to N\x, then calls
                // CopyDirectory(A\B, N\B).
                if ((FileInfo.Attribute & (uint)FileAttributes.Directory) == 0)
                {
                    if (!CopyFile(PathName + "\\" + FileInfo.Name, NewPathName + "\\" + FileInfo.Name))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!CopyDirectory(PathName + "\\" + FileInfo.Name, NewPathName + "\\" + FileInfo.Name))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the contents depth-first and then the folder itself; the first failure returns
        /// false and leaves the remaining entries, so a failed call can leave the tree partly
        /// deleted.
        /// </summary>
        public bool DeleteDirectory(string PathName) //删除整个目录
        {
            List<Files> ListFile;

            /* 枚举指定目录下的所有的文件和目录 */

            EnumDirectory(PathName, "*", out ListFile);

            /* 删除目录 */

            foreach (Files FileInfo in ListFile)
            {
                if ((FileInfo.Attribute & (uint)FileAttributes.Directory) == 0) //如果不是子目录
                {
                    if (!DeleteFile(PathName + "\\" + FileInfo.Name))
                    {
                        return false;
                    }
                }
                else //如果是子目录
                {
                    if (!DeleteDirectory(PathName + "\\" + FileInfo.Name))
                    {
                        return false;
                    }
                }
            }

            // Reached only when every entry was deleted.
            if (!RemoveDirectory(PathName))
            {
                return false;
            }

            return true;
        }

        public bool CopyFile(string FileName, string NewFileName) //复制文件
        {
            try
            {
                if (native.W32CopyFile(FileName, NewFileName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        public bool MoveFile(string FileName, string NewFileName) //移动文件
        {
            try
            {
                if (native.W32MoveFile(FileName, NewFileName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attributes are reset to Normal before deleting, which clears a read-only flag; the
        /// reset's own result is ignored and only the delete's code decides the return value.
        /// </summary>
        public bool DeleteFile(string FileName) //删除文件
        {
            try
            {
                native.W32SetFileAttributes(FileName, (uint)FileAttributes.Normal);
                if (native.W32DeleteFile(FileName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Chooses a launch method from the text after the last dot; a name with no dot returns
        /// false.
        /// </summary>
        public bool OpenFile(string FileName) //打开文件
        {
            if (FileName.LastIndexOf('.') == -1)
            {
                return false;
            }

            // Substring keeps the dot, e.g. "\a\b.TXT" gives ".TXT", which is lowered before each
            // comparison and registry lookup.
            string Extend = FileName.Substring(FileName.LastIndexOf('.'));

            if (Extend.ToLower() == ".exe") //如果是可执行程序
            {
                try
                {
                    // Runs the file itself with an empty argument string.
                    if (native.W32CreateProcess(FileName, "") != 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    return false;
                }

                return true;
            }

            if (Extend.ToLower() == ".provxml") //如果是配置
            {
                try
                {
                    // Hands the file to the native provisioning call.
                    if (native.W32ProvisioningXML(FileName) != 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    return false;
                }

                return true;
            }

            string SubKey;

            try
            {
                // The first lookup reads the default value (empty value name) of the extension's
                // key, which names a file type; the second reads that type's Shell\Open\Command
                // default and reuses SubKey to hold the command string.
                if (native.W32RegGetString((uint)HKEY.CLASSES_ROOT, Extend.ToLower(), "", out SubKey) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            try
            {
                if (native.W32RegGetString((uint)HKEY.CLASSES_ROOT, SubKey + "\\Shell\\Open\\Command", "", out SubKey) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            if (SubKey.StartsWith("app://")) //如果是应用
            {
                try
                {
                    string app = SubKey.Substring(0, SubKey.IndexOf("%s"));
                    if (native.W32LaunchSessionByUri(app + FileName) != 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    return false;
                }
            }
            else if (SubKey.IndexOf(".exe") != -1) //如果是可执行文件
            {
                try
                {
                    // The program is everything before the last space of the command and the file
                    // path is appended in quotes, e.g. "\Windows\view.exe %1" runs
                    // "\Windows\view.exe" with command line "\Windows\view.exe "\a.txt""; with no
                    // space Substring throws and the catch returns false.
                    if (native.W32CreateProcess(SubKey.Substring(0, SubKey.LastIndexOf(' ')), SubKey.Substring(0, SubKey.LastIndexOf(' ')) + " \"" + FileName + "\"") != 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                    return false;
                }
            }
            else
            {
                // A command that is neither an app URI nor an executable opens nothing.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens any file in one fixed app by appending the path, as it is, after CmdLine= in the
        /// launch URI.
        /// </summary>
        public bool ViewFile(string FileName) //查看文件
        {
            try
            {
                if (native.W32LaunchSessionByUri("app://5B04B775-356B-4AA0-AAF8-6491FFEA5617/Default?CmdLine=" + FileName) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On a nonzero code Attribute holds whatever the native call wrote; it is set to 0 only
        /// when the call throws.
        /// </summary>
        public bool GetFileAttribute(string FileName, out uint Attribute) //获取文件属性
        {
            try
            {
                if (native.W32GetFileAttributes(FileName, out Attribute) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);

                Attribute = 0;
                return false;
            }

            return true;
        }

        public bool SetFileAttributes(string FileName, uint Attribute) //设置文件属性
        {
            try
            {
                if (native.W32SetFileAttributes(FileName, Attribute) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// As with GetFileAttribute, FileSize is the native value on a nonzero code and 0 only
        /// after an exception.
        /// </summary>
        public bool GetFileSize(string FileName, out uint FileSize) //获取文件大小
        {
            try
            {
                if (native.W32GetFileSize(FileName, out FileSize) != 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);

                FileSize = 0;
                return false;
            }

            return true;
        }
    }
}
