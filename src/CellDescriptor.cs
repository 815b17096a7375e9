/*
 * Holds one grid cell's position (row, col, colIndex) and three state flags, together with static
 * one-line helpers that each set or read a single property or call one method on a platform
 * object. The helpers keep no state and do not call each other.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Audio;

namespace Crashdown
{
    public class CellDescriptor
    {
        public int row, col, colIndex;
        public bool toRemove;
        public bool isSelected;
        public bool isRemoved;

        /// <summary>
        /// Changes the volume for all SoundEffect playback in the app; XNA accepts values from 0.0
        /// to 1.0.
        /// </summary>
        internal static void SetMasterVolume(float volume, int key1, int key2)
        {
            SoundEffect.MasterVolume = volume;
        }

        /// <summary>
        /// Subscribes with +=, so adding the same handler twice makes it run twice per failed
        /// navigation.
        /// </summary>
        internal static void AddNavigationFailedHandler(Frame frame, NavigationFailedEventHandler handler, int key1, int key2)
        {
            frame.NavigationFailed += handler;
        }

        internal static NavigationService GetNavigationService(Page page, int key1, int key2)
        {
            return page.NavigationService;
        }

        internal static void SetContentIdentifier(MarketplaceDetailTask task, string contentIdentifier, int key1, int key2)
        {
            task.ContentIdentifier = contentIdentifier;
        }

        internal static void SetStopColor(GradientStop stop, Color color, int key1, int key2)
        {
            stop.Color = color;
        }

        internal static void SetHitTestVisible(UIElement element, bool visible, int key1, int key2)
        {
            element.IsHitTestVisible = visible;
        }

        /// <summary>
        /// Reads from the reader's current position to the end, so a second call returns an empty
        /// string.
        /// </summary>
        internal static string ReadAllText(TextReader reader, int key1, int key2)
        {
            return reader.ReadToEnd();
        }

        /// <summary>
        /// The span is taken by ref but only read.
        /// </summary>
        internal static double GetTotalMilliseconds(ref TimeSpan span, int key1, int key2)
        {
            return span.TotalMilliseconds;
        }
    }
}
