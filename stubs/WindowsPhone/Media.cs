// Stand-in of the Windows Phone 7.1 Silverlight media and animation types, not the real ones:
// brushes and transforms only hold their values; a storyboard sets its animations' final values when its time is up.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color White => Color.FromArgb(255, 255, 255, 255);

        public static Color Green => Color.FromArgb(255, 0, 128, 0);

        public static Color LightGray => Color.FromArgb(255, 211, 211, 211);
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class GradientStop : DependencyObject
    {
        public Color Color { get; set; }

        public double Offset { get; set; }
    }

    public sealed class GradientStopCollection : List<GradientStop>
    {
    }

    public class GradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; } = new GradientStopCollection();
    }

    public class RadialGradientBrush : GradientBrush
    {
        public Point GradientOrigin { get; set; }

        public Point Center { get; set; }

        public double RadiusX { get; set; }

        public double RadiusY { get; set; }
    }

    public class Transform : DependencyObject
    {
    }

    public class TranslateTransform : Transform
    {
        public double X { get => Get<double>(); set => Set(value); }

        public double Y { get => Get<double>(); set => Set(value); }
    }

    public class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty = new DependencyProperty(nameof(ScaleX), 1.0);

        public static readonly DependencyProperty ScaleYProperty = new DependencyProperty(nameof(ScaleY), 1.0);

        public double ScaleX { get => Get(1.0); set => Set(value); }

        public double ScaleY { get => Get(1.0); set => Set(value); }

        public double CenterX { get => Get<double>(); set => Set(value); }

        public double CenterY { get => Get<double>(); set => Set(value); }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }

        public event EventHandler Completed;

        // How long it runs: its own duration, else its automatic one.
        internal TimeSpan Length => Duration.HasTimeSpan ? Duration.TimeSpan : AutomaticLength;

        // Without a duration of its own: what it holds (an animation runs one second).
        internal virtual TimeSpan AutomaticLength => TimeSpan.FromSeconds(1);

        internal virtual object FinalValue => null;

        internal void OnCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public sealed class TimelineCollection : List<Timeline>
    {
    }

    public sealed class Storyboard : Timeline
    {
        private Dispatcher.Work running;

        public TimelineCollection Children { get; } = new TimelineCollection();

        internal override TimeSpan AutomaticLength => Children.Select(child => child.Length).DefaultIfEmpty().Max();

        public static void SetTarget(Timeline timeline, DependencyObject target) => timeline.Target = target;

        public static void SetTargetProperty(Timeline timeline, PropertyPath path) => timeline.TargetProperty = path;

        public void Begin()
        {
            Stop();
            running = Dispatcher.Current.Schedule(Length.TotalMilliseconds, Finish);
        }

        /// <summary>
        /// Only a finish still pending is cancelled, and values that a finished run has set stay as
        /// local values, unlike Silverlight, where Stop returns animated properties to their base
        /// values.
        /// </summary>
        public void Stop()
        {
            Dispatcher.Current.Cancel(running);
            running = null;
        }

        private void Finish()
        {
            running = null;
            foreach (Timeline child in Children.Where(child => child.FinalValue != null))
                child.Target.SetValue(child.TargetProperty.Property, child.FinalValue);
            OnCompleted();
        }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        internal override object FinalValue => To;
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static implicit operator KeyTime(TimeSpan timeSpan) => new KeyTime { TimeSpan = timeSpan };
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }

        public KeyTime KeyTime { get; set; }
    }

    public class LinearDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public sealed class DoubleKeyFrameCollection : List<DoubleKeyFrame>
    {
    }

    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public DoubleKeyFrameCollection KeyFrames { get; } = new DoubleKeyFrameCollection();

        internal override TimeSpan AutomaticLength => KeyFrames.Select(frame => frame.KeyTime.TimeSpan).DefaultIfEmpty().Max();

        /// <summary>
        /// The last key frame in the list gives the final value, whereas Silverlight orders key
        /// frames by KeyTime and ends on the latest one.
        /// </summary>
        internal override object FinalValue => KeyFrames.LastOrDefault()?.Value;
    }
}
