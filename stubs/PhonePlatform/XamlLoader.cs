// Stand-in for the XAML parser of Silverlight for Windows Phone 7: builds the element tree of a
// page or application from its .xaml, embedded in the app's assembly by stubs/PhonePlatform/Xaml.targets.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static XElement Read(Assembly assembly, string path)
        {
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("No XAML " + path + " in " + assembly.GetName().Name);
                }
                return XElement.Load(stream);
            }
        }

        /// <summary>
        /// Creates the page whose XAML is at path in the application's assembly, from its x:Class.
        /// </summary>
        public static object CreatePage(string path)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            string className = Read(assembly, path.TrimStart('/')).Attribute(X + "Class").Value;
            return Activator.CreateInstance(assembly.GetType(className, true));
        }

        public static object Create(XElement element, object component)
        {
            Type type = ResolveType(element.Name);
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate { Content = element.Elements().First() };
            }
            object created = Activator.CreateInstance(type);
            Apply(created, element, component);
            return created;
        }

        /// <summary>
        /// Sets the element's attributes and children on target. Events go to the component's
        /// handlers and x:Name into its name scope. Theme resources, attached properties and the
        /// layout and drawing properties this stand-in does not have are passed over.
        /// </summary>
        public static void Apply(object target, XElement element, object component)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name.Namespace == X)
                {
                    if (name == "Name" && target is FrameworkElement named)
                    {
                        named.Name = value;
                        (component as FrameworkElement)?.RegisterName(value, target);
                    }
                    continue;
                }
                // Attached properties and {StaticResource} values are passed over here, whereas
                // the Silverlight parser sets the former and looks the latter up in the resources.
                if (name.Contains('.') || value.StartsWith("{StaticResource"))
                {
                    continue;
                }
                EventInfo eventInfo = type.GetEvent(name);
                if (eventInfo != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo property = type.GetProperty(name);
                // An attribute that names no property of the target is skipped silently, whereas
                // the Silverlight parser fails to load such XAML.
                if (property == null)
                {
                    continue;
                }
                // Everything after {Binding is taken whole as the path of a one-way binding,
                // whereas the Silverlight Binding extension also reads settings such as Mode and
                // Converter.
                if (value.StartsWith("{Binding"))
                {
                    ((FrameworkElement)target).SetBinding(property, value.Substring(8).TrimEnd('}').Trim());
                }
                else
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    PropertyInfo property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    foreach (XElement value in property == null ? Enumerable.Empty<XElement>() : child.Elements())
                    {
                        SetContent(target, property, Create(value, component));
                    }
                }
                else
                {
                    ContentPropertyAttribute content = type.GetCustomAttribute<ContentPropertyAttribute>(true);
                    SetContent(target, type.GetProperty(content.Name), Create(child, component));
                }
            }
        }

        private static void SetContent(object target, PropertyInfo property, object value)
        {
            if (property.GetValue(target) is IList list)
            {
                list.Add(value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }

        private static object Convert(string value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            // Text becomes a value only through Convert.ChangeType in the invariant culture,
            // without the type converters the Silverlight parser applies.
            return type == typeof(object) ? value : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static Type ResolveType(XName name)
        {
            // The assembly= part of a clr-namespace is ignored, and the type is looked for in
            // every assembly already loaded.
            string[] namespaces = name.NamespaceName == Presentation
                ? new[] { "System.Windows.Controls", "System.Windows" }
                : new[] { name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] };
            foreach (string ns in namespaces)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(ns + "." + name.LocalName);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            throw new InvalidOperationException("Unknown XAML element " + name);
        }
    }
}
