// Stands in for the phone: its main (UI) thread, the looper that runs one queued piece of work after another,
// its timers, and the SynchronizationContext that brings async continuations back to that thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Phone
{
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly ConcurrentQueue<Exception> crashes = new ConcurrentQueue<Exception>();
        Thread thread;

        public bool IsCurrent => Thread.CurrentThread == thread;

        public void Post(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                queue.Add(() =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        // Runs callback on this thread after each interval for as long as it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                bool again = false;
                try { again = callback(); }
                finally
                {
                    if (again)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        lock (timers) { timers.Remove(timer); timer.Dispose(); }
                }
            }));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        // Takes the exceptions that reached the looper since the last call.
        public List<Exception> TakeCrashes()
        {
            var list = new List<Exception>();
            while (crashes.TryDequeue(out var e))
                list.Add(e);
            return list;
        }

        // The looper: the calling thread becomes the main thread and runs the queue until Quit.
        public void Loop()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // On the phone an exception reaching the looper ends the app; here it is told and kept.
                    Console.Error.WriteLine("phone: unhandled exception on the main thread: " + e);
                    crashes.Enqueue(e);
                }
            }
        }

        public void Quit() => queue.CompleteAdding();
    }
}
