// Stand-in of the Windows Phone 7.1 navigation, input and phone types (System.Windows.Navigation, System.Windows.Input,
// Microsoft.Phone.*), not the real ones: with only the members that Crashdown uses.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly Frame frame;

        internal NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source) => frame.Navigate(source);

        public void GoBack() => frame.GoBack();
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; }

        public Uri Uri { get; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public Uri Uri { get; internal set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
    }

    public class PhoneApplicationFrame : Frame
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        /// <summary>
        /// A plain in-memory dictionary, so values come back after Host.Home as the same objects
        /// and need not be serializable. The phone, unlike this stub, serializes State when it
        /// tombstones the application.
        /// </summary>
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void OnLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void OnActivated() => Activated?.Invoke(this, new ActivatedEventArgs());

        internal void OnDeactivated() => Deactivated?.Invoke(this, new DeactivatedEventArgs());

        internal void OnClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Has no IsApplicationInstancePreserved, which the phone's ActivatedEventArgs carries, so an
    /// Activated handler cannot tell a kept instance from a tombstoned one.
    /// </summary>
    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    // A store stand-in: it shows which marketplace page would open; nothing is bought.
    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show() => Console.WriteLine("[marketplace] " + ContentIdentifier);
    }
}

namespace System.Windows.Automation
{
    // Stand-in types that let the generated parts' usings of these namespaces compile; Crashdown uses nothing in them.
    public static class AutomationProperties
    {
    }
}

namespace System.Windows.Automation.Peers
{
    public abstract class AutomationPeer
    {
    }
}

namespace System.Windows.Automation.Provider
{
    public interface IRawElementProviderSimple
    {
    }
}

namespace System.Windows.Ink
{
    public sealed class Stroke
    {
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
    }
}

namespace System.Windows.Resources
{
    public sealed class StreamResourceInfo
    {
    }
}
