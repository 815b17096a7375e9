// Stand-in of the Silverlight dispatcher, not the real one: one queue with a clock that moves only when the phone
// or a test lets time pass; work falls due at a point of that clock and runs in order.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        internal sealed class Work
        {
            internal double Due;
            internal long Order;
            internal Action Run;
        }

        private readonly List<Work> queue = new List<Work>();
        private long count;

        internal static Dispatcher Current = new Dispatcher();

        internal double Now { get; private set; }

        /// <summary>
        /// Returns nothing in this stub, unlike Silverlight, where BeginInvoke gives back a
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) => Schedule(0, a);

        internal Work Schedule(double delay, Action run)
        {
            Work work = new Work { Due = Now + delay, Order = count++, Run = run };
            queue.Add(work);
            return work;
        }

        internal void Cancel(Work work) => queue.Remove(work);

        // Runs, in order, all work that falls due until then, the clock moving to each.
        internal void Run(double until)
        {
            for (Work next; (next = queue.Where(work => work.Due <= until).MinBy(work => (work.Due, work.Order))) != null;)
            {
                queue.Remove(next);
                Now = Math.Max(Now, next.Due);
                try
                {
                    next.Run();
                }
                catch (Exception) when (Application.Current?.Handle() == true)
                {
                }
            }
            Now = Math.Max(Now, until);
        }
    }

    public class DispatcherTimer
    {
        private Dispatcher.Work next;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            next = Dispatcher.Current.Schedule(Interval.TotalMilliseconds, Fire);
        }

        public void Stop()
        {
            Dispatcher.Current.Cancel(next);
            next = null;
        }

        private void Fire()
        {
            next = Dispatcher.Current.Schedule(Interval.TotalMilliseconds, Fire);
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
