// Stand-in for the phone's native COM component (NativeLib.dll) and the device under it. The folder
// named by FILEBROWSER_DEVICE (./phone without it) stands for the phone: its root/ is the phone's
// "\", and beside root/, out of the app's reach, the stand-in keeps the attribute bits a Linux file
// can't carry (attributes) and the registry (registry.reg). Programs it would start on a phone are
// only printed to Console.Out. Every call returns 0 or a nonzero HRESULT and never throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Entry = (string Name, uint Attributes, uint Size);

namespace NativeLib
{
    class CNativeLib : INativeInterface
    {
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int FileNotFound = unchecked((int)0x80070002);
        private const int PathNotFound = unchecked((int)0x80070003);
        private const int AccessDenied = unchecked((int)0x80070005);
        private const int InvalidHandle = unchecked((int)0x80070006);
        private const int InvalidData = unchecked((int)0x8007000D);
        private const int NoMoreFiles = unchecked((int)0x80070012);
        private const int InvalidArg = unchecked((int)0x80070057);
        private const int DirNotEmpty = unchecked((int)0x80070091);
        private const int AlreadyExists = unchecked((int)0x800700B7);

        // The bits a Linux file can't carry; the stand-in keeps them in its attributes file.
        private const uint KeptBits = (uint)(FileAttributes.Archive | FileAttributes.Hidden | FileAttributes.System
            | FileAttributes.InRom | FileAttributes.Compressed | FileAttributes.RomModule | FileAttributes.Encrypted);

        private static readonly string[] m_Hives = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };
        // @="text", "Name"="text" or "Name"=dword:0000000a, with \\ and \" escaped in the strings.
        private static readonly Regex m_RegValue = new Regex("^(@|\"((?:[^\"\\\\]|\\\\.)*)\")=(?:\"((?:[^\"\\\\]|\\\\.)*)\"|dword:([0-9A-Fa-f]{1,8}))$");
        private static readonly Entry m_NoEntry = ("", 0, 0);

        // One lock for all instances, because they share the device's files.
        private static readonly object m_Lock = new object();
        private static readonly Dictionary<string, int> m_Power = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private readonly string m_Root;
        private readonly string m_AttributeFile;
        private readonly string m_RegistryFile;
        private readonly Dictionary<IntPtr, Queue<Entry>> m_Searches = new Dictionary<IntPtr, Queue<Entry>>();
        private long m_NextHandle = 1;

        public CNativeLib()
        {
            string device = Environment.GetEnvironmentVariable("FILEBROWSER_DEVICE");
            device = Path.GetFullPath(string.IsNullOrEmpty(device) ? "phone" : device);
            m_Root = Path.Combine(device, "root");
            m_AttributeFile = Path.Combine(device, "attributes");
            m_RegistryFile = Path.Combine(device, "registry.reg");
            Run(() => Directory.CreateDirectory(m_Root));
        }

        // Copying a file onto another replaces it, unless that one is read-only.
        public int W32CopyFile(string FileName, string NewFileName)
        {
            return Run(() =>
            {
                string source = Map(FileName), target = Map(NewFileName);
                Require(File.Exists(source), FileNotFound);
                Require(source != target && !Directory.Exists(target) && !IsReadOnlyFile(target), AccessDenied);
                File.Copy(source, target, true);
                CarryKept(FileName, NewFileName, false);
            });
        }

        // Moves a file (replacing one that isn't read-only) or a folder (onto nothing existing).
        public int W32MoveFile(string FileName, string NewFileName)
        {
            return Run(() =>
            {
                string source = Map(FileName), target = Map(NewFileName);
                bool isFolder = Directory.Exists(source);
                Require(isFolder || File.Exists(source), FileNotFound);
                Require(!Directory.Exists(target) && !(isFolder && File.Exists(target)), AlreadyExists);
                Require(source == target || !IsReadOnlyFile(target), AccessDenied);
                if (isFolder)
                {
                    Directory.Move(source, target);
                }
                else
                {
                    File.Move(source, target, true);
                }
                CarryKept(FileName, NewFileName, true);
            });
        }

        public int W32DeleteFile(string FileName)
        {
            return Run(() =>
            {
                string file = Map(FileName);
                Require(!Directory.Exists(file), AccessDenied);
                Require(File.Exists(file), FileNotFound);
                Require(!IsReadOnlyFile(file), AccessDenied);
                File.Delete(file);
                ForgetKept(FileName);
            });
        }

        public int W32GetFileAttributes(string FileName, out uint FileAttributes)
        {
            return Get(() => Attributes(Existing(FileName), Key(FileName), LoadKept()), 0u, out FileAttributes);
        }

        // A file's ReadOnly goes to the file itself, a folder's with the other bits it can't carry to
        // the attributes file; Directory and Normal are never stored, so Normal alone clears all.
        public int W32SetFileAttributes(string FileName, uint FileAttributes)
        {
            return Run(() =>
            {
                string file = Existing(FileName);
                uint keptBits = File.Exists(file) ? KeptBits : KeptBits | (uint)NativeLib.FileAttributes.ReadOnly;
                if (File.Exists(file))
                {
                    bool readOnly = (FileAttributes & (uint)NativeLib.FileAttributes.ReadOnly) != 0;
                    File.SetAttributes(file, readOnly ? System.IO.FileAttributes.ReadOnly : System.IO.FileAttributes.Normal);
                }
                EditKept(kept => kept[Key(FileName)] = FileAttributes & keptBits);
            });
        }

        // A folder reports size 0, as in a listing.
        public int W32GetFileSize(string FileName, out uint FileSize)
        {
            return Get(() => Size(Existing(FileName)), 0u, out FileSize);
        }

        public int W32CreateDirectory(string PathName)
        {
            return Run(() =>
            {
                string folder = Map(PathName);
                Require(!File.Exists(folder) && !Directory.Exists(folder), AlreadyExists);
                Require(Directory.Exists(Path.GetDirectoryName(folder)), PathNotFound);
                Directory.CreateDirectory(folder);
                ForgetKept(PathName);
            });
        }

        public int W32RemoveDirectory(string PathName)
        {
            return Run(() =>
            {
                string folder = Map(PathName);
                Require(Directory.Exists(folder), PathNotFound);
                Require(!Directory.EnumerateFileSystemEntries(folder).Any(), DirNotEmpty);
                Directory.Delete(folder);
                ForgetKept(PathName);
            });
        }

        // PathName is "folder\pattern". All matches are read at once, in ordinal name order, and
        // handed out one per call; hFile stays IntPtr.Zero when nothing matches.
        public int W32FindFirstFile(string PathName, out IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize)
        {
            (IntPtr Handle, Entry First) found;
            int result = Get(() => FindFirst(PathName), (IntPtr.Zero, m_NoEntry), out found);
            hFile = found.Handle;
            (FileName, FileAttributes, FileSize) = found.First;
            return result;
        }

        public int W32FindNextFile(IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize)
        {
            int result = Get(() =>
            {
                Require(m_Searches.ContainsKey(hFile), InvalidHandle);
                Require(m_Searches[hFile].TryDequeue(out Entry entry), NoMoreFiles);
                return entry;
            }, m_NoEntry, out Entry next);
            (FileName, FileAttributes, FileSize) = next;
            return result;
        }

        public int W32FindClose(IntPtr hFile)
        {
            return Run(() => Require(m_Searches.Remove(hFile), InvalidHandle));
        }

        public int W32CreateProcess(string FileName, string Para)
        {
            return Run(() => Print(File.Exists(Map(FileName)), "CreateProcess: " + FileName + (string.IsNullOrEmpty(Para) ? "" : " " + Para)));
        }

        public int W32LaunchSessionByUri(string Uri)
        {
            return Run(() => Print(!string.IsNullOrEmpty(Uri), "LaunchSessionByUri: " + Uri));
        }

        public int W32ProvisioningXML(string XmlPath)
        {
            return Run(() => Print(File.Exists(Map(XmlPath)), "ProvisioningXML: " + XmlPath));
        }

        public int W32RegGetDWORD(uint HKey, string SubKey, string ValueName, out uint Value)
        {
            return Get(() => (uint)RegGet(HKey, SubKey, ValueName, typeof(uint)), 0u, out Value);
        }

        public int W32RegGetString(uint HKey, string SubKey, string ValueName, out string Value)
        {
            return Get(() => (string)RegGet(HKey, SubKey, ValueName, typeof(string)), "", out Value);
        }

        public int W32RegSetDWORD(uint HKey, string SubKey, string ValueName, uint Value)
        {
            return Run(() => RegSet(HKey, SubKey, ValueName, Value));
        }

        public int W32RegSetString(uint HKey, string SubKey, string ValueName, string Value)
        {
            return Run(() => RegSet(HKey, SubKey, ValueName, Value ?? ""));
        }

        // The state read back is the one last set for the device name (without regard to case).
        public int W32GetDevicePower(string DeviceName, uint DeviceFlags, out int DeviceState)
        {
            return Get(() => m_Power.TryGetValue(DeviceName, out int state) ? state : throw Failure(FileNotFound), 0, out DeviceState);
        }

        public int W32SetDevicePower(string DeviceName, uint DeviceFlags, int DeviceState)
        {
            return Run(() => m_Power[DeviceName] = DeviceState);
        }

        // Runs one call under the lock: 0 when it ends, else the HRESULT of what it threw.
        private static int Run(Action Body)
        {
            try
            {
                lock (m_Lock)
                {
                    Body();
                }
                return 0;
            }
            catch (Exception e)
            {
                return e.HResult != 0 ? e.HResult : E_FAIL;
            }
        }

        // Runs a call that gives back a value; Value is Failed when the call fails.
        private static int Get<T>(Func<T> Body, T Failed, out T Value)
        {
            T value = Failed;
            int result = Run(() => value = Body());
            Value = result == 0 ? value : Failed;
            return result;
        }

        private static Exception Failure(int Code)
        {
            return new IOException("Failed: 0x" + Code.ToString("X8"), Code);
        }

        private static void Require(bool Ok, int Code)
        {
            if (!Ok)
            {
                throw Failure(Code);
            }
        }

        // Prints what would be started on a phone, if it is there to start.
        private static void Print(bool Found, string Line)
        {
            Require(Found, FileNotFound);
            Console.WriteLine(Line);
        }

        private (IntPtr Handle, Entry First) FindFirst(string PathName)
        {
            string folderName = PathName.Substring(0, Math.Max(PathName.LastIndexOf('\\'), 0));
            string folder = Map(folderName, true);
            Regex pattern = Pattern(PathName.Substring(PathName.LastIndexOf('\\') + 1));
            Require(Directory.Exists(folder), PathNotFound);
            Dictionary<string, uint> kept = LoadKept();
            Queue<Entry> entries = new Queue<Entry>();
            IEnumerable<string> names = Directory.EnumerateFileSystemEntries(folder).Select(f => Path.GetFileName(f));
            foreach (string name in names.Where(n => pattern.IsMatch(n)).OrderBy(n => n, StringComparer.Ordinal))
            {
                string file = Path.Combine(folder, name);
                entries.Enqueue((name, Attributes(file, Key(folderName + "\\" + name), kept), Size(file)));
            }
            Require(entries.TryDequeue(out Entry first), FileNotFound);
            IntPtr handle = new IntPtr(m_NextHandle++);
            m_Searches[handle] = entries;
            return (handle, first);
        }

        // The names in a phone path; "." and ".." are refused so that nothing outside root/ is reached.
        private static string[] Parts(string PhonePath)
        {
            string[] parts = PhonePath.Split('\\', StringSplitOptions.RemoveEmptyEntries);
            Require(!parts.Any(p => p == "." || p == ".." || p.Contains('/') || p.Contains('\0')), InvalidArg);
            return parts;
        }

        // The Linux path of a phone path; only a search may name the root itself.
        private string Map(string PhonePath, bool RootAllowed = false)
        {
            string[] parts = Parts(PhonePath);
            Require(parts.Length > 0 || RootAllowed, InvalidArg);
            return Path.Combine(m_Root, Path.Combine(parts));
        }

        // The Linux path of a file or folder that must exist.
        private string Existing(string PhonePath)
        {
            string path = Map(PhonePath);
            Require(File.Exists(path) || Directory.Exists(path), FileNotFound);
            return path;
        }

        // The name a file is kept under in the attributes file, e.g. "\Storage\a.txt".
        private static string Key(string PhonePath)
        {
            return "\\" + string.Join("\\", Parts(PhonePath));
        }

        private static bool IsWithin(string Key, string Folder)
        {
            return Key == Folder || Key.StartsWith(Folder + "\\", StringComparison.Ordinal);
        }

        private static bool IsReadOnlyFile(string FullPath)
        {
            return File.Exists(FullPath) && (File.GetAttributes(FullPath) & System.IO.FileAttributes.ReadOnly) != 0;
        }

        private static uint Size(string FullPath)
        {
            return File.Exists(FullPath) ? (uint)Math.Min(new FileInfo(FullPath).Length, uint.MaxValue) : 0;
        }

        private static uint Attributes(string FullPath, string Key, Dictionary<string, uint> Kept)
        {
            uint attributes = Directory.Exists(FullPath) ? (uint)FileAttributes.Directory : IsReadOnlyFile(FullPath) ? (uint)FileAttributes.ReadOnly : 0;
            attributes |= Kept.GetValueOrDefault(Key);
            return attributes == 0 ? (uint)FileAttributes.Normal : attributes;
        }

        // * and ? without regard to case; "*.*" matches every name, also one without a dot.
        private static Regex Pattern(string Pattern)
        {
            string regex = Regex.Escape(Pattern == "*.*" ? "*" : Pattern).Replace("\\*", ".*").Replace("\\?", ".");
            return new Regex("^" + regex + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
        }

        // The attributes file has one line per file with kept bits: the bits in hex, a space, the key.
        private Dictionary<string, uint> LoadKept()
        {
            Dictionary<string, uint> kept = new Dictionary<string, uint>(StringComparer.Ordinal);
            foreach (string line in File.Exists(m_AttributeFile) ? File.ReadAllLines(m_AttributeFile) : new string[0])
            {
                int space = line.IndexOf(' ');
                if (space > 0)
                {
                    kept[line.Substring(space + 1)] = Convert.ToUInt32(line.Substring(0, space), 16);
                }
            }
            return kept;
        }

        private void EditKept(Action<Dictionary<string, uint>> Edit)
        {
            Dictionary<string, uint> kept = LoadKept();
            Edit(kept);
            IEnumerable<KeyValuePair<string, uint>> lines = kept.Where(k => k.Value != 0).OrderBy(k => k.Key, StringComparer.Ordinal);
            File.WriteAllLines(m_AttributeFile, lines.Select(k => k.Value.ToString("x8") + " " + k.Key));
        }

        // Forgets the bits of a file or folder and of everything in it.
        private void ForgetKept(string PhonePath)
        {
            string key = Key(PhonePath);
            EditKept(kept => kept.Keys.Where(k => IsWithin(k, key)).ToList().ForEach(k => kept.Remove(k)));
        }

        // Gives the target the bits of the source and of everything in it; a move takes them off the source.
        private void CarryKept(string From, string To, bool Move)
        {
            string from = Key(From), to = Key(To);
            List<KeyValuePair<string, uint>> carried = LoadKept().Where(k => IsWithin(k.Key, from)).ToList();
            if (Move)
            {
                ForgetKept(From);
            }
            ForgetKept(To);
            EditKept(kept => carried.ForEach(k => kept[to + k.Key.Substring(from.Length)] = k.Value));
        }

        // The key's name in the .reg file, e.g. "HKEY_CLASSES_ROOT\.txt".
        private static string KeyName(uint HKey, string SubKey)
        {
            Require(HKey >= (uint)HKEY.CLASSES_ROOT && HKey <= (uint)HKEY.USERS, InvalidHandle);
            string sub = (SubKey ?? "").Trim('\\');
            return m_Hives[HKey - (uint)HKEY.CLASSES_ROOT] + (sub == "" ? "" : "\\" + sub);
        }

        private object RegGet(uint HKey, string SubKey, string ValueName, Type Type)
        {
            Dictionary<string, object> values;
            object value = null;
            Require(LoadRegistry().TryGetValue(KeyName(HKey, SubKey), out values) && values.TryGetValue(ValueName ?? "", out value), FileNotFound);
            Require(value.GetType() == Type, InvalidData);
            return value;
        }

        // Sets the value and writes the whole registry back, keys and values sorted.
        private void RegSet(uint HKey, string SubKey, string ValueName, object Value)
        {
            Require((SubKey + ValueName + Value).IndexOfAny(new[] { '\r', '\n' }) < 0, InvalidArg);
            Dictionary<string, Dictionary<string, object>> registry = LoadRegistry();
            ValuesOf(registry, KeyName(HKey, SubKey))[ValueName ?? ""] = Value;
            StringBuilder text = new StringBuilder("Windows Registry Editor Version 5.00\n");
            foreach (KeyValuePair<string, Dictionary<string, object>> key in registry.OrderBy(k => k.Key, StringComparer.OrdinalIgnoreCase))
            {
                text.Append("\n[" + key.Key + "]\n");
                foreach (KeyValuePair<string, object> value in key.Value.OrderBy(v => v.Key, StringComparer.OrdinalIgnoreCase))
                {
                    string data = value.Value is uint ? "dword:" + ((uint)value.Value).ToString("x8") : Quote((string)value.Value);
                    text.Append((value.Key == "" ? "@" : Quote(value.Key)) + "=" + data + "\n");
                }
            }
            File.WriteAllText(m_RegistryFile, text.ToString());
        }

        // Reads the .reg file into keys of named values (a string or a uint), all names without
        // regard to case.
        private Dictionary<string, Dictionary<string, object>> LoadRegistry()
        {
            Dictionary<string, Dictionary<string, object>> registry = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, object> values = null;
            foreach (string line in File.Exists(m_RegistryFile) ? File.ReadAllLines(m_RegistryFile) : new string[0])
            {
                Match value = m_RegValue.Match(line);
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    values = ValuesOf(registry, line.Substring(1, line.Length - 2));
                }
                else if (value.Success && values != null)
                {
                    string name = value.Groups[1].Value == "@" ? "" : Regex.Unescape(value.Groups[2].Value);
                    values[name] = value.Groups[4].Success ? (object)Convert.ToUInt32(value.Groups[4].Value, 16) : Regex.Unescape(value.Groups[3].Value);
                }
            }
            return registry;
        }

        private static Dictionary<string, object> ValuesOf(Dictionary<string, Dictionary<string, object>> Registry, string Key)
        {
            Registry.TryAdd(Key, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
            return Registry[Key];
        }

        private static string Quote(string Text)
        {
            return "\"" + Text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
