using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Shell;
using Xunit;

namespace Crashdown.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// One cell is 55.5 units square. The canvas is 48 cells high: 48 × 55.5 = 2664.
        /// </summary>
        private const double Cell = 55.5, CanvasHeight = 48 * Cell;

        // Row 36: a group of three 0s, a lone 1 under another 1, and no other touching pair of one colour.
        private static readonly string[] Board = { "00012121", "1..1...." };

        /// <summary>
        /// Row 0 is at the bottom of the canvas, so higher rows have smaller tops. For example,
        /// At(36, 2, 1) gives left 2 × 55.5 + 6 = 117 and top 2664 − 1998 − 55.5 = 610.5.
        /// </summary>
        private static string At(int row, int column, int colour) => $"{row},{column}:{colour}@{column * Cell + 6},{CanvasHeight - row * Cell - Cell}";

        [Fact]
        public void TappingAGroupOfThreeRemovesItScoresAndDropsAndClosesTheRest()
        {
            Phone.Launch();
            Phone.Board(Board);
            MainPage page = Phone.Play();

            // Removes the three 0s at columns 0 to 2 of row 36. The scores in these tests fit
            // n·(n−1) for n removed cells: 3 gives 6, 5 gives 20, a row of 8 gives 56.
            Host.Tap(Phone.CellAt(page, 36, 0));
            Assert.Equal(Visibility.Visible, page.MessageText.Visibility);
            // The "+6" message is already shown on the tap itself, before any time passes.
            Assert.Equal("+6", page.MessageText.Text);
            Host.Wait(1000);
            Assert.Equal(6, Game.Instance().Score);
            Assert.Equal("6", page.ScoreText.Text);
            // The 1 at 37,0 falls to 36,0, and that column then moves right into column 2, beside
            // column 3. The right-hand columns keep their places.
            Assert.Equal(new[] { At(36, 2, 1), At(36, 3, 1), At(36, 4, 2), At(36, 5, 1), At(36, 6, 2), At(36, 7, 1), At(37, 3, 1) }, Phone.Cells(page));
            // All 288 cells of the hidden rows stay, and 7 visible cells remain: 288 + 7.
            Assert.Equal(36 * 8 + 7, page.CellCanvas.Children.Count);
        }

        [Fact]
        public void TappingAGroupOfTwoChangesNothing()
        {
            Phone.Launch();
            Phone.Board(Board);
            MainPage page = Phone.Play();
            // Only row, column and colour are kept, so any movement on the canvas cannot affect
            // the comparison.
            string[] before = Phone.Cells(page, 0).Select(cell => cell.Split('@')[0]).ToArray();

            // The 1 at 36,3 touches only the 1 above it at 37,3, and a pair is too small to
            // remove.
            Host.Tap(Phone.CellAt(page, 36, 3));
            Host.Wait(1000);
            Assert.Equal(before, Phone.Cells(page, 0).Select(cell => cell.Split('@')[0]));
            Assert.Equal(0, Game.Instance().Score);
            Assert.Equal(Visibility.Collapsed, page.MessageText.Visibility);
        }

        [Fact]
        public void TappingABonusCellClearsItsRow()
        {
            Phone.Launch();
            Phone.Board("0B012121", "1..1....");
            MainPage page = Phone.Play();

            // The bonus cell removes all 8 cells of row 36, which scores 7 × 8 = 56. The two 1s of
            // row 37 then fall into row 36 and end at columns 3 and 4.
            Host.Tap(Phone.CellAt(page, 36, 1));
            Host.Wait(1000);
            Assert.Equal(7 * 8, Game.Instance().Score);
            Assert.Equal(new[] { At(36, 3, 1), At(36, 4, 1) }, Phone.Cells(page));
        }

        [Fact]
        public void EachTickPreviewsACellOfTheIncomingLineAndTheNinthPushesItUp()
        {
            Phone.Launch();
            Phone.Board(Board);
            MainPage page = Phone.Play();

            for (int column = 0; column < 8; column++)
            {
                // Every 500 ms tick previews one more cell. Its colour matches the same column of
                // row 35, the top hidden row.
                Host.Wait(500);
                Assert.Equal(column + 1, page.OverlayCanvas.Children.Count);
                Assert.Equal(((RadialGradientBrush)Phone.CellAt(page, 35, column).ColorEllipse.Fill).GradientStops.Last().Color,
                    ((RadialGradientBrush)((Cell)page.OverlayCanvas.Children[column]).ColorEllipse.Fill).GradientStops.Last().Color);
            }
            // The ninth tick clears the previews and moves the whole canvas up by one cell, −55.5.
            // It also takes LinesLeft from 4 to 3.
            Host.Wait(500);
            Assert.Empty(page.OverlayCanvas.Children);
            Assert.Equal(-Cell, ((TranslateTransform)page.CellCanvas.RenderTransform).Y);
            Assert.Equal(3, Game.Instance().LinesLeft);
        }

        [Fact]
        public void PushingTheLevelsLinesCompletesItAndStartsTheNextLevel()
        {
            Phone.Launch();
            MainPage page = Phone.Play();

            // Four lines of nine 500 ms ticks each take 18000 ms. At 22000 ms the game is still at
            // level 1 with no lines left. The level changes only on the tick 500 ms later.
            Host.Wait(4 * 4500 + 4000);
            Assert.Equal((1, 0), (Game.Instance().Level, Game.Instance().LinesLeft));
            Host.Wait(500);
            // The message box writes "[message] caption: text" lines to the captured output, and
            // the test searches them.
            Assert.Contains("[message] Level complete: Your score: 0", Phone.Output.ToString());
            Assert.Equal("Level 2", page.LevelText.Text);
            // Level 2 starts with 41 rows, 36 + 5, and 9 lines to push. Its timer ticks every 450
            // ms.
            Assert.Equal(41 * 8, page.CellCanvas.Children.Count);
            Assert.Equal(9, Game.Instance().LinesLeft);
            Phone.AssertNextTickIn(page, 450);
        }

        [Fact]
        public void ReachingTheTopEndsTheGameSavesTheStatisticsAndStartsANewOne()
        {
            Phone.Launch();
            // The only visible cell is at row 47, the top row. The first new line, 4500 ms in,
            // pushes it past the top and ends the game.
            MainPage page = Phone.PlayAtTheTop(10);

            Assert.Contains("[message] New high score!: Your score: 10", Phone.Output.ToString());
            Game.Statistics saved = (Game.Statistics)IsolatedStorageSettings.ApplicationSettings["Statistics"];
            Assert.Equal((1, 10, 10, 10), (saved.Played, saved.HighScore, saved.TotalScore, saved.MostRecentScore));
            // The new game starts again at level 1 with score 0, 4 lines, 320 cells and no offset.
            Assert.Equal((1, 0, 4), (Game.Instance().Level, Game.Instance().Score, Game.Instance().LinesLeft));
            Assert.Equal(40 * 8, page.CellCanvas.Children.Count);
            Assert.Equal(0, ((TranslateTransform)page.CellCanvas.RenderTransform).Y);

            // Back returns to the start page while Game keeps its statistics. The second game,
            // with 4 points, makes 2 games played, high score 10, total 14 and last score 4.
            // Because 4 is below 10, the message is "Game over".
            Host.Back();
            Phone.PlayAtTheTop(4);
            Assert.Contains("[message] Game over: Your score: 4", Phone.Output.ToString());
            Assert.Equal((2, 10, 14, 4), (Game.Instance().Played, Game.Instance().HighScore, Game.Instance().TotalScore, Game.Instance().MostRecentScore));
        }

        [Fact]
        public void LeavingTheGameAndPlayingAgainResumesTheSameGame()
        {
            Phone.Launch();
            PhoneApplicationService.Current.State[StateKeys.Points] = 12;
            MainPage page = Phone.Play();
            // One line pushed, so LinesLeft drops from 4 to 3, the value checked after each
            // return.
            Host.Wait(4500);
            string[] cells = Phone.Cells(page, 0);
            double height = ((TranslateTransform)page.CellCanvas.RenderTransform).Y;

            Host.Back();
            page = Phone.Play();
            Assert.Equal(cells, Phone.Cells(page, 0));
            Assert.Equal(height, ((TranslateTransform)page.CellCanvas.RenderTransform).Y);
            Assert.Equal(("12", "Level 1", "3"), (page.ScoreText.Text, page.LevelText.Text, Phone.Find<TextBlock>("LinesLeftText").Text));

            // A tombstone gives a new MainPage instance, which must rebuild the same board, offset
            // and texts from the saved state.
            Host.Home();
            page = (MainPage)Host.Page;
            Assert.Equal(cells, Phone.Cells(page, 0));
            Assert.Equal(height, ((TranslateTransform)page.CellCanvas.RenderTransform).Y);
            Assert.Equal(("12", "Level 1", "3"), (page.ScoreText.Text, page.LevelText.Text, Phone.Find<TextBlock>("LinesLeftText").Text));

            // A kept instance is the same page, and the next tick falls 500 ms after reactivation.
            Host.Home(tombstone: false);
            Assert.Same(page, Host.Page);
            Assert.Equal(cells, Phone.Cells(page, 0));
            Phone.AssertNextTickIn(page, 500);
        }

        [Fact]
        public void LeavingTheGameRightAfterATapKeepsTheGroupRemoved()
        {
            Phone.Launch();
            Phone.Board(Board);
            MainPage page = Phone.Play();

            // Home comes with no Wait after the tap, so the removal has to be in the saved state
            // before any time passes.
            Host.Tap(Phone.CellAt(page, 36, 0));
            Host.Home();
            page = (MainPage)Host.Page;
            Assert.Equal(new[] { "36,2:1", "36,3:1", "36,4:2", "36,5:1", "36,6:2", "36,7:1", "37,3:1" }, Phone.Cells(page).Select(cell => cell.Split('@')[0]));
            Assert.Equal(36 * 8 + 7, page.CellCanvas.Children.Count);
        }

        [Fact]
        public void AGroupFollowsTouchingCellsRoundCornersButNotOtherColoursOrHiddenRows()
        {
            Phone.Launch();
            // The 0s at 36,0 36,1 37,1 38,1 38,2 touch; 35,1 below is a hidden 0.
            Phone.Board("00121212", "10212121", "20012121");
            MainPage page = Phone.Play();

            // Five touching 0s go, scoring 4 × 5 = 20, so 24 − 5 = 19 visible cells remain. The
            // hidden 0 at 35,1 stays, so the hidden rows keep all 288 cells.
            Host.Tap(Phone.CellAt(page, 38, 2));
            Host.Wait(1000);
            Assert.Equal(4 * 5, Game.Instance().Score);
            Assert.Equal(24 - 5, Phone.Cells(page).Length);
            Assert.DoesNotContain(Phone.Cells(page), cell => cell.Contains(":0@"));
            Assert.Equal(36 * 8, Phone.Cells(page, 0).Length - Phone.Cells(page).Length);
        }

        [Fact]
        public void CellsDropOntoWhatIsLeftAndColumnsCloseTowardTheCentre()
        {
            Phone.Launch();
            // The 0s in columns 4 and 5 go: column 4 keeps the two cells above them, column 5 empties.
            Phone.Board("12120012", "21210021", "....1...", "....2...");
            MainPage page = Phone.Play();

            // Removes the four 0s at 36,4, 36,5, 37,4 and 37,5. The 1 and 2 of column 4 fall to
            // rows 36 and 37. Columns 6 and 7 close left into 5 and 6.
            Host.Tap(Phone.CellAt(page, 36, 5));
            Host.Wait(1000);
            Assert.Equal(new[] {
                At(36, 0, 1), At(36, 1, 2), At(36, 2, 1), At(36, 3, 2), At(36, 4, 1), At(36, 5, 1), At(36, 6, 2),
                At(37, 0, 2), At(37, 1, 1), At(37, 2, 2), At(37, 3, 1), At(37, 4, 2), At(37, 5, 2), At(37, 6, 1) }, Phone.Cells(page));
        }

        /// <summary>
        /// The data gives the level, visible rows above the 36 hidden ones, lines to push, colours,
        /// tick interval in ms, and bonus rows every n rows.
        /// </summary>
        [Theory]
        [InlineData(5, 5, 16, 5, 400, 3)]
        [InlineData(16, 11, 30, 5, 150, 3)]
        public void EachLevelHasItsRowsColoursLinesAndSpeed(int level, int rows, int lines, int colours, int interval, int bonusEvery)
        {
            Phone.Launch();
            PhoneApplicationService.Current.State[StateKeys.Level] = level;
            MainPage page = Phone.Play();

            CellDescriptor[] cells = page.CellCanvas.Children.Select(Phone.Of).ToArray();
            Assert.Equal((36 + rows) * 8, cells.Length);
            Assert.All(cells, cell => Assert.True(cell.colIndex < colours || cell.colIndex == 100));
            // Every one of the level's colours appears somewhere on the board.
            Assert.Equal(colours, cells.Where(cell => cell.colIndex < 100).Select(cell => cell.colIndex).Distinct().Count());
            Assert.All(cells.GroupBy(cell => cell.row), row => Assert.Equal(row.Key % bonusEvery == 0 ? 1 : 0, row.Count(cell => cell.colIndex == 100)));
            Assert.Equal(lines, Game.Instance().LinesLeft);
            Phone.AssertNextTickIn(page, interval);
        }
    }
}
