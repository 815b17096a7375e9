/*
 * Sets up the application. The constructor hooks the unhandled-exception handler and then builds
 * the phone frame, which becomes the root visual only after its first navigation. Lifecycle
 * handlers restore game statistics and keep the sound master volume in the application settings
 * under the "mute" key. That value is read on launch and activation and written on deactivation
 * and closing. Trailing static helpers wrap string formatting, tag reading, storyboard targeting
 * and duration building.
 */
namespace Crashdown
{
    using System;
    using System.Diagnostics;
    using System.IO.IsolatedStorage;
    using System.Resources;
    using System.Windows;
    using System.Windows.Media.Animation;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Microsoft.Xna.Framework.Audio;

    public partial class App : Application
    {
        /// <summary>
        /// Guards InitializePhoneApplication, so a repeat call keeps the existing frame and
        /// handlers instead of building a second frame.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            this.UnhandledException += this.Application_UnhandledException;
            {
                this.InitializeComponent();
                this.InitializePhoneApplication();
            }
        }

        /// <summary>
        /// Restores statistics first, then the volume. The stored value is cast straight to float,
        /// which holds because every write in this class stores MasterVolume, a float. When no
        /// entry exists, the volume defaults to 1 and that default is saved so later reads find it.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Game.Instance().RestoreStatistics();
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (settings.Contains("mute"))
            {
                SoundEffect.MasterVolume = (float)settings["mute"];
            }
            else
            {
                SoundEffect.MasterVolume = 1f;
                settings.Add("mute", SoundEffect.MasterVolume);
            }
        }

        /// <summary>
        /// Runs the same steps as Application_Launching, so both entry paths leave statistics and
        /// volume loaded.
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            Game.Instance().RestoreStatistics();
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (settings.Contains("mute"))
            {
                SoundEffect.MasterVolume = (float)settings["mute"];
            }
            else
            {
                SoundEffect.MasterVolume = 1f;
                settings.Add("mute", SoundEffect.MasterVolume);
            }
        }

        /// <summary>
        /// Saves the current master volume with the indexer, which adds or overwrites the entry, so
        /// the next launch or activation reads back the same level.
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings["mute"] = SoundEffect.MasterVolume;
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings["mute"] = SoundEffect.MasterVolume;
        }

        /// <summary>
        /// Breaks into an attached debugger; with none attached, the failure is left to the frame's
        /// own handling.
        /// </summary>
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
            {
                return;
            }

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs on the frame's first completed navigation. It makes the frame the root visual and
        /// then unsubscribes itself, so later navigations do not touch RootVisual again.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
            {
                RootVisual = RootFrame;
            }

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        internal static string FormatString(string format, object value, int key1, int key2)
        {
            return string.Format(format, value);
        }

        internal static object GetTag(FrameworkElement element, int key1, int key2)
        {
            return element.Tag;
        }

        internal static void SetStoryboardTarget(Timeline timeline, PropertyPath path, int key1, int key2)
        {
            Storyboard.SetTargetProperty(timeline, path);
        }

        internal static Duration ToDuration(TimeSpan timeSpan, int key1, int key2)
        {
            return new Duration(timeSpan);
        }
    }
}
