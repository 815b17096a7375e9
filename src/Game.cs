/*
 * Holds the game's level table, small helper wrappers, and one shared Game object that tracks
 * level, lines left, score and saved statistics and reports changes through PropertyChanged. Game
 * reads its per-level settings from LevelTable.Levels and falls back to the last row once the
 * level passes the end of the table. Setting Score starts a storyboard whose Completed handler
 * moves AnimatedScore from the old value to the new one over 500 milliseconds. Statistics are
 * copied into a value struct and kept in isolated storage application settings under one key, from
 * where they can be restored into the shared instance or reset to zero.
 */
using Levels;
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows.Media.Animation;

namespace Levels
{
    internal sealed class LevelTable
    {
        /// <summary>
        /// Fifteen rows, one per level, with level 1 at index 0. Game stores this same array in its
        /// own field rather than a copy, so a change to a row here shows up in Game.
        /// </summary>
        internal static readonly XamlBridge[] Levels;

        public LevelTable()
        {
        }

        static LevelTable()
        {
            // From row to row, Lines and StartLines grow and Interval shrinks, so later levels are
            // harder. A row's Lines value becomes LinesLeft when its level starts, and any level
            // past 15 keeps using the last row.
            Levels = new XamlBridge[]
            {
                new XamlBridge { StartLines = 4, Lines = 4, ColorCount = 3, Interval = 500 },
                new XamlBridge { StartLines = 5, Lines = 9, ColorCount = 4, Interval = 450 },
                new XamlBridge { StartLines = 5, Lines = 13, ColorCount = 4, Interval = 425 },
                new XamlBridge { StartLines = 5, Lines = 16, ColorCount = 4, Interval = 400 },
                new XamlBridge { StartLines = 5, Lines = 16, ColorCount = 5, Interval = 400 },
                new XamlBridge { StartLines = 6, Lines = 18, ColorCount = 5, Interval = 390 },
                new XamlBridge { StartLines = 6, Lines = 20, ColorCount = 5, Interval = 380 },
                new XamlBridge { StartLines = 6, Lines = 22, ColorCount = 5, Interval = 370 },
                new XamlBridge { StartLines = 6, Lines = 24, ColorCount = 5, Interval = 360 },
                new XamlBridge { StartLines = 6, Lines = 25, ColorCount = 5, Interval = 350 },
                new XamlBridge { StartLines = 7, Lines = 26, ColorCount = 5, Interval = 280 },
                new XamlBridge { StartLines = 8, Lines = 27, ColorCount = 5, Interval = 260 },
                new XamlBridge { StartLines = 9, Lines = 28, ColorCount = 5, Interval = 240 },
                new XamlBridge { StartLines = 10, Lines = 29, ColorCount = 5, Interval = 220 },
                new XamlBridge { StartLines = 11, Lines = 30, ColorCount = 5, Interval = 150 }
            };
        }
    }

    static class Utilities
    {
        /// <summary>
        /// Splits the packed 32-bit value into its four bytes, highest byte first, and passes them
        /// on in that order. For example, 0x80FF0000 gives 0x80, 0xFF, 0x00 and 0x00.
        /// </summary>
        public static System.Windows.Media.Color ToColor(this uint argb)
        {
            // The first mask is 0xFF000000 written as a negative long, so argb is widened to long
            // before masking and the top byte is shifted down to 0..255.
            return Crashdown.MainPage.MakeColor(
                (byte)((argb & -16777216L) >> 24),
                (byte)((argb & 16711680) >> 16),
                (byte)((argb & 65280) >> 8),
                (byte)(argb & 255),
                122,
                113);
        }

        /// <summary>
        /// Reads the entry directly through the settings indexer with no presence check, so callers
        /// test for the key first, as RestoreStatistics does.
        /// </summary>
        internal static object LoadSetting(
            System.IO.IsolatedStorage.IsolatedStorageSettings settings,
            string key,
            int key1,
            int key2)
        {
            return settings[key];
        }

        internal static System.TimeSpan ToTimeSpan(double milliseconds, int key1, int key2)
        {
            return System.TimeSpan.FromMilliseconds(milliseconds);
        }

        internal static void SetText(System.Windows.Controls.TextBlock textBlock, string text, int key1, int key2)
        {
            textBlock.Text = text;
        }

        /// <summary>
        /// Plain DateTime subtraction, so the result is negative when end is earlier than start.
        /// </summary>
        internal static System.TimeSpan DateDifference(System.DateTime end, System.DateTime start, int key1, int key2)
        {
            return end - start;
        }

        /// <summary>
        /// Uses the string indexer, which throws IndexOutOfRangeException when index is below zero
        /// or at or past the string's length.
        /// </summary>
        internal static char CharAt(string text, int index, int key1, int key2)
        {
            return text[index];
        }
    }
}

namespace Crashdown
{
    public class Game
          : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The only Game object. It is built by the static constructor and handed out by
        /// Instance(), because the constructor is private.
        /// </summary>
        private static Game instance;

        private int level;

        private int linesLeft;

        private int lastScore;

        /// <summary>
        /// Refers to the same array as LevelTable.Levels, and CurrentLevelData reads it through
        /// Level.
        /// </summary>
        private XamlBridge[] levels;

        private System.TimeSpan timeLeft;

        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace its subscriber
        /// list or invoke it.
        /// </summary>
        public System.EventHandler<System.EventArgs> GameOver;

        public System.EventHandler<System.EventArgs> Tick;

        private int score;

        /// <summary>
        /// Trails score during the count-up animation and is written only by
        /// AnimationState.OnAnimationTick.
        /// </summary>
        private int animatedScore;

        private int moves;

        private int played;

        private int highScore;

        private int totalScore;

        private int mostRecentScore;

        private double progress;

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetProgress(double value)
        {
            progress = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal double GetProgress()
        {
            return progress;
        }

        static Game()
        {
            instance = new Game();
        }

        private int[,] board;

        private Game()
        {
            // levels must be set before Level is assigned, because the Level setter calls
            // CurrentLevelData, which indexes levels and would fail on a null array.
            board = new int[0, 0];
            levels = LevelTable.Levels;
            Level = 1;
            // Starts the game at level 1 with full progress. The Level setter also fills LinesLeft
            // from the first row of the table.
            SetProgress(1.0);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static Game Instance()
        {
            return instance;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal XamlBridge CurrentLevelData()
        {
            // Maps level N to index N-1 and clamps once the level reaches the table length. For
            // example, level 1 gives index 0, and both level 15 and level 20 give index 14. Level
            // must be at least 1, because level 0 would give index -1.
            return levels[(Level >= levels.Length) ? levels.Length - 1 : Level - 1];
        }

        public int LinesLeft {
            get {
                return linesLeft;
            }
            set {
                linesLeft = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903851));
            }
        }

        public int Level {
            get {
                return level;
            }
            // Order matters here: the new level is stored first so that CurrentLevelData picks the
            // new row, and the current score is saved as lastScore before any notification goes
            // out.
            set {
                level = value;
                lastScore = Score;
                LinesLeft = CurrentLevelData().Lines;
                NotifyPropertyChanged(StartPage.DecodeString(567903795));
                NotifyPropertyChanged(StartPage.DecodeString(567903850));
                NotifyPropertyChanged(StartPage.DecodeString(567903851));
            }
        }

        public int LastScore {
            get {
                return lastScore;
            }
            set {
                lastScore = value;
            }
        }

        public string LevelAsString {
            get {
                // Joins a fixed prefix string with the level number as text.
                return MainPage.Concat(
                        StartPage.DecodeString(567903849),
                        level.ToString(),
                        122,
                        113);
            }
        }

        public int Score {
            get {
                return score;
            }
            set {
                // Each assignment builds a fresh AnimationState that records the old score and the
                // difference to the new one. Those two values are what drive AnimatedScore. For
                // example, going from 100 to 300 gives a start value of 100 and a rate of 200.
                Game.AnimationState animation = new Game.AnimationState();
                animation.owner = this;
                int previous = score;
                score = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903848));
                Storyboard storyboard = new Storyboard();
                // The storyboard's duration comes from a zero-millisecond TimeSpan, so its
                // Completed handler, rather than the storyboard's length, does the timing against
                // the recorded start time.
                MainPage.SetDuration(
                    storyboard,
                    App.ToDuration(
                        Utilities.ToTimeSpan(
                            0.0,
                            308,
                            281),
                        1022,
                        976),
                    962,
                    941);
                animation.storyboard = storyboard;
                animation.startTime = MainPage.GetNow(109, 102);
                animation.startValue = previous;
                animation.rate = score - previous;
                // The handler is bound to this particular AnimationState, so two Score changes in
                // quick succession each run their own storyboard with their own start value.
                animation.storyboard.Completed += new System.EventHandler(animation.OnAnimationTick);
                animation.storyboard.Begin();
            }
        }

        public int AnimatedScore {
            get {
                return animatedScore;
            }
        }

        public System.TimeSpan TimeLeft {
            get {
                return timeLeft;
            }
        }

        public int Moves {
            get {
                return moves;
            }
            set {
                moves = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903756));
            }
        }

        public int Played {
            get {
                return played;
            }
            set {
                played = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903847));
            }
        }

        public int HighScore {
            get {
                return highScore;
            }
            set {
                highScore = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903846));
            }
        }

        public int TotalScore {
            get {
                return totalScore;
            }
            set {
                totalScore = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903845));
                NotifyPropertyChanged(StartPage.DecodeString(567903844));
            }
        }

        public int AverageScore {
            get {
                // Integer division that guards against division by zero. For example, a total of
                // 1000 over 3 games gives 333, and 0 games gives 0.
                return Played > 0 ? TotalScore / Played : 0;
            }
        }

        public int MostRecentScore {
            get {
                return mostRecentScore;
            }
            set {
                mostRecentScore = value;
                NotifyPropertyChanged(StartPage.DecodeString(567903843));
            }
        }

        public void SaveStatistics()
        {
            IsolatedStorageSettings settings = Cell.GetAppSettings(756, 650);
            // Copies the four counters into a value struct, so what is stored is a snapshot that
            // later changes to the properties do not affect.
            Game.Statistics statistics = default(Game.Statistics);
            statistics.Played = Played;
            statistics.HighScore = HighScore;
            statistics.TotalScore = TotalScore;
            statistics.MostRecentScore = MostRecentScore;
            // When the check reports false, the snapshot is added as a new entry under the key and
            // the method returns. Otherwise it is written through StoreSetting.
            if (!MainPage.ContainsOrRemoveSetting(settings,
                StartPage.DecodeString(567903842),
                280,
                322)) {
                settings.Add(StartPage.DecodeString(567903842), statistics);
                return;
            }
            AboutPage.StoreSetting(
                settings,
                StartPage.DecodeString(567903842), statistics, 534, 537);
        }

        public void RestoreStatistics()
        {
            IsolatedStorageSettings settings = Cell.GetAppSettings(827, 837);
            // With no saved entry, the default struct leaves all four counters at zero.
            Game.Statistics statistics = default(Game.Statistics);
            if (MainPage.ContainsOrRemoveSetting(settings,
                StartPage.DecodeString(567903842),
                708,
                670)) {
                // The stored object is unboxed back to Statistics, which works only if the saved
                // value is exactly that struct type.
                statistics = (Game.Statistics)Utilities.LoadSetting(
                        settings,
                        StartPage.DecodeString(567903842),
                        753,
                        682);
            }

            // These assignments go through the property setters, so each restored counter raises
            // its change notification.
            Instance().Played = statistics.Played;
            Instance().HighScore = statistics.HighScore;
            Instance().TotalScore = statistics.TotalScore;
            Instance().MostRecentScore = statistics.MostRecentScore;
        }

        public void ClearResults()
        {
            IsolatedStorageSettings settings = Cell.GetAppSettings(175, 209);
            // Stays at its default value, so every counter below is reset to zero.
            Game.Statistics statistics = default(Game.Statistics);
            // The key is passed to ContainsOrRemoveSetting twice: once as the condition, and again
            // when the first call reports true.
            if (MainPage.ContainsOrRemoveSetting(settings,
                StartPage.DecodeString(567903842),
                413,
                455)) {
                MainPage.ContainsOrRemoveSetting(
                    settings,
                    StartPage.DecodeString(567903842),
                    412,
                    455);
            }

            Instance().Played = statistics.Played;
            Instance().HighScore = statistics.HighScore;
            Instance().TotalScore = statistics.TotalScore;
            Instance().MostRecentScore = statistics.MostRecentScore;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        internal bool CanUndo(bool q)
        {
            return false;
        }

        private sealed class AnimationState
        {
            public Storyboard storyboard;

            public System.DateTime startTime;

            public double startValue;

            public float rate;

            public Game owner;

            public AnimationState()
            {
            }

            /// <summary>
            /// Runs each time the storyboard completes. It works out how far along the 500
            /// millisecond count-up is from the time elapsed since startTime.
            /// </summary>
            public void OnAnimationTick(object sender, System.EventArgs e)
            {
                System.TimeSpan timeSpan = Utilities.DateDifference(
                    MainPage.GetNow(122, 113),
                    startTime,
                    109,
                    21);
                // Linear step: for a start of 100, a rate of 200 and 250 milliseconds elapsed,
                // this gives 100 + 0.5 × 200 = 200.
                double current = startValue + CellDescriptor.GetTotalMilliseconds(ref timeSpan, 258, 291) / 500d * rate;
                // Before 500 milliseconds, the partial value is published and the storyboard is
                // handed to PlayOrStopStoryboard.
                if (CellDescriptor.GetTotalMilliseconds(ref timeSpan, 124, 93) < 500d)
                {
                    owner.animatedScore = (int)current;
                    owner.NotifyPropertyChanged(StartPage.DecodeString(567903852));
                    HowToPlayPage.PlayOrStopStoryboard(
                        storyboard,
                        534,
                        588);
                    return;
                }
                // At or after 500 milliseconds, AnimatedScore is set exactly to start plus rate,
                // which is the new score, so the count-up ends on the right value.
                owner.animatedScore = (int)(startValue + rate);
                owner.NotifyPropertyChanged(StartPage.DecodeString(567903852));
            }
        }

        /// <summary>
        /// Value type saved in isolated storage settings. Its four fields match the Game counters
        /// of the same names.
        /// </summary>
        public struct Statistics
        {
            public int Played;

            public int HighScore;

            public int TotalScore;

            public int MostRecentScore;
        }
    }
}
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
            AttributeTargets.Module
            | AttributeTargets.Class
            | AttributeTargets.Struct
            | AttributeTargets.Enum
            | AttributeTargets.Constructor
            | AttributeTargets.Method
            | AttributeTargets.Property
            | AttributeTargets.Field
            | AttributeTargets.Event)]
    public class SuppressIldasmAttribute
            : Attribute
    {
        public SuppressIldasmAttribute()
        {
        }
    }
}
namespace Crashdown
{
    /// <summary>
    /// Fixed string constants, each the same as its member name.
    /// </summary>
    public struct StateKeys
    {
        public const string Bubbles = "Bubbles";

        public const string Points = "Points";

        public const string Moves = "Moves";

        public const string Level = "Level";

        public const string Lines = "Lines";
    }
}
