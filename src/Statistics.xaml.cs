/*
 * Shows game statistics by loading its markup and then making the object returned by
 * Game.Instance() the data context of its root grid, so elements beneath it read from that object.
 * The back button returns to the previous page and the reset button clears the stored results.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Crashdown
{
    public class StatisticsPage : PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid RootGrid;
        internal System.Windows.Controls.StackPanel ListPanel;
        internal System.Windows.Controls.Grid StatsGrid;
        internal System.Windows.Controls.Button BackButton;
        internal System.Windows.Controls.Button ResetButton;
        private bool _contentLoaded;
        
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Crashdown;component/Statistics.xaml", System.UriKind.Relative));
            this.RootGrid = ((System.Windows.Controls.Grid)(this.FindName("TitleGrid")));
            this.ListPanel = ((System.Windows.Controls.StackPanel)(this.FindName("StatsPanel")));
            this.StatsGrid = ((System.Windows.Controls.Grid)(this.FindName("ImageGrid")));
            this.BackButton = ((System.Windows.Controls.Button)(this.FindName("BackButton")));
            this.ResetButton = ((System.Windows.Controls.Button)(this.FindName("ResetButton")));
        }

        // Constructor
        public StatisticsPage()
        {
            InitializeComponent();
            
            // This must follow InitializeComponent, because RootGrid is null until that lookup
            // runs.
            RootGrid.DataContext = Game.Instance();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            Game.Instance().ClearResults();
        }       

        internal static void SetVisibility(UIElement element, Visibility visibility, int key1, int key2)
        {
            element.Visibility = visibility;
        }
    }
}
