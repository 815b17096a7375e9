using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xunit;

namespace Crashdown.Tests
{
    public class PagesTests
    {
        [Fact]
        public void LaunchRestoresTheVolumeAndOffersTheFourPages()
        {
            Phone.Launch();

            Assert.IsType<StartPage>(Host.Page);
            Assert.Equal(new[] { "/MainPage.xaml", "/Statistics.xaml", "/HowToPlayPage.xaml", "/AboutPage.xaml" },
                new[] { "PlayLink", "StatisticsLink", "HowToPlayLink", "AboutLink" }.Select(name => Phone.Find<HyperlinkButton>(name).NavigateUri.OriginalString));
            // The settings file was deleted by Phone.Launch, so a "mute" entry of 1f can only come
            // from the app writing it during launch.
            Assert.Equal(1f, System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings["mute"]);
        }

        [Fact]
        public void PlayOpensALevelOneBoardWithItsTimerRunning()
        {
            Phone.Launch();
            MainPage page = Phone.Play();

            Assert.Equal(Visibility.Visible, page.BoardGrid.Visibility);
            Assert.Equal(Visibility.Collapsed, page.MenuGrid.Visibility);
            CellDescriptor[] cells = page.CellCanvas.Children.Select(Phone.Of).ToArray();
            // Level 1 has 40 rows of 8 cells, 320 in all: the 36 hidden rows plus 4 more.
            Assert.Equal(40 * 8, cells.Length);
            Assert.All(cells.GroupBy(cell => cell.row), row => Assert.Equal(8, row.Select(cell => cell.col).Distinct().Count()));
            // colIndex 100 marks a bonus cell, and level 1 uses only colours 0 to 2.
            Assert.All(cells, cell => Assert.True(cell.colIndex < 3 || cell.colIndex == 100));
            // Rows 0, 5, 10 and so on each hold exactly one bonus cell, and every other row holds
            // none.
            Assert.All(cells.GroupBy(cell => cell.row), row => Assert.Equal(row.Key % 5 == 0 ? 1 : 0, row.Count(cell => cell.colIndex == 100)));
            Assert.Equal("0", page.ScoreText.Text);
            Assert.Equal("Level 1", page.LevelText.Text);
            Assert.Equal("4", Phone.Find<TextBlock>("LinesLeftText").Text);
            // The game timer's first tick is due 500 ms after the page opens.
            Phone.AssertNextTickIn(page, 500);
        }

        [Fact]
        public void AboutOpensEachAppsMarketplacePageAndGoesBack()
        {
            Phone.Launch();
            Phone.Tap("AboutLink");

            foreach (string image in new[] { "BombImage", "PauseImage", "FireImage", "ShutterBackImage", "ShutterFrontImage", "SlowImage" })
                Phone.Tap(image);
            // Each of the six images writes one marketplace line, ending in 1 to 6 in tap order.
            // Splitting on '\n' and trimming drops the '\r' of each line ending.
            Assert.Equal(Enumerable.Range(1, 6).Select(n => "[marketplace] 00000000-0000-0000-0000-00000000000" + n),
                Phone.Output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(line => line.Trim()));
            Phone.Tap("BackImage");
            Assert.IsType<StartPage>(Host.Page);
        }

        [Fact]
        public void HowToPlayShowsFourGreenCellsAndABonusCell()
        {
            Phone.Launch();
            Phone.Tap("HowToPlayLink");

            foreach (string name in new[] { "StartCell", "MiddleCell", "EndCell", "LastCell" })
                Assert.Equal(Colors.Green, ((RadialGradientBrush)Phone.Find<Cell>(name).ColorEllipse.Fill).GradientStops.Last().Color);
            Assert.Equal(Visibility.Visible, Phone.Find<Cell>("BonusCell").BonusImage.Visibility);
            Phone.Tap("BackButton");
            Assert.IsType<StartPage>(Host.Page);
        }
    }
}
