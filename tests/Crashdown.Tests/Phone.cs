using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Crashdown.Tests
{
    // The phone's steps as stubs/Phone takes them, and what the app printed.
    internal static class Phone
    {
        /// <summary>
        /// Rows count up from 0 at the bottom, and rows below this one are hidden.
        /// </summary>
        internal const int FirstVisibleRow = 36;

        internal static StringWriter Output;

        // A new process: Game's static state is new; unless kept, the saved settings are gone too.
        internal static void Launch(bool keepSettings = false)
        {
            // Without this file, ApplicationSettings starts empty.
            if (!keepSettings)
                File.Delete(Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.json"));
            // Game's static instance is replaced by one made with its non-public constructor, so
            // no score, level or statistics pass from one test to the next; this breaks if the
            // field is renamed.
            typeof(Game).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(typeof(Game), true));
            // Output gathers the app's console lines, such as "[message] ...", for the tests to
            // search.
            Console.SetOut(Output = new StringWriter());
            Host.Launch(() => new App(), "/StartPage.xaml");
        }

        internal static T Find<T>(string name) => (T)Host.Page.FindName(name);

        internal static void Tap(string name) => Host.Tap(Find<UIElement>(name));

        internal static MainPage Play()
        {
            Tap("PlayLink");
            return (MainPage)Host.Page;
        }

        // The board for the game page to restore, as the game itself keeps one: the hidden rows below the visible ones
        // full of colour (row + column) % 3, then the lines given from the first visible row up (a digit is a colour,
        // B a bonus cell, anything else no cell).
        internal static void Board(params string[] lines)
        {
            List<CellDescriptor> cells = new List<CellDescriptor>();
            for (int row = 0; row < FirstVisibleRow + lines.Length; row++)
            {
                for (int column = 0; column < 8; column++)
                {
                    // ElementAtOrDefault gives '\0' past a short line, so missing columns hold no
                    // cell; hidden row 1, column 0 gets colour 1.
                    char c = row < FirstVisibleRow ? (char)('0' + (row + column) % 3) : lines[row - FirstVisibleRow].ElementAtOrDefault(column);
                    if (char.IsDigit(c) || c == 'B')
                        cells.Add(new CellDescriptor { row = row, col = column, colIndex = c == 'B' ? 100 : c - '0' });
                }
            }
            // The game page restores this board on opening instead of dealing a new one, so it
            // must be set before Play.
            PhoneApplicationService.Current.State[StateKeys.Bubbles] = cells;
        }

        // A game with the given score whose stack stands at the top: it ends at the first new line, 4.5 s in.
        internal static MainPage PlayAtTheTop(int score)
        {
            PhoneApplicationService.Current.State[StateKeys.Points] = score;
            // Eleven empty lines put one cell at row 47, the top of the 48-row canvas; eight 500
            // ms previews and the ninth tick's push make 4.5 s.
            Board("", "", "", "", "", "", "", "", "", "", "", "0");
            MainPage page = Play();
            Host.Wait(4500);
            return page;
        }

        internal static CellDescriptor Of(UIElement cell) => (CellDescriptor)((Cell)cell).Tag;

        internal static Cell CellAt(MainPage page, int row, int column) =>
            page.CellCanvas.Children.Cast<Cell>().Single(cell => Of(cell).row == row && Of(cell).col == column && !Of(cell).isRemoved);

        // The timer's next tick is due in that many milliseconds: a preview cell appears then and not before.
        internal static void AssertNextTickIn(MainPage page, double milliseconds)
        {
            // Waiting one millisecond short and then the last one pins the tick to exactly that
            // time.
            Host.Wait(milliseconds - 1);
            Assert.Empty(page.OverlayCanvas.Children);
            Host.Wait(1);
            Assert.Single(page.OverlayCanvas.Children);
        }

        // Each cell from the given row up: "row,column:colour@left,top".
        internal static string[] Cells(MainPage page, int fromRow = FirstVisibleRow) => page.CellCanvas.Children
            .Where(cell => Of(cell).row >= fromRow)
            .Select(cell => $"{Of(cell).row},{Of(cell).col}:{Of(cell).colIndex}@{cell.GetValue(Canvas.LeftProperty)},{cell.GetValue(Canvas.TopProperty)}")
            .OrderBy(text => text).ToArray();
    }
}
