/*
 * Exercises FileIO against a temporary device folder, checking both its return values and what
 * ends up on disk under that folder's root. Each test instance builds its own device with
 * Device.Make in a field initializer, and Dispose deletes it afterwards. Put and Phone turn the
 * phone's names into Linux paths for setting up files and checking results. Printed captures the
 * line a launch writes to Console.Out. Associate registers an extension's class and open command
 * through Native so that OpenFile has an association to follow.
 */
using System;
using System.IO;
using System.Linq;
using FileSystemIO;
using NativeLib;
using Xunit;

namespace FileBrowser.Tests
{
    /// <summary>
    /// Each test gets a fresh device and a FileIO made as the app makes it.
    /// </summary>
    public class FileIOTests : IDisposable
    {
        /// <summary>
        /// Field initializers run in declaration order, so FILEBROWSER_DEVICE already names this
        /// test's folder when m_IO below is constructed.
        /// </summary>
        private readonly string m_Device = Device.Make();
        private readonly FileIO m_IO = new FileIO();

        public void Dispose()
        {
            // Recursive, so the whole device folder goes along with whatever the test left in it.
            Directory.Delete(m_Device, true);
        }

        // Makes a file on the device; Name is relative to the phone's "\", with / between folders.
        private string Put(string Name, string Text = "x")
        {
            string path = Phone(Name);
            // Parent folders are made first so a nested name such as "d/e/f.txt" can be written in
            // one call; existing folders are left as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, Text);
            return path;
        }

        // The Linux path of a name on the device.
        private string Phone(string Name)
        {
            // Phone("") gives the root folder itself, which MoveFileRenames lists.
            return Path.Combine(m_Device, "root", Name);
        }

        // What the action prints to Console.Out.
        private static string Printed(Action Action)
        {
            // Console.Out is swapped only while the action runs and is restored in finally, so a
            // failing assertion inside the action still leaves later output on the real console.
            StringWriter writer = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(writer);
            try
            {
                Action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return writer.ToString();
        }

        private void Associate(string Extension, string Class, string Command)
        {
            Native native = new Native();
            // An association takes two default values: the extension key names a class, and that
            // class's Shell\Open\Command holds the command; 0 is the success status these calls
            // return.
            Assert.Equal(0, native.W32RegSetString((uint)HKEY.CLASSES_ROOT, Extension, "", Class));
            Assert.Equal(0, native.W32RegSetString((uint)HKEY.CLASSES_ROOT, Class + "\\Shell\\Open\\Command", "", Command));
        }

        [Fact]
        public void CreateDirectoryMakesFolder()
        {
            // Phone paths start with a backslash from the root, so "\a" becomes root/a on disk.
            Assert.True(m_IO.CreateDirectory("\\a"));
            Assert.True(Directory.Exists(Phone("a")));
        }

        [Fact]
        public void CreateDirectoryFailsOnExistingName()
        {
            Put("a");
            // Put makes a file named a, so an existing file name also blocks making a folder of
            // that name.
            Assert.False(m_IO.CreateDirectory("\\a"));
        }

        [Fact]
        public void EnumDirectoryListsRootInNameOrder()
        {
            Put("b.doc");
            Put("a.txt");
            Directory.CreateDirectory(Phone("c"));
            // An empty folder string lists the root; folders and files are sorted together by
            // name, so c is third and its Attribute is the Directory bit alone.
            m_IO.EnumDirectory("", "*", out var list);
            Assert.Equal(new[] { "a.txt", "b.doc", "c" }, list.Select(f => f.Name));
            Assert.Equal((uint)NativeLib.FileAttributes.Directory, list[2].Attribute);
        }

        [Fact]
        public void EnumDirectoryMatchesPatternWithoutCase()
        {
            Put("s/a.txt");
            Put("s/b.doc");
            // "*.TXT" still matches a.txt, so the pattern ignores case, while b.doc is left out.
            m_IO.EnumDirectory("\\s", "*.TXT", out var list);
            Assert.Equal("a.txt", Assert.Single(list).Name);
        }

        [Fact]
        public void EnumDirectoryWithNoMatchIsEmpty()
        {
            Put("a.txt");
            // No match yields an empty list rather than null.
            m_IO.EnumDirectory("", "*.doc", out var list);
            Assert.Empty(list);
        }

        [Fact]
        public void CopyFileCopies()
        {
            Put("a.txt", "hello");
            Assert.True(m_IO.CopyFile("\\a.txt", "\\b.txt"));
            Assert.Equal("hello", File.ReadAllText(Phone("b.txt")));
        }

        [Fact]
        public void CopyFileOfMissingSourceFails()
        {
            // A failed copy must not leave a target file behind.
            Assert.False(m_IO.CopyFile("\\missing.txt", "\\b.txt"));
            Assert.False(File.Exists(Phone("b.txt")));
        }

        [Fact]
        public void CopyDirectoryCopiesTree()
        {
            Put("d/e/f.txt", "deep");
            // The copy is recursive: the nested folder e and its file arrive under the new name n.
            Assert.True(m_IO.CopyDirectory("\\d", "\\n"));
            Assert.Equal("deep", File.ReadAllText(Phone("n/e/f.txt")));
        }

        [Fact]
        public void CopyDirectoryFailsWhenTheTargetCannotBeMade()
        {
            Directory.CreateDirectory(Phone("d"));
            // The target's parent \missing does not exist, and CopyDirectory reports false instead
            // of making it.
            Assert.False(m_IO.CopyDirectory("\\d", "\\missing\\n"));
        }

        [Fact]
        public void MoveFileMovesToFolder()
        {
            Put("a.txt");
            Directory.CreateDirectory(Phone("s"));
            // The target is a full path including the file name, not just the destination folder.
            Assert.True(m_IO.MoveFile("\\a.txt", "\\s\\a.txt"));
            Assert.False(File.Exists(Phone("a.txt")));
            Assert.True(File.Exists(Phone("s/a.txt")));
        }

        [Fact]
        public void MoveFileRenames()
        {
            Put("a.txt");
            Assert.True(m_IO.MoveFile("\\a.txt", "\\b.txt"));
            // GetFiles lists files only, and b.txt must be the only one left at the root.
            Assert.Equal(new[] { "b.txt" }, Directory.GetFiles(Phone("")).Select(Path.GetFileName));
        }

        [Fact]
        public void DeleteFileDeletesReadOnlyFile()
        {
            Put("a.txt");
            // DeleteFile must succeed even after the ReadOnly attribute has been set through
            // FileIO.
            Assert.True(m_IO.SetFileAttributes("\\a.txt", (uint)NativeLib.FileAttributes.ReadOnly));
            Assert.True(m_IO.DeleteFile("\\a.txt"));
            Assert.False(File.Exists(Phone("a.txt")));
        }

        [Fact]
        public void DeleteDirectoryDeletesTree()
        {
            Put("d/e/f.txt");
            Put("d/g.txt");
            // DeleteDirectory removes a folder together with nested folders and files, unlike
            // RemoveDirectory below.
            Assert.True(m_IO.DeleteDirectory("\\d"));
            Assert.False(Directory.Exists(Phone("d")));
        }

        [Fact]
        public void RemoveDirectoryFailsOnNonEmptyFolder()
        {
            Put("d/f.txt");
            // RemoveDirectory takes only an empty folder; on failure the contents stay.
            Assert.False(m_IO.RemoveDirectory("\\d"));
            Assert.True(File.Exists(Phone("d/f.txt")));
        }

        [Fact]
        public void AttributesSetAreReadBackAlsoByNewFileIO()
        {
            Put("a.txt");
            uint bits = (uint)(NativeLib.FileAttributes.Hidden | NativeLib.FileAttributes.Archive);
            Assert.True(m_IO.SetFileAttributes("\\a.txt", bits));
            Assert.True(m_IO.GetFileAttribute("\\a.txt", out uint read));
            Assert.Equal(bits, read);
            // A second FileIO reads the same bits, so attributes outlive the instance that set
            // them.
            Assert.True(new FileIO().GetFileAttribute("\\a.txt", out uint again));
            Assert.Equal(bits, again);
        }

        [Fact]
        public void FolderKeepsReadOnlyAndHiddenForNewFileIO()
        {
            Directory.CreateDirectory(Phone("d"));
            uint bits = (uint)(NativeLib.FileAttributes.ReadOnly | NativeLib.FileAttributes.Hidden);
            Assert.True(m_IO.SetFileAttributes("\\d", bits));
            Assert.True(new FileIO().GetFileAttribute("\\d", out uint read));
            // Reading a folder adds the Directory bit: ReadOnly|Hidden comes back as
            // ReadOnly|Hidden|Directory.
            Assert.Equal(bits | (uint)NativeLib.FileAttributes.Directory, read);
        }

        [Fact]
        public void GetFileSizeGivesLength()
        {
            Put("a.txt", "12345");
            // The size is a byte count: "12345" is written as 5 bytes.
            Assert.True(m_IO.GetFileSize("\\a.txt", out uint size));
            Assert.Equal(5u, size);
        }

        [Fact]
        public void OpenFileStartsExe()
        {
            Put("Windows/app.exe");
            // The launch is seen as one line on Console.Out; an .exe goes to CreateProcess with
            // its phone path unchanged.
            string printed = Printed(() => Assert.True(m_IO.OpenFile("\\Windows\\app.exe")));
            Assert.Equal("CreateProcess: \\Windows\\app.exe", printed.Trim());
        }

        [Fact]
        public void OpenFileRunsProvisioningXml()
        {
            Put("a.provxml");
            string printed = Printed(() => Assert.True(m_IO.OpenFile("\\a.provxml")));
            // A .provxml file is handed to ProvisioningXML instead of being run.
            Assert.Equal("ProvisioningXML: \\a.provxml", printed.Trim());
        }

        [Fact]
        public void OpenFileLaunchesAssociatedApp()
        {
            Put("a.txt");
            Associate(".txt", "txtfile", "app://X/_default?file=%s");
            string printed = Printed(() => Assert.True(m_IO.OpenFile("\\a.txt")));
            Assert.Equal("LaunchSessionByUri: app://X/_default?file=\\a.txt", printed.Trim());
        }

        [Fact]
        public void OpenFileStartsAssociatedExe()
        {
            Put("a.doc");
            Put("Windows/viewer.exe");
            Associate(".doc", "docfile", "\\Windows\\viewer.exe %1");
            string printed = Printed(() => Assert.True(m_IO.OpenFile("\\a.doc")));
            // A plain command runs its program through CreateProcess with %1 turned into the
            // quoted path, so only the prefix and the quoted path are checked.
            Assert.StartsWith("CreateProcess: \\Windows\\viewer.exe ", printed);
            Assert.Contains("\"\\a.doc\"", printed);
        }

        [Fact]
        public void OpenFileFailsWithoutProgram()
        {
            Put("a.xyz");
            Put("noext");
            Put("a.htm");
            Associate(".htm", "htmfile", "notepad %1");
            // False for a missing .exe, for an association whose program notepad is not on the
            // device, for an extension with no association, and for a name without an extension.
            Assert.False(m_IO.OpenFile("\\missing.exe"));
            Assert.False(m_IO.OpenFile("\\a.htm"));
            Assert.False(m_IO.OpenFile("\\a.xyz"));
            Assert.False(m_IO.OpenFile("\\noext"));
        }

        [Fact]
        public void ViewFileLaunchesViewer()
        {
            Put("a.txt");
            string printed = Printed(() => Assert.True(m_IO.ViewFile("\\a.txt")));
            // With no association registered, ViewFile launches this fixed app URI with the phone
            // path after CmdLine=.
            Assert.Equal("LaunchSessionByUri: app://5B04B775-356B-4AA0-AAF8-6491FFEA5617/Default?CmdLine=\\a.txt", printed.Trim());
        }
    }
}
