// Stand-in for Microsoft.Phone.InteropServices.ComBridge of the Windows Phone 7 platform. There is
// no COM here: the native component's class is compiled into NativeLib, so registering it
// always succeeds.
using System;

namespace Microsoft.Phone.InteropServices
{
    public static class ComBridge
    {
        /// <summary>
        /// Returns 0 (registered).
        /// </summary>
        public static uint RegisterComDll(string componentName, Guid classId)
        {
            return 0;
        }
    }
}
