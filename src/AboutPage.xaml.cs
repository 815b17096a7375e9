/*
 * Sets up the about page's tap handlers. Most image taps open the marketplace detail view for one
 * fixed content identifier each, and the back image returns to the previous page. Static helpers
 * follow that wrap framework calls behind a shared signature with two extra integer arguments:
 * array lengths, panel children, element sizing, showing a task and writing a setting. Of these
 * helpers, only ResolveColor and SetWidthOrHeight read the two integers, combining them by XOR to
 * pick their result.
 */
namespace Crashdown
{
    using System;
    using System.IO.IsolatedStorage;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Tasks;

    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            this.InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Builds a new task on every tap. Any exception from creating or showing it is caught and
        /// dropped, so a failed launch leaves the page as it was.
        /// </summary>
        private void Bomb_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000001";
                marketplace.Show();
            }
            catch { }
        }

        private void Pause_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000002";
                marketplace.Show();
            }
            catch { }
        }

        /// <summary>
        /// Relies on the page having been reached by navigation, so that there is a back entry to
        /// return to.
        /// </summary>
        private void Back_Image_Tap(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void Fire_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000003";
                marketplace.Show();
            }
            catch { }
        }

        private void Shutter_Back_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000004";
                marketplace.Show();
            }
            catch { }
        }

        private void Shutter_Front_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000005";
                marketplace.Show();
            }
            catch { }
        }

        private void Slow_Image_Tap(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplace = new MarketplaceDetailTask();
                marketplace.ContentIdentifier = "00000000-0000-0000-0000-000000000006";
                marketplace.Show();
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Passes straight through to Array.GetLength, so the dimension is zero-based and an
        /// out-of-range dimension throws as that call does.
        /// </summary>
        internal static int GetArrayLength(Array array, int dimension, int key1, int key2)
        {
            return array.GetLength(dimension);
        }

        internal static UIElementCollection GetPanelChildren(Panel panel, int key1, int key2)
        {
            return panel.Children;
        }

        /// <summary>
        /// Chooses a color from key2 XOR key1. The values 72 through 76 each map to a fixed color,
        /// and anything else falls to the default. For example, key1 = 3 and key2 = 75 give 3 ^ 75
        /// = 72, which returns ToColor(0xFFE51400), while key1 = 0 and key2 = 73 return LightGray.
        /// </summary>
        internal static Color ResolveColor(int key1, int key2)
        {
            switch (key2 ^ key1)
            {
                case 72:
                    return Levels.Utilities.ToColor(0xFFE51400);
                case 73:
                    return Colors.LightGray;
                case 74:
                    return Colors.Green;
                case 75:
                    return Levels.Utilities.ToColor(0xFF1BA1E2);
                case 76:
                    return Levels.Utilities.ToColor(0xFFA200FF);
                default:
                    return Levels.Utilities.ToColor(0xFFFFD700);
            }
        }

        /// <summary>
        /// Sets Width only when key2 XOR key1 is exactly 102, as with key1 = 100 and key2 = 2.
        /// Every other pair sets Height instead, including equal keys, whose XOR is 0.
        /// </summary>
        internal static void SetWidthOrHeight(FrameworkElement element, double value, int key1, int key2)
        {
            if ((key2 ^ key1) == 102)
            {
                element.Width = value;
            }
            else
            {
                element.Height = value;
            }
        }

        internal static void ShowMarketplaceDetail(MarketplaceDetailTask task, int key1, int key2)
        {
            task.Show();
        }

        /// <summary>
        /// Writes through the indexer, so an existing entry under the same key is replaced rather
        /// than rejected as Add would reject it.
        /// </summary>
        internal static void StoreSetting(IsolatedStorageSettings settings, string key, object value, int key1, int key2)
        {
            settings[key] = value;
        }
    }
}
