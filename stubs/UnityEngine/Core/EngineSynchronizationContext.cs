// Stands in for Unity's UnitySynchronizationContext: continuations of the game's async methods run on the main thread, during
// the next frame; an exception escaping an async void method is logged, as Unity logs it. While an async void method waits on
// work of another thread (e.g. Task.Run) and nothing is posted, a frame gives it up to one frame of real time, as a Unity frame takes.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    internal sealed class EngineSynchronizationContext : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        private readonly Thread mainThread = Thread.CurrentThread;
        private readonly AutoResetEvent posted = new AutoResetEvent(false);
        private int outstandingOperations;

        public override void OperationStarted()
        {
            Interlocked.Increment(ref outstandingOperations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstandingOperations);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue) queue.Enqueue((d, state));
            posted.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == mainThread) d(state);
            else
            {
                using var done = new ManualResetEventSlim();
                Post(s => { d(s); done.Set(); }, state);
                done.Wait();
            }
        }

        /// <summary>Runs what was posted before this call.</summary>
        internal void RunPending()
        {
            int count;
            lock (queue) count = queue.Count;
            if (count == 0 && Volatile.Read(ref outstandingOperations) > 0)
            {
                posted.WaitOne((int)(Engine.FrameStep * 1000));
                lock (queue) count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                (SendOrPostCallback callback, object state) item;
                lock (queue) item = queue.Dequeue();
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
