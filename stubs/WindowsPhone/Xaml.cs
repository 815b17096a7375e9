// Stand-in of Silverlight's XAML loading (System.Windows.Markup), not the real one: it reads a view with System.Xml.Linq,
// makes its elements into objects, sets their properties, hooks their events to the root component and fills the name scope.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        public static object Load(string xaml) => Xaml.Build(null, XElement.Parse(xaml));
    }

    // {Binding Path}: read from the element's inherited DataContext whenever the property is read.
    internal sealed class Binding
    {
        private readonly string path;

        internal Binding(string markup)
        {
            path = markup.Substring("{Binding".Length).Trim(' ', '}').Replace("Path=", "");
        }

        /// <summary>
        /// Only one property of the DataContext is read, looked up by name, so a dotted path or a
        /// missing name gives null, where Silverlight follows dotted paths.
        /// </summary>
        internal object Read(FrameworkElement element)
        {
            object source = element?.DataContext;
            return source?.GetType().GetProperty(path)?.GetValue(source);
        }
    }

    internal static class Xaml
    {
        private static readonly XName Class = XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml");

        // Each view is read once, and left unchanged by the elements built from it.
        private static readonly Dictionary<string, XElement> views = new Dictionary<string, XElement>();

        // "/Crashdown;component/MainPage.xaml" or "/MainPage.xaml" (the application's own): an embedded resource named by file name.
        internal static XElement Read(Uri uri)
        {
            if (views.TryGetValue(uri.OriginalString, out XElement view))
                return view;
            string[] parts = uri.OriginalString.TrimStart('/').Split(";component/");
            Assembly assembly = parts.Length > 1 ? Assembly.Load(parts[0]) : Application.Current.GetType().Assembly;
            using Stream stream = assembly.GetManifestResourceStream(Path.GetFileName(parts.Last()));
            return views[uri.OriginalString] = stream == null ? null : XElement.Load(stream);
        }

        internal static Type ClassOf(Uri uri)
        {
            string name = (string)Read(uri)?.Attribute(Class);
            return name == null ? null : Find(name);
        }

        private static Type Find(string fullName) => AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(fullName)).First(type => type != null);

        internal static object Build(object component, XElement root) => Build(component ?? Create(root), root, component, new Dictionary<string, object>());

        private static object Build(object target, XElement element, object component, Dictionary<string, object> scope)
        {
            if (target is FrameworkElement framework)
                framework.NameScope ??= scope;
            foreach (XAttribute attribute in element.Attributes().Where(attribute => !attribute.IsNamespaceDeclaration && attribute.Name != Class))
            {
                string name = attribute.Name.LocalName;
                if (name == "Name")
                    scope[attribute.Value] = target;
                EventInfo handler = target.GetType().GetEvent(name);
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component,
                        component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
                else
                    Set(target, name, attribute.Value);
            }
            object Child(XElement child) => Build(Create(child), child, component, scope);
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                // A property element is always taken as a collection to add to, so one holding a
                // single value fails the cast, though Silverlight sets it.
                if (parts.Length > 1)
                {
                    IList list = (IList)target.GetType().GetProperty(parts[1]).GetValue(target);
                    foreach (XElement item in child.Elements())
                        list.Add(Child(item));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Child(child));
                else
                    target.GetType().GetProperty("Content").SetValue(target, Child(child));
            }
            return target;
        }

        private static void Set(object target, string name, string text)
        {
            // An attached property is stored under its dotted name and must parse as a double,
            // where Silverlight converts the text to the property's own type.
            if (name.Contains('.'))
            {
                ((DependencyObject)target).Set(double.Parse(text, CultureInfo.InvariantCulture), name);
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            Type type = property.PropertyType;
            if (text.StartsWith("{Binding"))
                ((DependencyObject)target).Set(new Binding(text), name);
            else
                property.SetValue(target, type == typeof(double) ? double.Parse(text, CultureInfo.InvariantCulture)
                    : type == typeof(bool) ? bool.Parse(text)
                    : type.IsEnum ? Enum.Parse(type, text)
                    : type == typeof(Uri) ? new Uri(text, UriKind.RelativeOrAbsolute)
                    : text);
        }

        // The presentation namespace holds the stand-in's System.Windows types; "clr-namespace:N" holds N's.
        private static object Create(XElement element)
        {
            string space = element.Name.NamespaceName, name = element.Name.LocalName;
            Type type = space.StartsWith("clr-namespace:")
                ? Find(space.Substring(14).Split(';')[0] + "." + name)
                : typeof(Xaml).Assembly.GetTypes().First(found => found.IsPublic && found.Name == name && found.Namespace.StartsWith("System.Windows"));
            return Activator.CreateInstance(type);
        }
    }
}
