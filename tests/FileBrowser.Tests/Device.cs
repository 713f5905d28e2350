using System;
using System.IO;
using Xunit;

// Every test points FILEBROWSER_DEVICE at a device folder of its own, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileBrowser.Tests
{
    /// <summary>
    /// Makes an empty device folder (its root/ is the phone's "\") and points the stand-ins at it.
    /// </summary>
    static class Device
    {
        public static string Make()
        {
            string folder = Path.Combine(Path.GetTempPath(), "filebrowser-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "root"));
            Environment.SetEnvironmentVariable("FILEBROWSER_DEVICE", folder);
            return folder;
        }
    }
}
