/*
 * Checks Native's registry and device power calls by writing a value and reading it back, each
 * test on its own device folder made before the Native field and deleted in Dispose. Every call
 * returns an int status where 0 means success, and the asserts check it before looking at the out
 * values. Some reads go through a new Native, so stored values must not be tied to one instance.
 */
using System;
using System.IO;
using NativeLib;
using Xunit;

namespace FileBrowser.Tests
{
    /// <summary>
    /// The registry and device power calls of NativeLib.Native, on a fresh device each.
    /// </summary>
    public class NativeTests : IDisposable
    {
        private const uint Root = (uint)HKEY.CLASSES_ROOT;
        private readonly string m_Device = Device.Make();
        private readonly Native m_Native = new Native();

        public void Dispose()
        {
            Directory.Delete(m_Device, true);
        }

        [Fact]
        public void RegistryStringIsReadBack()
        {
            // Quotes and backslashes in the value must come back unchanged through a separate
            // Native.
            Assert.Equal(0, m_Native.W32RegSetString(Root, ".txt", "", "txt \"file\" \\x"));
            Assert.Equal(0, new Native().W32RegGetString(Root, ".txt", "", out string value));
            Assert.Equal("txt \"file\" \\x", value);
        }

        [Fact]
        public void RegistryDwordIsReadBack()
        {
            Assert.Equal(0, m_Native.W32RegSetDWORD((uint)HKEY.CURRENT_USER, "Software\\App", "Count", 10));
            Assert.Equal(0, m_Native.W32RegGetDWORD((uint)HKEY.CURRENT_USER, "Software\\App", "Count", out uint value));
            Assert.Equal(10u, value);
        }

        [Fact]
        public void RegistryMissingValueFails()
        {
            Assert.Equal(0, m_Native.W32RegSetString(Root, ".txt", "", "txtfile"));
            // The key exists but the value name does not, so the status is non-zero.
            Assert.NotEqual(0, m_Native.W32RegGetString(Root, ".txt", "Missing", out _));
        }

        [Fact]
        public void RegistryKeyIgnoresCase()
        {
            Assert.Equal(0, m_Native.W32RegSetString(Root, "TxtFile\\Shell", "", "open"));
            // Both parts of the key path are matched without regard to case.
            Assert.Equal(0, m_Native.W32RegGetString(Root, "txtfile\\SHELL", "", out string value));
            Assert.Equal("open", value);
        }

        [Fact]
        public void DevicePowerIsReadBack()
        {
            // The power state set for a device name is read back as the same D2 value.
            Assert.Equal(0, m_Native.W32SetDevicePower("BKL1:", (uint)DeviceFlags.POWER_NAME, (int)DeviceStates.D2));
            Assert.Equal(0, m_Native.W32GetDevicePower("BKL1:", (uint)DeviceFlags.POWER_NAME, out int state));
            Assert.Equal((int)DeviceStates.D2, state);
        }
    }
}
