// Stand-in of the Windows Phone 7.1 Silverlight runtime (System.Windows), not the real one:
// the property store, the element tree, the application and its message box, with only the members that Crashdown uses.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();
        internal readonly string Name;
        internal readonly object Default;

        internal DependencyProperty(string name, object fallback)
        {
            Name = name;
            Default = fallback;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Dispatcher Dispatcher => Dispatcher.Current;

        public object GetValue(DependencyProperty property) => Get(property.Default, property.Name);

        public void SetValue(DependencyProperty property, object value) => Set(value, property.Name);

        /// <summary>
        /// For a property set to a {Binding}, this stub returns the stored Binding object itself,
        /// where Silverlight gives a BindingExpression.
        /// </summary>
        public object ReadLocalValue(DependencyProperty property) => values.TryGetValue(property.Name, out object value) ? value : DependencyProperty.UnsetValue;

        // A value set under the property's name; a {Binding} is read from the DataContext each time.
        protected internal T Get<T>(T fallback = default, [CallerMemberName] string name = null)
        {
            if (!values.TryGetValue(name, out object value))
                return fallback;
            if (value is Binding binding)
                value = binding.Read(this as FrameworkElement);
            return value is T typed ? typed : value == null ? fallback : (T)Convert.ChangeType(value, typeof(T));
        }

        protected internal void Set(object value, [CallerMemberName] string name = null) => values[name] = value;
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject
    {
        public UIElement Parent { get; internal set; }

        public Visibility Visibility { get => Get<Visibility>(); set => Set(value); }

        public Transform RenderTransform { get => Get<Transform>(); set => Set(value); }

        public bool IsHitTestVisible { get => Get(true); set => Set(value); }

        public event MouseButtonEventHandler MouseLeftButtonDown;

        /// <summary>
        /// In Windows Phone 7.1, Tap is an EventHandler&lt;GestureEventArgs&gt;, but this stub
        /// raises it as a RoutedEventHandler with plain RoutedEventArgs.
        /// </summary>
        public event RoutedEventHandler Tap;

        // The elements below this one: a panel's children, a control's content.
        public virtual IEnumerable<UIElement> ChildElements() => new UIElement[0];

        internal T Adopt<T>(T child)
        {
            if (child is UIElement element)
                element.Parent = this;
            return child;
        }

        // A finger on this element: MouseLeftButtonDown and Tap rise through its ancestors, then the button under it is clicked.
        internal void Press()
        {
            for (UIElement element = this; element != null; element = element.Parent)
                element.MouseLeftButtonDown?.Invoke(element, new MouseButtonEventArgs());
            for (UIElement element = this; element != null; element = element.Parent)
                element.Tap?.Invoke(element, new RoutedEventArgs());
            for (UIElement element = this; element != null; element = element.Parent)
            {
                if (element is ButtonBase button)
                {
                    button.OnClick();
                    return;
                }
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;

        public string Name { get => Get<string>(); set => Set(value); }

        public double Width { get => Get(double.NaN); set => Set(value); }

        public double Height { get => Get(double.NaN); set => Set(value); }

        public object Tag { get => Get<object>(); set => Set(value); }

        public Thickness Margin { get => Get<Thickness>(); set => Set(value); }

        public object DataContext
        {
            get => ReadLocalValue(DataContextProperty) is var value && value != DependencyProperty.UnsetValue ? value : (Parent as FrameworkElement)?.DataContext;
            set => Set(value);
        }

        private static readonly DependencyProperty DataContextProperty = new DependencyProperty(nameof(DataContext), null);

        public object FindName(string name) => NameScope != null && NameScope.TryGetValue(name, out object found) ? found : null;
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double uniformLength)
        {
            Left = Top = Right = Bottom = uniformLength;
        }
    }

    public struct Point
    {
        public double X, Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Size
    {
        public double Width, Height;
    }

    public struct Duration
    {
        public static readonly Duration Automatic = default;

        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
            HasTimeSpan = true;
        }

        public bool HasTimeSpan { get; }

        public TimeSpan TimeSpan { get; }

        public static implicit operator Duration(TimeSpan timeSpan) => new Duration(timeSpan);
    }

    public sealed class PropertyPath
    {
        internal readonly DependencyProperty Property;

        public PropertyPath(object parameter)
        {
            Property = (DependencyProperty)parameter;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Build(component, Xaml.Read(resourceLocator));

        /// <summary>
        /// These arguments carry no exception, unlike Silverlight's, whose ExceptionObject holds
        /// the thrown one, so a handler here can only set Handled, which is then returned.
        /// </summary>
        internal bool Handle()
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>
        /// The caption and text go to the console and OK comes back at once, even for OKCancel,
        /// where Silverlight shows a dialog and waits for a user who may choose Cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[message] " + caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
