/*
 * Repeats the methods of INativeInterface with the same names, parameters and Int32 results, as a
 * public interface without COM attributes.
 */
namespace NativeLib
{
    /// <summary>
    /// Signatures use C# keywords (string, uint, int) where INativeInterface uses the System type
    /// names. These are the same types, so an object implementing both can forward each call
    /// unchanged.
    /// </summary>
    public interface INative
    {
        System.Int32 W32CopyFile(string FileName, string NewFileName);
        System.Int32 W32MoveFile(string FileName, string NewFileName);
        System.Int32 W32DeleteFile(string FileName);
        System.Int32 W32GetFileAttributes(string FileName, out uint FileAttributes);
        System.Int32 W32SetFileAttributes(string FileName, uint FileAttributes);
        System.Int32 W32GetFileSize(string FileName, out uint FileSize);
        System.Int32 W32CreateDirectory(string PathName);
        System.Int32 W32RemoveDirectory(string PathName);
        /// <summary>
        /// Enumeration uses the handle protocol: the handle from W32FindFirstFile is passed to
        /// W32FindNextFile for each further entry, then released with W32FindClose.
        /// </summary>
        System.Int32 W32FindFirstFile(string PathName, out System.IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize);
        System.Int32 W32FindNextFile(System.IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize);
        System.Int32 W32FindClose(System.IntPtr hFile);
        System.Int32 W32CreateProcess(string FileName, string Para);
        System.Int32 W32LaunchSessionByUri(string Uri);
        /// <summary>
        /// HKey takes an HKEY enum value cast to uint. Values are read through out parameters and
        /// written as either a DWORD or a string.
        /// </summary>
        System.Int32 W32RegGetDWORD(uint HKey, string SubKey, string ValueName, out uint Value);
        System.Int32 W32RegGetString(uint HKey, string SubKey, string ValueName, out string Value);
        System.Int32 W32RegSetDWORD(uint HKey, string SubKey, string ValueName, uint Value);
        System.Int32 W32RegSetString(uint HKey, string SubKey, string ValueName, string Value);
        System.Int32 W32ProvisioningXML(string XmlPath);
        System.Int32 W32GetDevicePower(string DeviceName, uint DeviceFlags, out int DeviceState);
        System.Int32 W32SetDevicePower(string DeviceName, uint DeviceFlags, int DeviceState);
    } // INative
} // NativeLib
