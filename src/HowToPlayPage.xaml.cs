/*
 * Shows the how-to-play page, whose sample cells are colored in the constructor, and a button that
 * goes back. Static helpers wrap reading element height, starting or stopping a storyboard,
 * stopping a timer and an XNA dispatcher update.
 */
namespace Crashdown
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;

    public partial class HowToPlayPage : PhoneApplicationPage
    {
        public HowToPlayPage()
        {
            this.InitializeComponent();
            // Colors the four sample cells green and the bonus cell light gray, then marks the
            // bonus cell with SetBonus. These calls follow InitializeComponent because the named
            // cells exist only once the markup is loaded.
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
            NavigationService.GoBack();
        }

        #endregion

        /// <summary>
        /// Returns the Height property as set, which is NaN when no explicit height was given,
        /// rather than the rendered size.
        /// </summary>
        internal static double GetElementSize(FrameworkElement element, int key1, int key2)
        {
            return element.Height;
        }

        /// <summary>
        /// Begins the storyboard only when key2 XOR key1 equals 90, as with key1 = 80 and key2 =
        /// 10; any other pair stops it.
        /// </summary>
        internal static void PlayOrStopStoryboard(Storyboard storyboard, int key1, int key2)
        {
            if ((key2 ^ key1) == 90)
            {
                storyboard.Begin();
            }
            else
            {
                storyboard.Stop();
            }
        }

        internal static void StopTimer(DispatcherTimer timer, int key1, int key2)
        {
            timer.Stop();
        }

        internal static void UpdateFrameworkDispatcher(int key1, int key2)
        {
            Microsoft.Xna.Framework.FrameworkDispatcher.Update();
        }
    }
}
