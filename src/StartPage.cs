/*
 * Loads the start page's XAML into the page once, and gathers static helpers that set a data
 * context, switch a progress bar to indeterminate, show a message box, and map integer ids to
 * texts. The constructor calls InitializeComponent, whose flag stops a second call from loading
 * the markup again. DecodeString gives element names, resource paths, format strings, settings
 * keys and names of Game members, and gives null for any id it does not list.
 */
using Levels;
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Crashdown
{
  public class StartPage : PhoneApplicationPage
  {
    /// <summary>
    /// Set on the first InitializeComponent call, so any later call returns without loading the
    /// markup again.
    /// </summary>
    private bool _contentLoaded;

    public StartPage()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Public, so it can be called again after the constructor, but the flag turns that call into a
    /// no-op.
    /// </summary>
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      XamlBridge.LoadXamlComponent(this, new Uri("/Crashdown;component/StartPage.xaml", UriKind.Relative), 961, 923);
    }

    internal static void SetDataContext(FrameworkElement element, object context, int key1, int key2)
    {
      element.DataContext = context;
    }

    internal static void SetIndeterminate(ProgressBar progressBar, bool indeterminate, int key1, int key2)
    {
      progressBar.IsIndeterminate = indeterminate;
    }

    /// <summary>
    /// Hands back the button the user chose, as MessageBox.Show returns it.
    /// </summary>
    internal static MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button, int key1, int key2)
    {
      return MessageBox.Show(text, caption, button);
    }

    /// <summary>
    /// The listed ids run in short consecutive ranges with gaps between them. Any id missing from
    /// the switch falls through to null.
    /// </summary>
    internal static string DecodeString(int id)
    {
      switch (id)
      {
        case 567903744: return "CellCanvas";
        case 567903745: return "FooterGrid";
        case 567903746: return "HeaderGrid";
        case 567903747: return "LevelText";
        case 567903748: return "ScoreText";
        case 567903749: return "TitleText";
        case 567903750: return "BoardGrid";
        case 567903751: return "ProgressIndicator";
        case 567903752: return "MenuGrid";
        case 567903753: return "RootGrid";
        case 567903754: return "/Crashdown;component/MainPage.xaml";
        // A composite format string: formatted with 6 it gives "+6".
        case 567903755: return "+{0}";
        // Returns the StateKeys constant itself, so the key always matches the one used with
        // StateKeys directly.
        case 567903756: return StateKeys.Moves;
        case 567903757: return "Game over";
        case 567903758: return "New high score!";
        case 567903759: return "Level complete";
        case 567903771: return "ActiveCell";
        case 567903772: return "InfoGrid";
        case 567903773: return "OverlayCanvas";
        case 567903774: return "MessageText";
        case 567903775: return "ShadowCanvas";
        case 567903792: return "Your score: {0}";
        case 567903793: return "app://crashdown/MainPage.xaml";
        case 567903794: return StateKeys.Bubbles;
        case 567903795: return StateKeys.Level;
        case 567903796: return StateKeys.Lines;
        case 567903797: return StateKeys.Points;
        case 567903798: return "Trial";
        case 567903799: return "The trial version ends here. Buy Crashdown to play on?";
        case 567903800: return "Score: {0}";
        case 567903801: return "Sounds/LevelUp.wav";
        case 567903802: return "Sounds/PointsAdded.wav";
        case 567903803: return "Sounds/LinesLeft.wav";
        case 567903804: return "Sounds/Crash.wav";
        case 567903842: return "Statistics";
        // nameof yields only the member name, "MostRecentScore", and follows a rename of that
        // member.
        case 567903843: return nameof(Game.MostRecentScore);
        case 567903844: return nameof(Game.AverageScore);
        case 567903845: return nameof(Game.TotalScore);
        case 567903846: return nameof(Game.HighScore);
        case 567903847: return nameof(Game.Played);
        case 567903848: return nameof(Game.Score);
        case 567903849: return "Level ";
        case 567903850: return nameof(Game.LevelAsString);
        case 567903851: return nameof(Game.LinesLeft);
        case 567903852: return nameof(Game.AnimatedScore);
      }
      // Callers get null for an unknown id and must check for it before use.
      return null;
    }
  }
}
