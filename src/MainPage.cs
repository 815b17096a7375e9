/*
 * Runs a falling-colour board game on a canvas of Cell controls, each tagged with a CellDescriptor
 * that holds its logical row, column, colour index and removal flags. A DispatcherTimer first lays
 * out a preview of the next incoming line one cell per tick, then shifts the whole canvas up one
 * row, ends the level when the level's line quota is used up, or ends the game when the highest
 * occupied row reaches the top. Tapping a cell compacts the board, floods the same-colour group
 * (or a bonus cell's row), scores it, and chains three storyboards: shrink, then drop, then
 * sideways shift. Navigating away saves cells, score, lines left, level and moves into
 * PhoneApplicationService state, and StartGame reads them back. The reset paths re-enter
 * OnNavigatedTo, which always ends by queuing StartGame.
 */
using Levels;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Unsupported;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Crashdown
{
  public class MainPage : PhoneApplicationPage
  {
    /// <summary>
    /// Colour used for bonus cells, which are marked by colIndex 100 instead of an index into
    /// colors.
    /// </summary>
    private readonly Color bonusColor = AboutPage.ResolveColor(259, 330);
    /// <summary>
    /// Palette indexed by a descriptor's colIndex (0 to 4); StartGame picks indices with the
    /// level's ColorCount as the bound.
    /// </summary>
    private Color[] colors = new Color[5]
    {
      AboutPage.ResolveColor(636, 566),
      AboutPage.ResolveColor(99, 43),
      Utilities.ToColor(4294289670U),
      AboutPage.ResolveColor(330, 257),
      AboutPage.ResolveColor(597, 537)
    };
    private SoundEffect crashSound;
    private SoundEffect linesLeftSound;
    private SoundEffect pointsAddedSound;
    private SoundEffect levelUpSound;
    private DispatcherTimer timer;
    /// <summary>
    /// Number of lines the board has risen during this level; the canvas is translated up by
    /// nextLine cell heights and every visible-row range is offset by it.
    /// </summary>
    private int nextLine;
    /// <summary>
    /// Progress of the incoming-line preview, from 0 to columns; reaching columns switches the next
    /// tick from previewing to committing the line.
    /// </summary>
    private int nextColumn;
    private double cellWidth;
    private double cellHeight;
    /// <summary>
    /// Logical height of the cell array (48 after StartGame), larger than the visible window so
    /// rows below it can rise into view.
    /// </summary>
    private int rows;
    /// <summary>
    /// Height of the visible window in rows (12); the visible rows are rows - visibleRows -
    /// nextLine up to rows - nextLine - 1.
    /// </summary>
    private int visibleRows;
    private int columns;
    /// <summary>
    /// Storyboards for one removal: removeStoryboard shrinks the matched cells, dropStoryboard then
    /// closes the vertical gaps, and shiftStoryboard then closes the horizontal ones;
    /// StopAnimations halts all of them.
    /// </summary>
    private Storyboard messageStoryboard;
    private Storyboard removeStoryboard;
    private Storyboard dropStoryboard;
    private Storyboard shiftStoryboard;
    internal Grid RootGrid;
    internal Grid MenuGrid;
    internal ProgressBar ProgressIndicator;
    internal Grid BoardGrid;
    internal TextBlock TitleText;
    internal TextBlock ScoreText;
    internal TextBlock LevelText;
    internal Grid HeaderGrid;
    internal Grid FooterGrid;
    internal Canvas CellCanvas;
    internal Canvas ShadowCanvas;
    internal TextBlock MessageText;
    internal Canvas OverlayCanvas;
    internal Grid InfoGrid;
    internal Cell ActiveCell;
    private bool _contentLoaded;

    /// <summary>
    /// Builds the page once; the timer is created without an interval and is only started by
    /// StartGame, which takes the interval from the current level data.
    /// </summary>
    public MainPage()
    {
      this.InitializeComponent();
      this.ActiveCell.SetForeground(AboutPage.ResolveColor(222, 151));
      this.ActiveCell.SetBonus();
      this.timer = new DispatcherTimer();
      XamlBridge.ToggleTickHandler(this.timer, new EventHandler(this.timer_Tick), 571, 627);
      StartPage.SetDataContext(this.RootGrid, Game.Instance(), 155, 246);
      // The four sound effects are loaded once per page instance from title-container streams and
      // replayed for crashes and scoring.
      this.crashSound = SoundEffect.FromStream(Microsoft.Xna.Framework.TitleContainer.OpenStream(StartPage.DecodeString(567903804)));
      this.linesLeftSound = SoundEffect.FromStream(Microsoft.Xna.Framework.TitleContainer.OpenStream(StartPage.DecodeString(567903803)));
      this.pointsAddedSound = SoundEffect.FromStream(Microsoft.Xna.Framework.TitleContainer.OpenStream(StartPage.DecodeString(567903802)));
      this.levelUpSound = SoundEffect.FromStream(Microsoft.Xna.Framework.TitleContainer.OpenStream(StartPage.DecodeString(567903801)));
    }

    /// <summary>
    /// Each tick either adds one preview cell or commits a whole line, so with 8 columns a line
    /// takes 9 ticks: 8 preview ticks and one commit tick.
    /// </summary>
    private void timer_Tick(object sender, EventArgs e)
    {
      HowToPlayPage.UpdateFrameworkDispatcher(598, 513);
      // Preview phase: a cell showing the colour of the next incoming cell is put on the overlay
      // canvas, and the method returns without touching the board.
      if (this.nextColumn != this.columns)
      {
        Cell preview = new Cell();
        preview.Width = this.cellWidth;
        preview.Height = this.cellHeight;
        // The grid is rebuilt from the canvas on every tick, leaving out cells already flagged
        // isRemoved, so it reflects the descriptors and not where the cells are drawn.
        Cell[,] grid = new Cell[this.rows, this.columns];
        foreach (Cell cell in this.CellCanvas.Children)
        {
          if (!((CellDescriptor) cell.Tag).isRemoved)
            grid[((CellDescriptor) cell.Tag).row, ((CellDescriptor) cell.Tag).col] = cell;
        }
        int colorIndex = 0;
        try
        {
          // Reads the colour from the row just below the visible window; with rows 48, visibleRows
          // 12 and nextLine 2 that is row 48 - 12 - 1 - 2 = 33. If no cell sits there, the lookup
          // throws, the catch swallows it and colorIndex stays 0.
          colorIndex = ((CellDescriptor) grid[grid.GetLength(0) - this.visibleRows - 1 - this.nextLine, this.nextColumn].Tag).colIndex;
        }
        catch
        {
        }
        if (colorIndex == 100)
        {
          preview.SetForeground(this.bonusColor);
          preview.SetBonus();
        }
        else
          preview.SetForeground(this.colors[colorIndex]);
        // Post-increment moves the preview on to the next column; each preview is placed at
        // nextColumn * cellWidth + 3 just above the overlay's top edge.
        preview.SetValue(Canvas.LeftProperty, this.nextColumn++ * this.cellWidth + 3.0);
        preview.SetValue(Canvas.TopProperty, -1.0);
        this.OverlayCanvas.Children.Add(preview);
        return;
      }
      // Commit phase: the crash sound plays for every committed line, including the tick that ends
      // the level.
      this.crashSound.Play();
      // The level is over once as many lines have risen as the level's Lines count.
      if (this.nextLine >= Game.Instance().CurrentLevelData().Lines)
      {
        // On level 2 or higher, when CanUndo(true) holds, this path records the game in the
        // statistics and resets to level 1 whichever button is pressed; pressing OK also tries to
        // open a marketplace detail page, and any exception from that is swallowed.
        if (Game.Instance().CanUndo(true) && Game.Instance().Level >= 2)
        {
          this.nextColumn = 0;
          StatisticsPage.SetVisibility(this.BoardGrid, Visibility.Collapsed, 936, 919);
          Game.Instance().Played += 1;
          Game.Instance().TotalScore += Game.Instance().Score;
          Game.Instance().MostRecentScore = Game.Instance().Score;
          Game.Instance().SaveStatistics();
          App.FormatString(StartPage.DecodeString(567903800), (object) Game.Instance().Score, 126, 120);
          if (StartPage.ShowMessage(StartPage.DecodeString(567903799), StartPage.DecodeString(567903798), MessageBoxButton.OKCancel, 962, 901) == MessageBoxResult.OK)
          {
            Game.Instance().Level = 1;
            Game.Instance().Score = 0;
            // Dropping the four saved state keys makes StartGame generate a fresh board and begin
            // with a fresh score and level instead of restoring them.
            Cell.GetApplicationService(988, 900).State.Remove(StartPage.DecodeString(567903797));
            Cell.GetApplicationService(177, 233).State.Remove(StartPage.DecodeString(567903796));
            Cell.GetApplicationService(311, 367).State.Remove(StartPage.DecodeString(567903795));
            Cell.GetApplicationService(339, 267).State.Remove(StartPage.DecodeString(567903794));
            try
            {
              MarketplaceDetailTask task = new MarketplaceDetailTask();
              CellDescriptor.SetContentIdentifier(task, (string) null, 429, 480);
              AboutPage.ShowMarketplaceDetail(task, 732, 660);
            }
            catch
            {
            }
            this.nextLine = 0;
            AboutPage.GetPanelChildren(this.OverlayCanvas, 523, 579).Clear();
            AboutPage.GetPanelChildren(this.CellCanvas, 757, 701).Clear();
            StatisticsPage.SetVisibility(this.BoardGrid, Visibility.Collapsed, 70, 121);
            HowToPlayPage.StopTimer(this.timer, 776, 789);
            this.StopAnimations();
            // Calling OnNavigatedTo directly reuses its reset: it clears the cells, shows the menu
            // and queues StartGame on the dispatcher.
            this.OnNavigatedTo(new NavigationEventArgs(new object(), new Uri(StartPage.DecodeString(567903793))));
            return;
          }
          Game.Instance().Level = 1;
          Game.Instance().Score = 0;
          Cell.GetApplicationService(856, 768).State.Remove(StartPage.DecodeString(567903797));
          Cell.GetApplicationService(1023, 935).State.Remove(StartPage.DecodeString(567903796));
          Cell.GetApplicationService(373, 301).State.Remove(StartPage.DecodeString(567903795));
          Cell.GetApplicationService(164, 252).State.Remove(StartPage.DecodeString(567903794));
          this.nextLine = 0;
          AboutPage.GetPanelChildren(this.OverlayCanvas, 702, 758).Clear();
          this.CellCanvas.RenderTransform = (Transform) new TranslateTransform();
          StatisticsPage.SetVisibility(this.BoardGrid, Visibility.Collapsed, 684, 659);
          AboutPage.GetPanelChildren(this.CellCanvas, 781, 837).Clear();
          HowToPlayPage.StopTimer(this.timer, 250, 231);
          this.StopAnimations();
          Game.Instance().Score = 0;
          Game.Instance().Moves = 0;
          this.OnNavigatedTo(new NavigationEventArgs(new object(), new Uri(StartPage.DecodeString(567903793))));
          return;
        }
        // Normal level completion: the score is shown, the board is cleared and the level advances
        // by one.
        this.nextColumn = 0;
        StartPage.ShowMessage(App.FormatString(StartPage.DecodeString(567903792), (object) Game.Instance().Score, 713, 719), StartPage.DecodeString(567903759), MessageBoxButton.OK, 454, 385);
        this.nextLine = 0;
        AboutPage.GetPanelChildren(this.OverlayCanvas, 337, 281).Clear();
        AboutPage.GetPanelChildren(this.CellCanvas, 284, 340).Clear();
        // The interval is set here from the level that just finished, before Level is incremented;
        // StartGame sets it again from the new level before restarting the timer.
        RelativeAnimatingContentControl.SetTimerInterval(this.timer, Utilities.ToTimeSpan(Game.Instance().CurrentLevelData().Interval, 149, 184), 598, 610);
        Game.Instance().Level += 1;
        Cell.GetApplicationService(76, 20).State.Remove(StartPage.DecodeString(567903797));
        Cell.GetApplicationService(527, 599).State.Remove(StartPage.DecodeString(567903796));
        Cell.GetApplicationService(394, 466).State.Remove(StartPage.DecodeString(567903795));
        Cell.GetApplicationService(650, 722).State.Remove(StartPage.DecodeString(567903794));
        this.CellCanvas.RenderTransform = new TranslateTransform();
        AboutPage.GetPanelChildren(this.CellCanvas, 436, 508).Clear();
        HowToPlayPage.StopTimer(this.timer, 439, 426);
        this.StopAnimations();
        this.OnNavigatedTo(new NavigationEventArgs(new object(), new Uri(StartPage.DecodeString(567903793))));
        return;
      }
      // Commits one line: one fewer line is left, and nextLine is pre-incremented before the
      // canvas moves up by nextLine cell heights (cellWidth and cellHeight are equal).
      Game.Instance().LinesLeft -= 1;
      TranslateTransform transform = new TranslateTransform();
      XamlBridge.SetTranslateY(transform, -this.cellWidth * ++this.nextLine, 294, 259);
      this.CellCanvas.RenderTransform = transform;
      // The preview cells are dropped, because the real row they showed is now inside the visible
      // window.
      AboutPage.GetPanelChildren(this.OverlayCanvas, 482, 426).Clear();
      this.nextColumn = 0;
      // Finds the highest occupied row among cells not flagged isRemoved, to test whether the
      // stack now reaches the top.
      int highestRow = 0;
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 517, 589))
      {
        if (!((CellDescriptor) App.GetTag(cell, 277, 329)).isRemoved)
        {
          int row = ((CellDescriptor) App.GetTag(cell, 186, 230)).row;
          if (highestRow < row)
            highestRow = row;
        }
      }
      // With rows 48, a highest occupied row of 40 and nextLine 8, 40 + 8 = 48 reaches the limit
      // and the game ends; at 39 + 8 = 47 play goes on.
      if (highestRow + this.nextLine >= this.rows)
      {
        StatisticsPage.SetVisibility(this.InfoGrid, Visibility.Visible, 472, 487);
        // GameOver is queued on the dispatcher, so it runs after this tick handler has returned
        // and after InfoGrid has been made visible.
        this.Dispatcher.BeginInvoke(() => this.GameOver());
      }
    }

    /// <summary>
    /// Ends a game: updates the high score when it is beaten, records the game in the statistics,
    /// shows the score, then takes the same reset path as the level-end code so that a fresh game
    /// starts at level 1.
    /// </summary>
    private void GameOver()
    {
      StatisticsPage.SetVisibility(this.InfoGrid, Visibility.Collapsed, 747, 724);
      string title;
      // Strictly greater, so matching the current high score does not count as a new one and takes
      // the other message title.
      if (Game.Instance().Score > Game.Instance().HighScore)
      {
        Game.Instance().HighScore = Game.Instance().Score;
        title = StartPage.DecodeString(567903758);
      }
      else
        title = StartPage.DecodeString(567903757);
      // Played, TotalScore and MostRecentScore are updated before SaveStatistics, so the saved
      // statistics include this game.
      Game.Instance().Played += 1;
      Game.Instance().TotalScore += Game.Instance().Score;
      Game.Instance().MostRecentScore = Game.Instance().Score;
      Game.Instance().SaveStatistics();
      StartPage.ShowMessage(App.FormatString(StartPage.DecodeString(567903792), Game.Instance().Score, 584, 590), title, MessageBoxButton.OK, 791, 848);
      Game.Instance().Level = 1;
      Game.Instance().Score = 0;
      Cell.GetApplicationService(86, 14).State.Remove(StartPage.DecodeString(567903797));
      Cell.GetApplicationService(288, 376).State.Remove(StartPage.DecodeString(567903796));
      Cell.GetApplicationService(122, 34).State.Remove(StartPage.DecodeString(567903795));
      Cell.GetApplicationService(602, 514).State.Remove(StartPage.DecodeString(567903794));
      this.nextLine = 0;
      this.CellCanvas.RenderTransform = new TranslateTransform();
      this.CellCanvas.Children.Clear();
      this.BoardGrid.Visibility = Visibility.Collapsed;
      // The timer is stopped before OnNavigatedTo, so no tick can run against the cleared board
      // before StartGame restarts it.
      this.timer.Stop();
      this.StopAnimations();
      this.OnNavigatedTo(new NavigationEventArgs(new object(), new Uri(StartPage.DecodeString(567903793))));
    }

    /// <summary>
    /// Saves the running game into PhoneApplicationService state so that StartGame can rebuild it;
    /// animations and the timer are stopped first so that the descriptors stop changing.
    /// </summary>
    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
      this.StopAnimations();
      HowToPlayPage.StopTimer(this.timer, 88, 69);
      XamlBridge.ToggleTickHandler(this.timer, new EventHandler(this.timer_Tick), 625, 568);
      // Snapshots only cells not flagged isRemoved, as new descriptors holding row, column and
      // colour, with toRemove false; removal-in-progress flags are therefore not saved.
      List<CellDescriptor> descriptors = new List<CellDescriptor>();
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 799, 855))
      {
        if (cell != null && !((CellDescriptor) App.GetTag(cell, 318, 374)).isRemoved)
          descriptors.Add(new CellDescriptor()
          {
            col = ((CellDescriptor) App.GetTag(cell, 107, 55)).col,
            row = ((CellDescriptor) App.GetTag(cell, 407, 459)).row,
            colIndex = ((CellDescriptor) App.GetTag(cell, 244, 168)).colIndex,
            toRemove = false
          });
      }
      // Each value is stored either by overwriting an existing key or by adding it, because Add
      // throws when the key is already present.
      if (Cell.GetApplicationService(451, 411).State.ContainsKey(StartPage.DecodeString(567903794)))
        Cell.GetApplicationService(449, 409).State[StartPage.DecodeString(567903794)] = descriptors;
      else
        Cell.GetApplicationService(411, 451).State.Add(StartPage.DecodeString(567903794), descriptors);
      if (Cell.GetApplicationService(160, 248).State.ContainsKey(XamlBridge.DescribeObject(StartPage.DecodeString(567903797), 676, 732)))
        Cell.GetApplicationService(573, 613).State[XamlBridge.DescribeObject(StartPage.DecodeString(567903797), 955, 963)] = Game.Instance().Score;
      else
        Cell.GetApplicationService(645, 733).State.Add(XamlBridge.DescribeObject(StartPage.DecodeString(567903797), 589, 565), Game.Instance().Score);
      if (Cell.GetApplicationService(927, 967).State.ContainsKey(XamlBridge.DescribeObject(StartPage.DecodeString(567903796), 45, 85)))
        Cell.GetApplicationService(1011, 939).State[XamlBridge.DescribeObject(StartPage.DecodeString(567903796), 811, 851)] = Game.Instance().LinesLeft;
      else
        Cell.GetApplicationService(116, 44).State.Add(XamlBridge.DescribeObject(StartPage.DecodeString(567903796), 463, 439), Game.Instance().LinesLeft);
      if (PhoneApplicationService.Current.State.ContainsKey(StartPage.DecodeString(567903795)))
        PhoneApplicationService.Current.State[StartPage.DecodeString(567903795)] = Game.Instance().Level;
      else
        PhoneApplicationService.Current.State.Add(StartPage.DecodeString(567903795), Game.Instance().Level);
      // Moves are saved only when CanUndo(true) holds; StartGame restores them under the same
      // condition.
      if (Game.Instance().CanUndo(true))
      {
        if (PhoneApplicationService.Current.State.ContainsKey(StartPage.DecodeString(567903756)))
          PhoneApplicationService.Current.State[StartPage.DecodeString(567903756)] = (object) Game.Instance().Moves;
        else
          PhoneApplicationService.Current.State.Add(StartPage.DecodeString(567903756), (object) Game.Instance().Moves);
      }
      base.OnNavigatedFrom(e);
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      base.OnNavigatedTo(e);
      // The tick handler once (off, then on) and no cells: a kept page comes back without the handler, which
      // OnNavigatedFrom took off, and with the cells that StartGame puts back.
      XamlBridge.ToggleTickHandler(this.timer, new EventHandler(this.timer_Tick), 301, 356);
      XamlBridge.ToggleTickHandler(this.timer, new EventHandler(this.timer_Tick), 517, 590);
      // Any board left from before is cleared and the menu with an indeterminate progress bar is
      // shown until the queued StartGame rebuilds the board.
      AboutPage.GetPanelChildren(this.CellCanvas, 612, 668).Clear();
      StatisticsPage.SetVisibility(this.BoardGrid, Visibility.Collapsed, 283, 292);
      StartPage.SetIndeterminate(this.ProgressIndicator, true, 739, 677);
      StatisticsPage.SetVisibility(this.MenuGrid, Visibility.Visible, 13, 50);
      // StartGame is deferred to the dispatcher, so navigation, or the reset code that calls this
      // method directly, finishes before the board is built.
      this.Dispatcher.BeginInvoke(new Action(this.StartGame));
    }

    private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    /// <summary>
    /// Handles a tap on a cell: it first snaps the board to its logical layout, then finds the
    /// tapped group, and if the group counts, scores it and starts the remove, drop and shift
    /// animations.
    /// </summary>
    private void cell_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Cell clicked = sender as Cell;
      // A cell already flagged toRemove belongs to a removal that is still in progress, so tapping
      // it again does nothing.
      if (((CellDescriptor) App.GetTag(clicked, 172, 240)).toRemove)
        return;
      this.StopAnimations();
      Cell[,] cells = new Cell[this.rows, this.columns];
      // Cells still flagged toRemove are left over from a removal whose shrink animation was
      // stopped before its Completed handler took them off the canvas. Walking backwards keeps
      // RemoveAt from skipping the element that follows each removed one.
      for (int index = AboutPage.GetPanelChildren(this.CellCanvas, 655, 711).Count - 1; index >= 0; --index)
      {
        if (((CellDescriptor) App.GetTag((Cell) AboutPage.GetPanelChildren(this.CellCanvas, 708, 652)[index], 319, 355)).toRemove)
          AboutPage.GetPanelChildren(this.CellCanvas, 84, 28).RemoveAt(index);
      }
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 191, 247))
        cells[((CellDescriptor) App.GetTag(cell, 442, 486)).row, ((CellDescriptor) App.GetTag(cell, 758, 682)).col] = cell;
      for (int column = 0; column < AboutPage.GetArrayLength(cells, 1, 101, 105); ++column)
      {
        // Snaps each column straight down with no animation, packing occupied cells upward from
        // the incoming row below the window. With nextLine 0, cells at rows 35, 37 and 38 become
        // rows 35, 36 and 37. This puts any drop that was cut short into its final place.
        int newRow = AboutPage.GetArrayLength(cells, 0, 663, 667) - this.visibleRows - 1 - this.nextLine;
        for (int row = AboutPage.GetArrayLength(cells, 0, 328, 324) - this.visibleRows - 1 - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 752, 764) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            ((CellDescriptor) App.GetTag(cells[row, column], 117, 41)).row = newRow;
            cells[row, column].Storyboard = new Storyboard();
            RelativeAnimatingContentControl.SetElementValue(cells[row, column], Canvas.LeftProperty, column * this.cellWidth + 6.0, 932, 960);
            RelativeAnimatingContentControl.SetElementValue(cells[row, column], Canvas.TopProperty, HowToPlayPage.GetElementSize(this.CellCanvas, 556, 639) - newRow * this.cellHeight - this.cellHeight, 699, 735);
            ++newRow;
          }
        }
      }
      // Packs the left half (columns 4 down to 0) toward column 4; the next block packs columns 5
      // and up toward column 5, so empty columns collapse toward the middle. If column 2 is empty,
      // columns 4, 3, 1, 0 become 4, 3, 2, 1.
      int target = 4;
      for (int column = 4; column >= 0; --column)
      {
        bool empty = true;
        // This range starts at the first visible row, so the incoming row below the window is
        // neither tested nor moved sideways.
        for (int row = AboutPage.GetArrayLength(cells, 0, 387, 399) - this.visibleRows - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 508, 496) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            empty = false;
            break;
          }
        }
        if (!empty)
        {
          for (int row = AboutPage.GetArrayLength(cells, 0, 335, 323) - this.visibleRows - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 389, 393) - this.nextLine; ++row)
          {
            if (cells[row, column] != null)
            {
              ((CellDescriptor) App.GetTag(cells[row, column], 848, 780)).col = target;
              RelativeAnimatingContentControl.SetElementValue(cells[row, column], Canvas.LeftProperty, target * this.cellWidth + 6.0, 718, 682);
            }
          }
          --target;
        }
      }
      target = 5;
      for (int column = 5; column < AboutPage.GetArrayLength(cells, 1, 643, 655); ++column)
      {
        bool empty = true;
        for (int row = AboutPage.GetArrayLength(cells, 0, 913, 925) - this.visibleRows - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 734, 722) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            empty = false;
            break;
          }
        }
        if (!empty)
        {
          for (int row = AboutPage.GetArrayLength(cells, 0, 398, 386) - this.visibleRows - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 117, 121) - this.nextLine; ++row)
          {
            if (cells[row, column] != null)
            {
              ((CellDescriptor) App.GetTag(cells[row, column], 1011, 943)).col = target;
              RelativeAnimatingContentControl.SetElementValue(cells[row, column], Canvas.LeftProperty, target * this.cellWidth + 6.0, 470, 434);
            }
          }
          ++target;
        }
      }
      ((CellDescriptor) App.GetTag(clicked, 591, 531)).toRemove = true;
      // previousCount starts at 1 and count at 0, so the flood loop runs at least once for an
      // ordinary cell.
      int count = 0;
      int previousCount = 1;
      List<Cell> removedCells = new List<Cell>();
      // A bonus cell flags every occupied cell in its own row; previousCount is then set equal to
      // count, so the flood loop is skipped and no same-colour spreading happens.
      if (clicked.GetBonus())
      {
        foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 512, 584))
          cells[((CellDescriptor) App.GetTag(cell, 911, 979)).row, ((CellDescriptor) App.GetTag(cell, 852, 776)).col] = cell;
        CellDescriptor descriptor = App.GetTag(clicked, 654, 722) as CellDescriptor;
        int bonusRow = descriptor.row;
        for (int column = 0; column < AboutPage.GetArrayLength(cells, 1, 348, 336); ++column)
        {
          if (cells[bonusRow, column] != null)
          {
            (App.GetTag(cells[bonusRow, column], 967, 923) as CellDescriptor).toRemove = true;
            ++count;
          }
        }
        previousCount = count;
      }
      // Repeats flood passes until a pass adds no newly flagged cell; each pass copies the flag to
      // same-colour orthogonal neighbours of any flagged cell.
      while (count != previousCount)
      {
        foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 482, 426))
          cells[((CellDescriptor) App.GetTag(cell, 1023, 931)).row, ((CellDescriptor) App.GetTag(cell, 379, 295)).col] = cell;
        for (int row = AboutPage.GetArrayLength(cells, 0, 636, 624) - this.visibleRows - this.nextLine; row < AboutPage.GetArrayLength(cells, 0, 934, 938); ++row)
        {
          // Only cells whose column has the same parity as the row are visited, in a checkerboard
          // pattern. Every edge still gets checked, since each visited cell looks at all four
          // neighbours and those neighbours have the other parity.
          for (int column = row % 2; column < AboutPage.GetArrayLength(cells, 1, 107, 103); column += 2)
          {
            if (row > 0 && cells[row, column] != null && cells[row - 1, column] != null)
            {
              CellDescriptor current = App.GetTag(cells[row, column], 929, 1021) as CellDescriptor;
              CellDescriptor neighbour = App.GetTag(cells[row - 1, column], 970, 918) as CellDescriptor;
              // The downward check also requires the neighbour to be in the visible window, so the
              // incoming row below it never joins a group.
              if ((current.toRemove || neighbour.toRemove) && current.colIndex == neighbour.colIndex && row - 1 >= AboutPage.GetArrayLength(cells, 0, 344, 340) - this.visibleRows - this.nextLine)
                current.toRemove = neighbour.toRemove = true;
            }
            if (row < AboutPage.GetArrayLength(cells, 0, 584, 580) - 1 && cells[row, column] != null && cells[row + 1, column] != null)
            {
              CellDescriptor current = App.GetTag(cells[row, column], 370, 302) as CellDescriptor;
              CellDescriptor neighbour = App.GetTag(cells[row + 1, column], 639, 547) as CellDescriptor;
              if ((current.toRemove || neighbour.toRemove) && current.colIndex == neighbour.colIndex)
                current.toRemove = neighbour.toRemove = true;
            }
            if (column > 0 && cells[row, column] != null && cells[row, column - 1] != null)
            {
              CellDescriptor current = App.GetTag(cells[row, column], 980, 904) as CellDescriptor;
              CellDescriptor neighbour = App.GetTag(cells[row, column - 1], 979, 911) as CellDescriptor;
              if ((current.toRemove || neighbour.toRemove) && current.colIndex == neighbour.colIndex)
                current.toRemove = neighbour.toRemove = true;
            }
            if (column < AboutPage.GetArrayLength(cells, 1, 218, 214) - 1 && cells[row, column] != null && cells[row, column + 1] != null)
            {
              CellDescriptor current = App.GetTag(cells[row, column], 720, 652) as CellDescriptor;
              CellDescriptor neighbour = App.GetTag(cells[row, column + 1], 706, 670) as CellDescriptor;
              if ((current.toRemove || neighbour.toRemove) && current.colIndex == neighbour.colIndex)
                current.toRemove = neighbour.toRemove = true;
            }
          }
        }
        // Counts every flagged cell on the canvas; the loop ends when two passes in a row give the
        // same total.
        previousCount = count;
        count = 0;
        foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 42, 98))
        {
          if (((CellDescriptor) App.GetTag(cell, 906, 982)).toRemove)
            ++count;
        }
      }
      // Groups of one or two cells do not count for a normal tap, so every flag is cleared and
      // nothing changes; a bonus tap always goes on.
      if (count <= 2 && !clicked.GetBonus())
      {
        foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 213, 157))
          ((CellDescriptor) App.GetTag(cell, 952, 996)).toRemove = false;
        return;
      }
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 954, 1010))
      {
        if (((CellDescriptor) App.GetTag(cell, 130, 222)).toRemove)
          removedCells.Add(cell);
      }
      foreach (Cell cell in removedCells)
        ((CellDescriptor) App.GetTag(cell, 553, 629)).isSelected = true;
      this.removeStoryboard = new Storyboard();
      // Scores count * (count - 1): 3 cells give 6 points and 5 cells give 20. The same number
      // appears in the floating message.
      Game.Instance().Score += (count - 1) * count;
      HowToPlayPage.UpdateFrameworkDispatcher(164, 243);
      this.pointsAddedSound.Play();
      // Each removed cell shrinks from scale 1 to 0.1 over 200 ms and is flagged isRemoved at
      // once, so the grid rebuilds below leave it out while it is still on the canvas.
      foreach (Cell cell in removedCells)
      {
        cell.SetBackground(AboutPage.ResolveColor(665, 724));
        ScaleTransform scale = new ScaleTransform();
        RelativeAnimatingContentControl.SetScaleValue(scale, 1.0, 809, 812);
        RelativeAnimatingContentControl.SetScaleValue(scale, 1.0, 929, 935);
        RelativeAnimatingContentControl.SetScaleValue(scale, 20.0, 980, 979);
        RelativeAnimatingContentControl.SetScaleValue(scale, 20.0, 813, 805);
        cell.RenderTransform = scale;
        DoubleAnimation shrinkX = new DoubleAnimation();
        shrinkX.From = 1.0;
        shrinkX.To = 0.1;
        shrinkX.Duration = App.ToDuration(Utilities.ToTimeSpan(200.0, 568, 533), 514, 556);
        DoubleAnimation shrinkY = new DoubleAnimation();
        shrinkY.From = 1.0;
        shrinkY.To = 0.1;
        shrinkY.Duration = App.ToDuration(Utilities.ToTimeSpan(200.0, 405, 440), 1000, 966);
        XamlBridge.SetAnimationTarget(shrinkX, scale, 552, 540);
        XamlBridge.SetAnimationTarget(shrinkY, scale, 892, 840);
        App.SetStoryboardTarget(shrinkX, new PropertyPath(ScaleTransform.ScaleXProperty), 630, 553);
        App.SetStoryboardTarget(shrinkY, new PropertyPath(ScaleTransform.ScaleYProperty), 508, 419);
        Cell.GetChildren(this.removeStoryboard, 935, 979).Add(shrinkX);
        Cell.GetChildren(this.removeStoryboard, 169, 221).Add(shrinkY);
        ((CellDescriptor) App.GetTag(cell, 465, 397)).toRemove = true;
        ((CellDescriptor) App.GetTag(cell, 815, 883)).isRemoved = true;
      }
      // The shrink animation is started here; its Completed handler, attached at the end of this
      // method, removes the cells and starts the drop.
      HowToPlayPage.PlayOrStopStoryboard(this.removeStoryboard, 253, 167);
      // The points message is placed at (200, 100) and grows from scale 1 to 2 over 500 ms; the
      // Completed handler at 519 hides it again.
      StatisticsPage.SetVisibility(this.MessageText, Visibility.Visible, 159, 160);
      Utilities.SetText(this.MessageText, App.FormatString(StartPage.DecodeString(567903755), (count - 1) * count, 259, 261), 55, 18);
      RelativeAnimatingContentControl.SetElementValue(this.MessageText, Canvas.LeftProperty, 200.0, 357, 257);
      RelativeAnimatingContentControl.SetElementValue(this.MessageText, Canvas.TopProperty, 100.0, 377, 285);
      ScaleTransform messageScale = new ScaleTransform();
      RelativeAnimatingContentControl.SetScaleValue(messageScale, 1.0, 640, 645);
      RelativeAnimatingContentControl.SetScaleValue(messageScale, 1.0, 213, 211);
      RelativeAnimatingContentControl.SetScaleValue(messageScale, 40.0, 127, 120);
      RelativeAnimatingContentControl.SetScaleValue(messageScale, 40.0, 48, 56);
      this.MessageText.RenderTransform = messageScale;
      if (this.messageStoryboard != null)
        HowToPlayPage.PlayOrStopStoryboard(this.messageStoryboard, 230, 189);
      this.messageStoryboard = new Storyboard();
      DoubleAnimation growX = new DoubleAnimation();
      growX.From = 1.0;
      growX.To = 2.0;
      growX.Duration = App.ToDuration(Utilities.ToTimeSpan(500.0, 436, 409), 460, 482);
      DoubleAnimation growY = new DoubleAnimation();
      growY.From = 1.0;
      growY.To = 2.0;
      growY.Duration = App.ToDuration(Utilities.ToTimeSpan(500.0, 1017, 980), 983, 1017);
      XamlBridge.SetAnimationTarget(growX, messageScale, 502, 450);
      App.SetStoryboardTarget(growX, new PropertyPath(ScaleTransform.ScaleXProperty), 254, 161);
      XamlBridge.SetAnimationTarget(growY, messageScale, 277, 289);
      App.SetStoryboardTarget(growY, new PropertyPath(ScaleTransform.ScaleYProperty), 556, 627);
      Cell.GetChildren(this.messageStoryboard, 307, 327).Add(growX);
      Cell.GetChildren(this.messageStoryboard, 86, 34).Add(growY);
      Cell.AddCompletedHandler(this.messageStoryboard, (s, args) => StatisticsPage.SetVisibility(this.MessageText, Visibility.Collapsed, 705, 766), 643, 654);
      HowToPlayPage.PlayOrStopStoryboard(this.messageStoryboard, 717, 663);
      // Rebuilds the grid from the surviving cells to work out how far each one falls.
      cells = new Cell[this.rows, this.columns];
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 1, 73))
      {
        if (!((CellDescriptor) App.GetTag(cell, 161, 253)).isRemoved)
          cells[((CellDescriptor) App.GetTag(cell, 349, 257)).row, ((CellDescriptor) App.GetTag(cell, 683, 759)).col] = cell;
      }
      this.dropStoryboard = new Storyboard();
      for (int column = 0; column < cells.GetLength(1); ++column)
      {
        // Same packing as the snap above, but animated: only cells whose row changes get a 200 ms
        // key frame that moves Canvas.Top to canvasHeight - newRow * cellHeight - cellHeight.
        // Every cell gets a fresh per-cell storyboard, which StopAnimations stops.
        int newRow = AboutPage.GetArrayLength(cells, 0, 835, 847) - this.visibleRows - 1 - this.nextLine;
        for (int row = AboutPage.GetArrayLength(cells, 0, 1016, 1012) - this.visibleRows - 1 - this.nextLine; row < cells.GetLength(0) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            ((CellDescriptor) App.GetTag(cells[row, column], 639, 547)).row = newRow;
            cells[row, column].Storyboard = new Storyboard();
            if (newRow != row)
            {
              DoubleAnimationUsingKeyFrames fall = new DoubleAnimationUsingKeyFrames();
              LinearDoubleKeyFrame keyFrame = new LinearDoubleKeyFrame();
              keyFrame.Value = HowToPlayPage.GetElementSize(this.CellCanvas, 113, 34) - newRow * this.cellHeight - this.cellHeight;
              keyFrame.KeyTime = TimeSpan.FromMilliseconds(200.0);
              fall.KeyFrames.Add(keyFrame);
              Storyboard.SetTarget(fall, cells[row, column]);
              Storyboard.SetTargetProperty(fall, new PropertyPath(Canvas.TopProperty));
              this.dropStoryboard.Children.Add(fall);
            }
            ++newRow;
          }
        }
      }
      // The grid is rebuilt again because the drop pass has already rewritten each descriptor's
      // row; the sideways shift has to start from those new rows.
      cells = new Cell[this.rows, this.columns];
      foreach (Cell cell in this.CellCanvas.Children)
      {
        if (!((CellDescriptor) cell.Tag).isRemoved)
          cells[((CellDescriptor) cell.Tag).row, ((CellDescriptor) cell.Tag).col] = cell;
      }
      // Animated version of the middle-ward column packing, 200 ms per cell, moving Canvas.Left to
      // target * cellWidth + 6; with target 4 that is 4 * 55.5 + 6 = 228.
      this.shiftStoryboard = new Storyboard();
      target = 4;
      for (int column = 4; column >= 0; --column)
      {
        bool empty = true;
        for (int row = cells.GetLength(0) - this.visibleRows - this.nextLine; row < cells.GetLength(0) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            empty = false;
            break;
          }
        }
        if (!empty)
        {
          for (int row = cells.GetLength(0) - this.visibleRows - this.nextLine; row < cells.GetLength(0) - this.nextLine; ++row)
          {
            if (cells[row, column] != null)
            {
              ((CellDescriptor) cells[row, column].Tag).col = target;
              DoubleAnimation animation = new DoubleAnimation();
              animation.Duration = TimeSpan.FromMilliseconds(200.0);
              animation.To = target * this.cellWidth + 6.0;
              Storyboard.SetTarget(animation, cells[row, column]);
              Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.LeftProperty));
              this.shiftStoryboard.Children.Add(animation);
            }
          }
          --target;
        }
      }
      target = 5;
      for (int column = 5; column < cells.GetLength(1); ++column)
      {
        bool empty = true;
        for (int row = cells.GetLength(0) - this.visibleRows - this.nextLine; row < cells.GetLength(0) - this.nextLine; ++row)
        {
          if (cells[row, column] != null)
          {
            empty = false;
            break;
          }
        }
        if (!empty)
        {
          for (int row = cells.GetLength(0) - this.visibleRows - this.nextLine; row < cells.GetLength(0) - this.nextLine; ++row)
          {
            if (cells[row, column] != null)
            {
              ((CellDescriptor) cells[row, column].Tag).col = target;
              DoubleAnimation animation = new DoubleAnimation();
              animation.Duration = TimeSpan.FromMilliseconds(200.0);
              animation.To = target * this.cellWidth + 6.0;
              Storyboard.SetTarget(animation, cells[row, column]);
              Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.LeftProperty));
              this.shiftStoryboard.Children.Add(animation);
            }
          }
          ++target;
        }
      }
      // Chains the animations: the shrink finishes, the shrunk cells leave the canvas and the drop
      // starts; the drop finishes and the shift starts. Descriptors already hold the final layout,
      // and the next tap snaps to it when a chain was interrupted.
      this.dropStoryboard.Completed += new EventHandler(this.dropStoryboard_Completed);
      this.removeStoryboard.Completed += (s, args) =>
      {
        foreach (Cell cell in removedCells)
          AboutPage.GetPanelChildren(this.CellCanvas, 636, 564).Remove(cell);
        this.dropStoryboard.Begin();
      };
    }

    /// <summary>
    /// Stops every per-cell storyboard and the shared remove, drop and shift storyboards; it is
    /// called before any reset, save or new tap so that no animation keeps moving cells.
    /// </summary>
    private void StopAnimations()
    {
      foreach (Cell cell in AboutPage.GetPanelChildren(this.CellCanvas, 108, 36))
      {
        if (cell.Storyboard != null)
          HowToPlayPage.PlayOrStopStoryboard(cell.Storyboard, 438, 493);
      }
      if (this.removeStoryboard != null)
        HowToPlayPage.PlayOrStopStoryboard(this.removeStoryboard, 581, 542);
      if (this.dropStoryboard != null)
        this.dropStoryboard.Stop();
      if (this.shiftStoryboard != null)
        this.shiftStoryboard.Stop();
    }

    /// <summary>
    /// Loads the page's markup and looks up its named elements, once only; the _contentLoaded flag
    /// makes later calls return at once.
    /// </summary>
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      XamlBridge.LoadXamlComponent(this, new Uri(StartPage.DecodeString(567903754), UriKind.Relative), 961, 923);
      this.RootGrid = (Grid) this.FindName(StartPage.DecodeString(567903753));
      this.MenuGrid = (Grid) this.FindName(StartPage.DecodeString(567903752));
      this.ProgressIndicator = (ProgressBar) this.FindName(StartPage.DecodeString(567903751));
      this.BoardGrid = (Grid) this.FindName(StartPage.DecodeString(567903750));
      this.TitleText = (TextBlock) this.FindName(StartPage.DecodeString(567903749));
      this.ScoreText = (TextBlock) this.FindName(StartPage.DecodeString(567903748));
      this.LevelText = (TextBlock) this.FindName(StartPage.DecodeString(567903747));
      this.HeaderGrid = (Grid) this.FindName(StartPage.DecodeString(567903746));
      this.FooterGrid = (Grid) this.FindName(StartPage.DecodeString(567903745));
      this.CellCanvas = (Canvas) this.FindName(StartPage.DecodeString(567903744));
      this.ShadowCanvas = (Canvas) this.FindName(StartPage.DecodeString(567903775));
      this.MessageText = (TextBlock) this.FindName(StartPage.DecodeString(567903774));
      this.OverlayCanvas = (Canvas) this.FindName(StartPage.DecodeString(567903773));
      this.InfoGrid = (Grid) this.FindName(StartPage.DecodeString(567903772));
      this.ActiveCell = (Cell) this.FindName(StartPage.DecodeString(567903771));
    }

    /// <summary>
    /// Builds the board: sets the geometry, restores saved moves, score, level and lines left, then
    /// either rebuilds the saved cells or generates new ones, and starts the timer.
    /// </summary>
    private void StartGame()
    {
      this.columns = 8;
      // With 8 columns, cellWidth is 468 / 8 - 3 = 55.5, and cells are square.
      this.cellWidth = 468.0 / this.columns;
      this.cellWidth -= 3.0;
      this.cellHeight = this.cellWidth;
      // visibleRows takes the first value, 12; rows then becomes 48, so the array has 36 rows
      // below the visible window. The canvas height is 55.5 * 48 = 2664.
      this.rows = 12;
      this.visibleRows = this.rows;
      this.rows = 48;
      AboutPage.SetWidthOrHeight(this.CellCanvas, this.cellHeight * this.rows, 389, 482);
      if (Game.Instance().CanUndo(true) && Cell.GetApplicationService(680, 752).State.ContainsKey(StartPage.DecodeString(567903756)))
        Game.Instance().Moves = (int) Cell.GetApplicationService(4, 92).State[StartPage.DecodeString(567903756)];
      if (Cell.GetApplicationService(525, 597).State.ContainsKey(StartPage.DecodeString(567903797)))
        Game.Instance().Score = (int) Cell.GetApplicationService(386, 474).State[StartPage.DecodeString(567903797)];
      if (Cell.GetApplicationService(1012, 940).State.ContainsKey(StartPage.DecodeString(567903795)))
        Game.Instance().Level = (int) Cell.GetApplicationService(993, 953).State[StartPage.DecodeString(567903795)];
      if (Cell.GetApplicationService(740, 700).State.ContainsKey(StartPage.DecodeString(567903796)))
      {
        Game.Instance().LinesLeft = (int) Cell.GetApplicationService(751, 695).State[StartPage.DecodeString(567903796)];
        this.nextLine = Game.Instance().CurrentLevelData().Lines - Game.Instance().LinesLeft;
        TranslateTransform transform = new TranslateTransform();
        XamlBridge.SetTranslateY(transform, -this.cellWidth * this.nextLine, 529, 564);
        this.CellCanvas.RenderTransform = transform;
      }
      Random random = new Random();
      List<CellDescriptor> descriptors = new List<CellDescriptor>();
      // Bonus rows occur every third row from level 5 onward and every fifth row before that,
      // counting from row 0.
      int bonusEvery = Game.Instance().Level >= 5 ? 3 : 5;
      if (Cell.GetApplicationService(433, 489).State.ContainsKey(XamlBridge.DescribeObject(StartPage.DecodeString(567903794), 47, 87)))
      {
        descriptors = (List<CellDescriptor>) Cell.GetApplicationService(987, 899).State[XamlBridge.DescribeObject(StartPage.DecodeString(567903794), 904, 1008)];
      }
      else
      {
        // Generates rows 0 up to 36 + StartLines - 1: the 36 rows below the window, which rise
        // later, plus StartLines rows that are already visible.
        for (int row = 0; row < this.rows - this.visibleRows + Game.Instance().CurrentLevelData().StartLines; ++row)
        {
          int bonusColumn = RelativeAnimatingContentControl.NextRandom(random, 7, 625, 566);
          for (int column = 0; column < this.columns; ++column)
          {
            // On a bonus row, one randomly chosen column gets colIndex 100 instead of a random
            // palette colour.
            if (row % bonusEvery == 0 && column == bonusColumn)
              descriptors.Add(new CellDescriptor()
              {
                colIndex = 100,
                row = row,
                col = column
              });
            else
              descriptors.Add(new CellDescriptor()
              {
                colIndex = RelativeAnimatingContentControl.NextRandom(random, Game.Instance().CurrentLevelData().ColorCount, 468, 403),
                row = row,
                col = column
              });
          }
        }
      }
      foreach (CellDescriptor descriptor in descriptors)
      {
        Cell cell = new Cell();
        AboutPage.SetWidthOrHeight(cell, this.cellWidth, 874, 780);
        AboutPage.SetWidthOrHeight(cell, this.cellHeight, 665, 766);
        // colIndex 100 is the bonus marker and is never used as an index into colors.
        if (descriptor.colIndex == 100)
        {
          cell.SetForeground(this.bonusColor);
          cell.SetBonus();
        }
        else
          cell.SetForeground(this.colors[descriptor.colIndex]);
        RelativeAnimatingContentControl.SetElementValue(cell, Canvas.LeftProperty, descriptor.col * this.cellWidth + 6.0, 945, 981);
        // Row 0 is drawn at the bottom of the canvas: its top is 2664 - 0 - 55.5 - 3 = 2605.5, and
        // each higher row sits one cell height above.
        cell.SetValue(Canvas.TopProperty, HowToPlayPage.GetElementSize(this.CellCanvas, 317, 366) - descriptor.row * this.cellHeight - this.cellHeight - 3.0);
        cell.MouseLeftButtonDown += new MouseButtonEventHandler(this.cell_MouseLeftButtonDown);
        // Each cell gets a new descriptor copied from the source list, so the saved or generated
        // list is not shared with the live cells and the removal flags start clear.
        cell.Tag = new CellDescriptor()
        {
          row = descriptor.row,
          col = descriptor.col,
          colIndex = descriptor.colIndex,
          toRemove = false
        };
        this.CellCanvas.Children.Add(cell);
      }
      // The level's Interval is read as milliseconds.
      this.timer.Interval = TimeSpan.FromMilliseconds(Game.Instance().CurrentLevelData().Interval);
      this.timer.Start();
      this.BoardGrid.Visibility = Visibility.Visible;
      this.ProgressIndicator.IsIndeterminate = false;
      this.MenuGrid.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Starts the sideways shift only after the drop has finished, so that cells move down first
    /// and then toward the centre.
    /// </summary>
    private void dropStoryboard_Completed(object sender, EventArgs e)
    {
      HowToPlayPage.PlayOrStopStoryboard(this.shiftStoryboard, 352, 314);
    }

    /// <summary>
    /// Checks or removes an isolated-storage setting, chosen by key1 XOR key2: 90 calls Contains
    /// and 91 calls Remove. For example, 3 ^ 89 = 90. Any other pair of keys never returns.
    /// </summary>
    internal static bool ContainsOrRemoveSetting(IsolatedStorageSettings settings, string key, int key1, int key2)
    {
      switch (key2 ^ key1)
      {
        case 90:
          return settings.Contains(key);
        case 91:
          return settings.Remove(key);
      }
      while (true)
      {
      }
    }

    /// <summary>
    /// Returns element.FindName(name) only when key1 XOR key2 is 26; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static object FindElement(FrameworkElement element, string name, int key1, int key2)
    {
      if ((key2 ^ key1) == 26)
        return element.FindName(name);
      while (true)
      {
      }
    }

    /// <summary>
    /// Plays the sound and returns Play's result when key1 XOR key2 is 119; for any other pair of
    /// keys the method never returns.
    /// </summary>
    internal static bool PlaySound(SoundEffect sound, int key1, int key2)
    {
      if ((key2 ^ key1) == 119)
        return sound.Play();
      while (true)
      {
      }
    }

    /// <summary>
    /// Sets the element's RenderTransform when key1 XOR key2 is 108; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static void SetRenderTransform(UIElement element, Transform transform, int key1, int key2)
    {
      if ((key2 ^ key1) == 108)
      {
        element.RenderTransform = transform;
        return;
      }
      while (true)
      {
      }
    }

    /// <summary>
    /// Sets the timeline's Duration when key1 XOR key2 is 111; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static void SetDuration(Timeline timeline, Duration duration, int key1, int key2)
    {
      if ((key2 ^ key1) == 111)
      {
        timeline.Duration = duration;
        return;
      }
      while (true)
      {
      }
    }

    /// <summary>
    /// Sets the shape's Fill when key1 XOR key2 is 64; for any other pair of keys the method never
    /// returns.
    /// </summary>
    internal static void SetFill(Shape shape, Brush brush, int key1, int key2)
    {
      if ((key2 ^ key1) == 64)
      {
        shape.Fill = brush;
        return;
      }
      while (true)
      {
      }
    }

    /// <summary>
    /// Sets the control's IsEnabled when key1 XOR key2 is 109; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static void SetEnabled(Control control, bool enabled, int key1, int key2)
    {
      if ((key2 ^ key1) == 109)
      {
        control.IsEnabled = enabled;
        return;
      }
      while (true)
      {
      }
    }

    /// <summary>
    /// Builds a colour with Color.FromArgb, alpha first, when key1 XOR key2 is 11; for any other
    /// pair of keys the method never returns.
    /// </summary>
    internal static Color MakeColor(byte a, byte r, byte g, byte b, int key1, int key2)
    {
      if ((key2 ^ key1) == 11)
        return Color.FromArgb(a, r, g, b);
      while (true)
      {
      }
    }

    /// <summary>
    /// Returns the local DateTime.Now when key1 XOR key2 is 11; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static DateTime GetNow(int key1, int key2)
    {
      if ((key2 ^ key1) == 11)
        return DateTime.Now;
      while (true)
      {
      }
    }

    /// <summary>
    /// Returns the two strings joined when key1 XOR key2 is 11; for any other pair of keys the
    /// method never returns.
    /// </summary>
    internal static string Concat(string left, string right, int key1, int key2)
    {
      if ((key2 ^ key1) == 11)
        return left + right;
      while (true)
      {
      }
    }
  }
}
