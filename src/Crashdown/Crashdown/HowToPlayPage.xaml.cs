namespace Crashdown
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;

    public partial class HowToPlayPage : PhoneApplicationPage
    {
        public HowToPlayPage()
        {
            this.InitializeComponent();
            this.StartCell.SetForeground(Colors.Green);
            this.MiddleCell.SetForeground(Colors.Green);
            this.EndCell.SetForeground(Colors.Green);
            this.LastCell.SetForeground(Colors.Green);
            this.BonusCell.SetForeground(Colors.LightGray);
            this.BonusCell.SetBonus();
        }

        #region Event handlers

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NavigationService nav = ((PhoneApplicationPage)this).NavigationService;
            nav.GoBack();
        }

        #endregion
    }
}
