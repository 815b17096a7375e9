/*
 * Static helpers that draw a random number below maxValue or set a dependency property, a scale
 * transform value or a timer interval. The two int keys are ignored by every helper except
 * SetScaleValue, where their XOR picks which of the transform's four values is written.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Microsoft.Phone.Controls.Unsupported
{
    public class RelativeAnimatingContentControl : ContentControl
    {
        internal static int NextRandom(Random random, int maxValue, int key1, int key2)
        {
            return random.Next(maxValue);
        }

        internal static void SetElementValue(DependencyObject element, DependencyProperty property, object value, int key1, int key2)
        {
            element.SetValue(property, value);
        }

        internal static void SetScaleValue(ScaleTransform transform, double value, int key1, int key2)
        {
            // For example, key1 3 and key2 6 give 5, so ScaleX is set; any result other than 5, 6
            // or 7 sets CenterY.
            switch (key2 ^ key1)
            {
                case 5:
                    transform.ScaleX = value;
                    break;
                case 6:
                    transform.ScaleY = value;
                    break;
                case 7:
                    transform.CenterX = value;
                    break;
                default:
                    transform.CenterY = value;
                    break;
            }
        }

        internal static void SetTimerInterval(DispatcherTimer timer, TimeSpan interval, int key1, int key2)
        {
            timer.Interval = interval;
        }
    }
}
