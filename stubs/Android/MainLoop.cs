// Stand-in for Android's main Looper and MessageQueue: the app's one main thread, as the device runs it. Its
// SynchronizationContext runs every Post/Send on the loop (so WebClient and async completions come back to it, as
// on Android); Handler.PostDelayed lands here through MainThread.Schedule. Time is the real clock plus the time the
// device skipped forward while idle (wait MS).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.StandIn
{
    internal sealed class MainLoop : SynchronizationContext
    {
        // How long nothing must happen before the loop counts as idle, and how long it waits for operations
        // (WebClient calls, async void methods) that make no progress before it gives up on them.
        internal const int QuietMs = 80;
        internal const int StuckMs = 30000;

        sealed class Item
        {
            internal long Due;
            internal Action Action;
        }

        readonly object gate = new object();
        readonly List<Item> queue = new List<Item>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Action<Exception> crash;
        long skipped, lastProgress;
        int operations, ignoredOperations;

        // crash: told of every exception that escapes a posted action.
        internal MainLoop(Action<Exception> crash) { this.crash = crash; }

        // Milliseconds since the loop started, skipped time included.
        internal long Now { get { lock (gate) return clock.ElapsedMilliseconds + skipped; } }

        // The thread that runs the loop now (the device's caller).
        internal Thread Owner;

        public override void Post(SendOrPostCallback d, object state) => Schedule(() => d(state), 0);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Owner) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Schedule(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, 0);
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted()
        {
            lock (gate) { operations++; lastProgress = Now; Monitor.PulseAll(gate); }
        }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                operations--;
                if (operations < ignoredOperations) ignoredOperations = operations;
                lastProgress = Now;
                Monitor.PulseAll(gate);
            }
        }

        internal void Schedule(Action action, long delayMillis)
        {
            lock (gate)
            {
                var item = new Item { Due = Now + Math.Max(0, delayMillis), Action = action };
                int i = queue.Count;
                while (i > 0 && (queue[i - 1].Due > item.Due)) i--;
                queue.Insert(i, item);
                Monitor.PulseAll(gate);
            }
        }

        // Runs the first due action, if any. Exceptions go to the crash handler.
        internal bool RunOne()
        {
            Item item;
            lock (gate)
            {
                if (queue.Count == 0 || queue[0].Due > Now) return false;
                item = queue[0];
                queue.RemoveAt(0);
            }
            try { item.Action(); }
            catch (Exception e) { crash(e); }
            return true;
        }

        long NextDue { get { lock (gate) return queue.Count == 0 ? long.MaxValue : queue[0].Due; } }

        void WaitFor(long millis)
        {
            if (millis <= 0) return;
            lock (gate)
            {
                if (queue.Count > 0 && queue[0].Due <= Now) return;
                Monitor.Wait(gate, (int)Math.Min(millis, 50));
            }
        }

        // True when operations are outstanding and one started or ended within StuckMs; past that it gives up on them.
        bool Busy()
        {
            lock (gate)
            {
                if (operations - ignoredOperations <= 0) return false;
                if (Now - lastProgress < StuckMs) return true;
                ignoredOperations = operations;
                return false;
            }
        }

        // Runs the loop until it is idle: nothing due, no operation outstanding, and QuietMs with nothing new.
        // work: the device's own step between messages (true when it did something).
        internal void RunUntilIdle(Func<bool> work)
        {
            long quietSince = Now, begun = Now;
            while (Now - begun < 2 * StuckMs)
            {
                if (RunOne() || work()) { quietSince = Now; continue; }
                if (Busy()) { WaitFor(Math.Min(NextDue - Now, 50)); quietSince = Now; continue; }
                long now = Now;
                if (now - quietSince >= QuietMs) return;
                WaitFor(Math.Min(NextDue, quietSince + QuietMs) - now);
            }
        }

        // Runs what is due now, without waiting for more.
        internal void RunDue(Func<bool> work)
        {
            while (RunOne() || work()) { }
        }

        // Runs the loop for the given time. While idle, the clock skips ahead to the next delayed post.
        internal void RunFor(long millis, Func<bool> work)
        {
            long end = Now + millis;
            long quietSince = Now;
            while (Now < end)
            {
                if (RunOne() || work()) { quietSince = Now; continue; }
                long now = Now;
                if (Busy() || now - quietSince < QuietMs) { WaitFor(Math.Min(Math.Min(NextDue, end) - now, 50)); continue; }
                long target = Math.Min(NextDue, end);
                lock (gate) skipped += Math.Max(0, target - now);
                quietSince = Now;
            }
            RunUntilIdle(work);
        }
    }
}
