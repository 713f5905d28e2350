/*
 * Drives the whole app through Shell, which takes text commands such as tap, button, menu, type,
 * click and back and renders the current page as text through Screen. Message box text goes to the
 * shared output writer, and each test passes just the answers its boxes need. Launches are checked
 * on Console.Out through CaptureConsole, and file results are checked on disk under root. In these
 * tests button 1 opens, 2 goes up, 3 refreshes and 4 searches; menu 1 views, 2 copies, 3 cuts, 4
 * pastes, 5 deletes, 6 renames, 7 makes a folder, 8 shows properties, 9 switches to multi-select
 * and 10 shows About.
 */
using System;
using System.IO;
using FileSystemIO;
using NativeLib;
using PhoneShell;
using System.Windows.Controls;
using Xunit;
using FileAttributes = NativeLib.FileAttributes;

namespace FileBrowser.Tests
{
    /// <summary>
    /// Drives the app through the phone shell on a device holding \Storage\Music, \Storage\a.txt
    /// and \b.txt. The root lists "1  Storage" and "2  b.txt"; \Storage lists Music, then a.txt.
    /// </summary>
    public class ShellTests : IDisposable
    {
        /// <summary>
        /// Made in a field initializer, so FILEBROWSER_DEVICE is set before the constructor fills
        /// the root.
        /// </summary>
        private readonly string device = Device.Make();
        private readonly string root;
        private readonly StringWriter output = new StringWriter();

        public ShellTests()
        {
            root = Path.Combine(device, "root");
            // Creating Music also creates Storage above it.
            Directory.CreateDirectory(Path.Combine(root, "Storage", "Music"));
            File.WriteAllText(Path.Combine(root, "Storage", "a.txt"), "abc");
            File.WriteAllText(Path.Combine(root, "b.txt"), "b");
        }

        public void Dispose()
        {
            Directory.Delete(device, true);
        }

        /// <summary>
        /// Starts the app; answers are the user's answers to the message boxes, in order.
        /// </summary>
        private Shell Start(params string[] answers)
        {
            // The answers are joined with newlines, giving one answer per line.
            Shell shell = new Shell(new StringReader(string.Join("\n", answers)), output);
            shell.Start();
            return shell;
        }

        private static Shell Do(Shell shell, params string[] commands)
        {
            foreach (string command in commands)
            {
                shell.Execute(command);
            }
            return shell;
        }

        private static StringWriter CaptureConsole()
        {
            StringWriter console = new StringWriter();
            // Redirects Console.Out for the rest of the test so the app's launch lines can be read
            // back.
            Console.SetOut(console);
            return console;
        }

        [Fact]
        public void Browse_OpensFoldersWithASecondTapAndWithOpen_GoesUp_Refreshes()
        {
            // A first tap only selects, shown by * after the row number; a second tap on the
            // selected folder opens it.
            Shell shell = Do(Start(), "tap 1");
            Assert.Contains("1* Storage", shell.Screen());
            Do(shell, "tap 1");
            Assert.Contains("2  a.txt", shell.Screen());
            // Button 2 goes back up to the root.
            Do(shell, "button 2");
            Assert.Contains("2  b.txt", shell.Screen());
            // Button 1 opens the selected folder.
            Do(shell, "tap 1", "button 1");
            Assert.Contains("1  Music", shell.Screen());
            File.WriteAllText(Path.Combine(root, "Storage", "c.txt"), "");
            // Refresh picks up c.txt, made outside the app, as row 3 after Music and a.txt.
            Do(shell, "button 3");
            Assert.Contains("3  c.txt", shell.Screen());
        }

        [Fact]
        public void OpenFile_StartsTheExtensionsAssociation()
        {
            Native native = new Native();
            native.W32RegSetString((uint)HKEY.CLASSES_ROOT, ".txt", "", "txtfile");
            // A URI command, so the launch shows the file path substituted for %s.
            native.W32RegSetString((uint)HKEY.CLASSES_ROOT, "txtfile\\Shell\\Open\\Command", "", "app://viewer/_default?file=%s");
            StringWriter console = CaptureConsole();
            Do(Start(), "tap 2", "button 1");
            Assert.Contains("app://viewer/_default?file=\\b.txt", console.ToString());
            // A working launch shows no failure box.
            Assert.DoesNotContain(Resource.OpenFailed, output.ToString());
        }

        [Fact]
        public void OpenFile_WithNoAssociation_SaysItFailed()
        {
            // The single "ok" answers the failure box.
            Do(Start("ok"), "tap 2", "button 1");
            Assert.Contains(Resource.OpenFailed, output.ToString());
        }

        [Fact]
        public void View_LaunchesTheViewerOnTheFile()
        {
            StringWriter console = CaptureConsole();
            Do(Start(), "tap 2", "menu 1");
            Assert.Contains("Default?CmdLine=\\b.txt", console.ToString());
        }

        [Fact]
        public void CopyAndPaste_CopiesTheFileIntoTheFolderShown()
        {
            // b.txt is copied, two taps open Storage and the paste lands it as row 3 there, while
            // the source stays at the root.
            Shell shell = Do(Start(), "tap 2", "menu 2", "tap 1", "tap 1", "menu 4");
            Assert.Equal("b", File.ReadAllText(Path.Combine(root, "Storage", "b.txt")));
            Assert.True(File.Exists(Path.Combine(root, "b.txt")));
            Assert.Contains("3  b.txt", shell.Screen());
        }

        [Fact]
        public void CopyAndPaste_AFileDeletedBeforeThePasteIsNotListed()
        {
            // b.txt is copied and then deleted with "ok" confirming, before the paste into
            // Storage.
            Shell shell = Do(Start("ok"), "tap 2", "menu 2", "tap 2", "menu 5", "tap 1", "tap 1", "menu 4");
            Assert.DoesNotContain("b.txt", shell.Screen());
        }

        [Fact]
        public void CutAndPaste_MovesAFileAndAFolder()
        {
            // In multi-select both Music and a.txt are picked and cut, then pasted at the root,
            // which must leave Storage empty.
            Shell shell = Do(Start(), "tap 1", "tap 1", "menu 9", "tap 1", "tap 2", "menu 3", "button 2", "menu 4");
            Assert.True(Directory.Exists(Path.Combine(root, "Music")));
            Assert.True(File.Exists(Path.Combine(root, "a.txt")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(root, "Storage")));
            Assert.Contains("a.txt", shell.Screen());
        }

        [Fact]
        public void CutAndPaste_AFolderThatCannotBeCopiedOverKeepsItsFiles()
        {
            File.WriteAllText(Path.Combine(root, "Storage", "Music", "c.txt"), "new");
            Directory.CreateDirectory(Path.Combine(root, "Music"));
            File.WriteAllText(Path.Combine(root, "Music", "c.txt"), "old");
            new FileIO().SetFileAttributes("\\Music\\c.txt", (uint)FileAttributes.ReadOnly);
            // The read-only c.txt in the existing \Music blocks copying over it; "ok" answers the
            // resulting box, and the cut source must keep its file.
            Do(Start("ok"), "tap 2", "tap 2", "tap 1", "menu 3", "button 2", "menu 4");
            Assert.Equal("new", File.ReadAllText(Path.Combine(root, "Storage", "Music", "c.txt")));
        }

        [Fact]
        public void PasteOverAnExistingName_ReplacesOnlyWhenAnsweredOK()
        {
            string target = Path.Combine(root, "Storage", "b.txt");
            File.WriteAllText(target, "old");
            // "cancel" answers the first paste's replace prompt, which keeps "old"; "ok" answers
            // the second.
            Shell shell = Do(Start("cancel", "ok"), "tap 2", "menu 2", "tap 1", "tap 1", "menu 4");
            // The prompt names the item on a new line after the question.
            Assert.Contains(Resource.ReplaceConfirm + Environment.NewLine + "b.txt", output.ToString());
            Assert.Equal("old", File.ReadAllText(target));
            Do(shell, "menu 4");
            Assert.Equal("b", File.ReadAllText(target));
        }

        [Fact]
        public void Delete_OneItem_ThenSeveralInMultiSelectMode()
        {
            // The first "ok" confirms deleting b.txt; the second confirms the multi-item delete
            // later.
            Shell shell = Do(Start("ok", "ok"), "tap 2", "menu 5");
            Assert.Contains(string.Format(Resource.DeleteConfirm, "b.txt", Resource.File), output.ToString());
            Assert.False(File.Exists(Path.Combine(root, "b.txt")));
            // With b.txt gone, two taps open Storage, and one prompt lists every picked name on
            // its own line.
            Do(shell, "tap 1", "tap 1", "menu 9", "tap 1", "tap 2", "menu 5");
            Assert.Contains(Resource.DeleteFollowingConfirm + Environment.NewLine + "Music" + Environment.NewLine + "a.txt", output.ToString());
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(root, "Storage")));
        }

        [Fact]
        public void Rename_RenamesTheSelectedItem()
        {
            // Renaming to Storage, a name already in use, leaves b.txt in place and selected.
            Shell shell = Do(Start(), "tap 2", "menu 6", "type TextBox Storage", "click OKButton");
            Assert.Contains("2* b.txt", shell.Screen());
            Do(shell, "menu 6", "type TextBox c.txt", "click OKButton");
            Assert.True(File.Exists(Path.Combine(root, "c.txt")));
            Assert.False(File.Exists(Path.Combine(root, "b.txt")));
            Assert.Contains("2* c.txt", shell.Screen());
        }

        [Fact]
        public void NewFolder_IgnoresAnEmptyName_RefusesAnExistingOne_MakesANewOne()
        {
            // An empty name is ignored without a message; the two oks answer the boxes for names
            // that fail, and a failed name stays in the box.
            Shell shell = Do(Start("ok", "ok"), "menu 7", "type TextBox", "click OKButton");
            Assert.Contains("TextBox: []", shell.Screen());
            Do(shell, "type TextBox Storage", "click OKButton");
            Assert.Contains(Resource.NewFolderFailed, output.ToString());
            Assert.Contains("TextBox: [Storage]", shell.Screen());
            Do(shell, "type TextBox x\\y", "click OKButton");
            Assert.Contains("TextBox: [x\\y]", shell.Screen());
            Do(shell, "type TextBox New", "click OKButton");
            Assert.True(Directory.Exists(Path.Combine(root, "New")));
            // The new folder appears as row 3, after the rows already listed, and selected.
            Assert.Contains("3* New", shell.Screen());
        }

        [Fact]
        public void Properties_DoneWritesTheFlags_CancelDoesNot()
        {
            // Clicking HiddenCheck toggles it, and button 1 writes the flags.
            Shell shell = Do(Start(), "tap 2", "menu 8", "click HiddenCheck", "button 1");
            uint attribute;
            new FileIO().GetFileAttribute("\\b.txt", out attribute);
            Assert.Equal((uint)FileAttributes.Hidden, attribute & (uint)FileAttributes.Hidden);
            // The ReadOnly toggle is dropped by button 2, which also returns to MainPage.
            Do(shell, "menu 8", "click ReadOnlyCheck", "button 2");
            new FileIO().GetFileAttribute("\\b.txt", out attribute);
            Assert.Equal(0u, attribute & (uint)FileAttributes.ReadOnly);
            Assert.Equal("MainPage", shell.Page.GetType().Name);
        }

        [Fact]
        public void Search_AFileResultSelectsTheFile_AFolderResultOpensTheFolder()
        {
            // Matching ignores case, and a file result leads back to its folder with the file
            // selected, row 2 at the root.
            Shell shell = Do(Start(), "button 4", "type SearchTextBox *.TXT", "click DoneButton");
            Assert.Contains("1  b.txt", shell.Screen());
            Do(shell, "tap 1");
            Assert.Contains("2* b.txt", shell.Screen());
            // A folder result opens the folder: "stor*" finds Storage, whose row 2 is a.txt.
            Do(shell, "button 4", "type SearchTextBox stor*", "click DoneButton", "tap 1");
            Assert.Contains("2  a.txt", shell.Screen());
        }

        [Fact]
        public void About_ShowsTheVersion()
        {
            Do(Start("ok"), "menu 10");
            Assert.Contains("FileBrowser Version 1.0.0.0 Beta", output.ToString());
        }

        [Fact]
        public void Back_ClosesTheTextPanel_ThenLeaves_AndTheNextStartOpensTheSameFolder()
        {
            // Back first closes the new-folder text panel without leaving the app.
            Shell shell = Do(Start(), "menu 7", "back");
            Assert.False(shell.Closed);
            Assert.DoesNotContain("TextBox:", shell.Screen());
            // A back from \Storage closes the app, and a fresh Start opens \Storage again.
            Do(shell, "tap 1", "tap 1", "back");
            Assert.True(shell.Closed);
            Assert.Contains("2  a.txt", Start().Screen());
        }

        [Fact]
        public void Details_ShowTypeSizeAndFlags_AndDoneWithoutAChangeKeepsThem()
        {
            new FileIO().SetFileAttributes("\\b.txt", (uint)(FileAttributes.Hidden | FileAttributes.Archive));
            // The type is the capitalised extension before the word for file, the one-byte b.txt
            // shows as "1 B", and check boxes render as [x] or [ ].
            Shell shell = Do(Start(), "tap 2", "menu 8");
            string screen = shell.Screen();
            Assert.Contains("TXT " + Resource.File, screen);
            Assert.Contains("1 B", screen);
            Assert.Contains("HiddenCheck: [x]", screen);
            Assert.Contains("ArchiveCheck: [x]", screen);
            Assert.Contains("SystemCheck: [ ]", screen);
            // Done with nothing changed must write the same bits back.
            Do(shell, "button 1");
            uint attribute;
            new FileIO().GetFileAttribute("\\b.txt", out attribute);
            Assert.Equal((uint)(FileAttributes.Hidden | FileAttributes.Archive), attribute);
        }

        [Fact]
        public void MainList_EachRowShowsItsItemsIcon()
        {
            // Each row template is instantiated and bound by hand to check that its first child
            // image shows the item's Icon object itself.
            ListBox list = (ListBox)Start().Page.FindName("MainListBox");
            foreach (FileItemModel item in list.ItemsSource)
            {
                Panel row = (Panel)list.ItemTemplate.LoadContent();
                row.DataContext = item;
                Assert.Same(item.Icon, ((Image)row.Children[0]).Source);
            }
        }

        [Fact]
        public void MainPage_ShowsTheFolderItLists()
        {
            // The current folder shows on a line of its own, with a trailing backslash.
            Assert.Contains(Environment.NewLine + "\\Storage\\" + Environment.NewLine, Do(Start(), "tap 1", "tap 1").Screen());
        }

        [Fact]
        public void NewFolder_AfterARenameLeftUnchanged_CanBeMade()
        {
            // A rename panel left with back must not stop the next new folder from being made.
            Do(Start(), "tap 2", "menu 6", "back", "menu 7", "type TextBox New", "click OKButton");
            Assert.True(Directory.Exists(Path.Combine(root, "New")));
        }

        [Fact]
        public void View_IsOffWhenTheSelectionMovesFromAFileToAFolder()
        {
            Shell shell = Do(Start(), "tap 2");
            // View is menu item 1, enabled for a file and marked disabled once a folder is
            // selected.
            Assert.Contains("1 " + Resource.View + " |", shell.Screen());
            Do(shell, "tap 1");
            Assert.Contains("1 " + Resource.View + " (disabled)", shell.Screen());
        }
    }
}
