namespace Crashdown
{
    using System.Windows;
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

        private void Back_Image_Tap(object sender, RoutedEventArgs e)
        {
            NavigationService nav = ((PhoneApplicationPage)this).NavigationService;
            nav.GoBack();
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
    }
}
