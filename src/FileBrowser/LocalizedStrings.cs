/*
 * Holds one shared string-resource instance and exposes it through an instance property, so that
 * every page reads the same localized text.
 */
using System.Windows;
using System.Windows.Controls;

namespace FileBrowser {
    /// <summary>
    /// 在应用程序中提供对字符串资源的访问。
    /// </summary>
    public class LocalizedStrings {
        private static Resource res = new Resource();

        public LocalizedStrings() {
        }

        public Resource Resource { get { return res; } }

    }
}
