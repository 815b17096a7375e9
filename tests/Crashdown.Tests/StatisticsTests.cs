/*
 * End-to-end tests drive the app through the Phone and Host helpers, then read the statistics
 * page's four figures and the saved settings. One test checks that finished games are counted and
 * that reset clears both the page and the stored entry. The other checks that statistics and
 * volume survive a relaunch.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Crashdown.Tests
{
    public class StatisticsTests
    {
        // A game that ends with the given score; Back leaves it.
        private static void FinishAGame(int score)
        {
            Phone.PlayAtTheTop(score);
            Host.Back();
        }

        /// <summary>
        /// Reads the figures in a fixed order: games played, high score, average, most recent.
        /// </summary>
        private static string[] Figures() => new[] { "PlayedText", "HighScoreText", "AverageScoreText", "MostRecentScoreText" }
            .Select(name => Phone.Find<TextBlock>(name).Text).ToArray();

        [Fact]
        public void StatisticsShowTheFinishedGamesAndResetClearsThem()
        {
            Phone.Launch();
            Phone.Tap("StatisticsLink");
            Assert.Equal(new[] { "0", "0", "0", "0" }, Figures());
            Host.Back();

            FinishAGame(30);
            Assert.Equal(1, ((Game.Statistics)IsolatedStorageSettings.ApplicationSettings["Statistics"]).Played);
            FinishAGame(11);
            Assert.Equal(2, ((Game.Statistics)IsolatedStorageSettings.ApplicationSettings["Statistics"]).Played);
            Phone.Tap("StatisticsLink");
            // Scores 30 and 11 give a high of 30 and a latest of 11, and the page shows their 20.5
            // average as 20.
            Assert.Equal(new[] { "2", "30", "20", "11" }, Figures());

            Phone.Tap("ResetButton");
            Assert.Equal(new[] { "0", "0", "0", "0" }, Figures());
            // Reset removes the stored entry rather than saving zeros.
            Assert.False(IsolatedStorageSettings.ApplicationSettings.Contains("Statistics"));
            Phone.Tap("BackButton");
            Assert.IsType<StartPage>(Host.Page);
        }

        [Fact]
        public void StatisticsAndVolumeAreKeptFromOneLaunchToTheNext()
        {
            Phone.Launch();
            FinishAGame(25);
            // Back from the start page ends the app, so the next launch must load what was saved.
            Host.Back();
            Assert.False(Host.Running);
            // The volume is stored under the "mute" key, which the relaunch should apply as the
            // master volume.
            IsolatedStorageSettings.ApplicationSettings["mute"] = 0.25f;
            IsolatedStorageSettings.ApplicationSettings.Save();

            Phone.Launch(keepSettings: true);
            Assert.Equal(0.25f, SoundEffect.MasterVolume);
            Phone.Tap("StatisticsLink");
            Assert.Equal(new[] { "1", "25", "25", "25" }, Figures());
            Host.Home();
            Assert.Equal(0.25f, SoundEffect.MasterVolume);
            Assert.Equal(new[] { "1", "25", "25", "25" }, Figures());
        }
    }
}
