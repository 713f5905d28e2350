/*
 * Exposes the native library's file, process, registry, provisioning and device-power calls
 * through INative. The constructor registers NativeLib.dll with ComBridge under the id in
 * m_ComGuid and only then creates the COM object, so registration must succeed before any call can
 * be made; a nonzero registration result throws. Each method forwards its arguments unchanged to
 * the COM interface and returns its int result, so the meaning of codes comes from the native
 * side; FileIO treats zero as success.
 */
using System;
using Microsoft.Phone.InteropServices;

namespace NativeLib
{
	public class Native : INative
	{
		/// <summary>
		/// The id handed to ComBridge together with the DLL name when registering.
		/// </summary>
		private const string m_ComGuid = "194A1FFC-A0D2-4EF7-B830-65BE8BA75526";
		/// <summary>
		/// The COM object every method forwards to; set once in the constructor.
		/// </summary>
		private INativeInterface m_Native;

		public Native()
		{
			// ComBridge reports success as 0; any other value aborts construction before the COM
			// object is created.
			if (ComBridge.RegisterComDll("NativeLib.dll", new Guid(Native.m_ComGuid)) != 0U)
			{
				throw new Exception("Register COM Dll Fail.");
			}
			// Creating CNativeLib relies on the registration above and is cast to the interface
			// all calls go through.
			this.m_Native = (INativeInterface)new CNativeLib();
		}

		public int W32CopyFile(string FileName, string NewFileName)
		{
			return this.m_Native.W32CopyFile(FileName, NewFileName);
		}

		public int W32MoveFile(string FileName, string NewFileName)
		{
			return this.m_Native.W32MoveFile(FileName, NewFileName);
		}

		public int W32GetFileAttributes(string FileName, out uint FileAttributes)
		{
			return this.m_Native.W32GetFileAttributes(FileName, out FileAttributes);
		}

		public int W32SetFileAttributes(string FileName, uint FileAttributes)
		{
			return this.m_Native.W32SetFileAttributes(FileName, FileAttributes);
		}

		public int W32GetFileSize(string FileName, out uint FileSize)
		{
			return this.m_Native.W32GetFileSize(FileName, out FileSize);
		}

		public int W32DeleteFile(string FileName)
		{
			return this.m_Native.W32DeleteFile(FileName);
		}

		public int W32CreateDirectory(string PathName)
		{
			return this.m_Native.W32CreateDirectory(PathName);
		}

		public int W32RemoveDirectory(string PathName)
		{
			return this.m_Native.W32RemoveDirectory(PathName);
		}

		/// <summary>
		/// Returns the find handle in hFile for later W32FindNextFile and W32FindClose calls, along
		/// with the first match's name, attributes and size.
		/// </summary>
		public int W32FindFirstFile(string PathName, out IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize)
		{
			return this.m_Native.W32FindFirstFile(PathName, out hFile, out FileName, out FileAttributes, out FileSize);
		}

		public int W32FindNextFile(IntPtr hFile, out string FileName, out uint FileAttributes, out uint FileSize)
		{
			return this.m_Native.W32FindNextFile(hFile, out FileName, out FileAttributes, out FileSize);
		}

		public int W32FindClose(IntPtr hFile)
		{
			return this.m_Native.W32FindClose(hFile);
		}

		public int W32CreateProcess(string FileName, string Para)
		{
			return this.m_Native.W32CreateProcess(FileName, Para);
		}

		public int W32LaunchSessionByUri(string Uri)
		{
			return this.m_Native.W32LaunchSessionByUri(Uri);
		}

		/// <summary>
		/// Registry calls take the root key as a uint; FileIO passes an HKEY value cast to uint.
		/// </summary>
		public int W32RegGetDWORD(uint HKey, string SubKey, string ValueName, out uint Value)
		{
			return this.m_Native.W32RegGetDWORD(HKey, SubKey, ValueName, out Value);
		}

		public int W32RegGetString(uint HKey, string SubKey, string ValueName, out string Value)
		{
			return this.m_Native.W32RegGetString(HKey, SubKey, ValueName, out Value);
		}

		public int W32RegSetDWORD(uint HKey, string SubKey, string ValueName, uint Value)
		{
			return this.m_Native.W32RegSetDWORD(HKey, SubKey, ValueName, Value);
		}

		public int W32RegSetString(uint HKey, string SubKey, string ValueName, string Value)
		{
			return this.m_Native.W32RegSetString(HKey, SubKey, ValueName, Value);
		}

		public int W32ProvisioningXML(string XmlPath)
		{
			return this.m_Native.W32ProvisioningXML(XmlPath);
		}

		/// <summary>
		/// The device state is passed as an int in both the get and set calls.
		/// </summary>
		public int W32GetDevicePower(string DeviceName, uint DeviceFlags, out int DeviceState)
		{
			return this.m_Native.W32GetDevicePower(DeviceName, DeviceFlags, out DeviceState);
		}

		public int W32SetDevicePower(string DeviceName, uint DeviceFlags, int DeviceState)
		{
			return this.m_Native.W32SetDevicePower(DeviceName, DeviceFlags, DeviceState);
		}
	}
}
