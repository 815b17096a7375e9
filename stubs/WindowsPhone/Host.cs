// Stand-in of the phone's own part, not the real phone: the steps a user takes (launch, tap, let time pass, Back,
// Start and back again, close), shared by stubs/Phone and the tests.
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public static class Host
    {
        internal static Frame Frame;

        public static bool Running { get; private set; }

        public static Page Page => (Page)Frame.Content;

        // Creates the application with an empty dispatcher, raises Launching and opens the start page.
        public static void Launch(Func<Application> create, string startPage)
        {
            Dispatcher.Current = new Dispatcher();
            IsolatedStorageSettings.Forget();
            create();
            PhoneApplicationService.Current.OnLaunching();
            Running = true;
            Frame.Navigate(new Uri(startPage, UriKind.Relative));
            Wait(0);
        }

        public static void Tap(UIElement element)
        {
            if (element.IsHitTestVisible)
                element.Press();
            Wait(0);
        }

        // Lets the milliseconds pass: timers tick, storyboards finish, queued work runs.
        public static void Wait(double milliseconds) => Dispatcher.Current.Run(Dispatcher.Current.Now + milliseconds);

        // The Back key: the previous page, or on the first page the end of the application.
        public static void Back()
        {
            if (!Frame.CanGoBack)
            {
                Close();
                return;
            }
            Frame.GoBack();
            Wait(0);
        }

        // The Start key and back into the application: as after tombstoning, or with the application kept in memory.
        public static void Home(bool tombstone = true)
        {
            Frame.Leave();
            PhoneApplicationService.Current.OnDeactivated();
            IsolatedStorageSettings.ApplicationSettings.Save();
            PhoneApplicationService.Current.OnActivated();
            Frame.Reload(tombstone);
            Wait(0);
        }

        public static void Close()
        {
            PhoneApplicationService.Current.OnClosing();
            IsolatedStorageSettings.ApplicationSettings.Save();
            Running = false;
        }
    }
}
