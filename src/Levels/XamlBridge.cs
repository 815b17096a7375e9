/*
 * Wraps single WPF and delegate operations in static methods that each take two integer keys.
 * Three of them pick one of two actions by comparing the XOR of the keys with a fixed number. The
 * others pass their arguments straight to the framework call.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Levels
{
	sealed class XamlBridge
	{
		internal int StartLines;
		internal int Lines;
		internal int ColorCount;
		internal int Interval;
        public XamlBridge() { }

		internal static void LoadXamlComponent(object component, System.Uri resourceLocator, int key1, int key2)
		{
			System.Windows.Application.LoadComponent(component, resourceLocator);
		}

		/// <summary>
		/// Unsubscribes the handler when key1 XOR key2 is 73 and subscribes it otherwise; keys 1
		/// and 72 give 73, so the handler is removed.
		/// </summary>
		internal static void ToggleTickHandler(System.Windows.Threading.DispatcherTimer timer, System.EventHandler handler, int key1, int key2)
		{
			if ((key2 ^ key1) == 73)
			{
				timer.Tick -= handler;
			}
			else
			{
				timer.Tick += handler;
			}
		}

		internal static void SetTranslateY(System.Windows.Media.TranslateTransform transform, double value, int key1, int key2)
		{
			transform.Y = value;
		}

		internal static string DescribeObject(object value, int key1, int key2)
		{
			return value.ToString();
		}

		internal static void SetAnimationTarget(System.Windows.Media.Animation.Timeline timeline, System.Windows.DependencyObject target, int key1, int key2)
		{
			System.Windows.Media.Animation.Storyboard.SetTarget(timeline, target);
		}

		internal static void SetStopOffset(System.Windows.Media.GradientStop stop, double offset, int key1, int key2)
		{
			stop.Offset = offset;
		}

		/// <summary>
		/// Returns Width when the keys XOR to 28, as 4 and 24 do, and Height for any other pair;
		/// the size is passed by ref but only read.
		/// </summary>
		internal static double GetSizeDimension(ref System.Windows.Size size, int key1, int key2)
		{
			if ((key2 ^ key1) == 28)
			{
				return size.Width;
			}
			return size.Height;
		}

		internal static System.Windows.Media.Animation.DoubleKeyFrameCollection GetKeyFrames(System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames animation, int key1, int key2)
		{
			return animation.KeyFrames;
		}

		/// <summary>
		/// XamlReader parses the whole string into an object tree, and malformed markup throws.
		/// </summary>
		internal static object LoadXaml(string xaml, int key1, int key2)
		{
			return System.Windows.Markup.XamlReader.Load(xaml);
		}

		/// <summary>
		/// Removes value from source when the keys XOR to 19, and combines them otherwise;
		/// delegates are immutable, so source is left unchanged and the caller must keep the
		/// returned delegate.
		/// </summary>
		internal static System.Delegate CombineOrRemoveDelegates(System.Delegate source, System.Delegate value, int key1, int key2)
		{
			if ((key2 ^ key1) == 19)
			{
				return System.Delegate.Remove(source, value);
			}
			return System.Delegate.Combine(source, value);
		}

		/// <summary>
		/// Invoking a null handler throws, so callers must check for subscribers first.
		/// </summary>
		internal static void RaisePropertyChanged(System.ComponentModel.PropertyChangedEventHandler handler, object sender, System.ComponentModel.PropertyChangedEventArgs args, int key1, int key2)
		{
			handler.Invoke(sender, args);
		}
	}
}
