/*
 * Declares the COM interface through which managed code reaches native file, process, registry,
 * provisioning and device-power calls, plus the numeric constants those calls and the item models
 * use. Every method carries PreserveSig, so each returns the native Int32 status instead of having
 * interop turn a failure code into an exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace NativeLib
{
    /// <summary>
    /// As a ComImport interface derived from IUnknown, its methods map to vtable slots in
    /// declaration order. Members must not be reordered, inserted or removed unless the native side
    /// changes to match.
    /// </summary>
    [ComImport, Guid("86D29A06-5622-4E1B-942D-11E8BBB39504"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface INativeInterface
    {
        [PreserveSig]
        Int32 W32CopyFile(String FileName, String NewFileName);
        [PreserveSig]
        Int32 W32MoveFile(String FileName, String NewFileName);
        [PreserveSig]
        Int32 W32DeleteFile(String FileName);
        [PreserveSig]
        Int32 W32GetFileAttributes(String FileName, out UInt32 FileAttributes);
        [PreserveSig]
        Int32 W32SetFileAttributes(String FileName, UInt32 FileAttributes);
        [PreserveSig]
        Int32 W32GetFileSize(String FileName, out UInt32 FileSize);
        [PreserveSig]
        Int32 W32CreateDirectory(String PathName);
        [PreserveSig]
        Int32 W32RemoveDirectory(String PathName);
        /// <summary>
        /// FindFirstFile returns a search handle and the first entry; FindNextFile continues from
        /// that handle, and FindClose releases it once enumeration ends.
        /// </summary>
        [PreserveSig]
        Int32 W32FindFirstFile(String PathName, out IntPtr hFile, out String FileName, out UInt32 FileAttributes, out UInt32 FileSize);
        [PreserveSig]
        Int32 W32FindNextFile(IntPtr hFile, out String FileName, out UInt32 FileAttributes, out UInt32 FileSize);
        [PreserveSig]
        Int32 W32FindClose(IntPtr hFile);
        [PreserveSig]
        Int32 W32CreateProcess(String FileName, String Para);
        [PreserveSig]
        Int32 W32LaunchSessionByUri(String Uri);
        [PreserveSig]
        Int32 W32RegGetDWORD(UInt32 HKey, String SubKey, String ValueName, out UInt32 Value);
        [PreserveSig]
        Int32 W32RegGetString(UInt32 HKey, String SubKey, String ValueName, out String Value);
        [PreserveSig]
        Int32 W32RegSetDWORD(UInt32 HKey, String SubKey, String ValueName, UInt32 Value);
        [PreserveSig]
        Int32 W32RegSetString(UInt32 HKey, String SubKey, String ValueName, String Value);
        [PreserveSig]
        Int32 W32ProvisioningXML(String XmlPath);
        [PreserveSig]
        Int32 W32GetDevicePower(String DeviceName, UInt32 DeviceFlags,out Int32 DeviceState);
        [PreserveSig]
        Int32 W32SetDevicePower(String DeviceName, UInt32 DeviceFlags, Int32 DeviceState);
    }

    /// <summary>
    /// Bit flags combined in one uint. FileItemModel and SearchItemModel test them with a bitwise
    /// AND, so each value must stay a single distinct bit.
    /// </summary>
    public enum FileAttributes : uint
    {
        ReadOnly = 0x00000001,
        Hidden = 0x00000002,
        System = 0x00000004,
        Directory = 0x00000010,
        Archive = 0x00000020,
        InRom = 0x00000040,
        Normal = 0x00000080,
        Compressed = 0x00000800,
        RomModule = 0x00002000,
        Encrypted = 0x00004000,
    }

    /// <summary>
    /// PwrDeviceMaximum is D4 + 1, i.e. 5, one past the last real state.
    /// </summary>
    public enum DeviceStates
    {
        PwrDeviceUnspecified = -1,
        D0 = 0,
        D1 = 1,
        D2 = 2,
        D3 = 3,
        D4 = 4,
        PwrDeviceMaximum = (D4 + 1),
    }


    public enum DeviceFlags : uint
    {
        POWER_NAME = 0x00000001,
        POWER_FORCE = 0x00001000,
        POWER_DUMPDW = 0x00002000,
    }

    /// <summary>
    /// Predefined root-key values starting at 0x80000000, passed as the HKey argument of the
    /// W32Reg* methods.
    /// </summary>
    public enum HKEY : uint
    {
        CLASSES_ROOT = 2147483648,
        CURRENT_USER = 2147483649,
        LOCAL_MACHINE = 2147483650,
        USERS = 2147483651
    }
} // NativeLib
