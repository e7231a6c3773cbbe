// Stand-in for the Android platform: Android.OS.Looper of Mono.Android.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// The message queue of the UI thread. The stand-in has one looper, the main one: a dedicated
    /// background thread named "main", started when first asked for, that runs posted work one
    /// item at a time in the order of its due times (posting order for equal times), and work
    /// posted for idle time when nothing else is due.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Lazy<Looper> _MainLooper = new Lazy<Looper>(() => new Looper());

        private readonly object _Lock = new object();
        private readonly List<WorkItem> _Queue = new List<WorkItem>();
        private readonly Queue<Action> _IdleQueue = new Queue<Action>();
        private readonly System.Threading.Thread _Thread;
        private long _Sequence;
        private bool _Running;

        private Looper()
        {
            _Thread = new System.Threading.Thread(Loop);
            _Thread.IsBackground = true;
            _Thread.Name = "main";
            _Thread.Start();
        }

        /// <summary>
        /// The UI thread's looper.
        /// </summary>
        public static Looper MainLooper => _MainLooper.Value;

        /// <summary>
        /// True when called on the looper's thread.
        /// </summary>
        internal bool IsCurrentThread => System.Threading.Thread.CurrentThread == _Thread;

        /// <summary>
        /// Queues the action to run on the looper's thread after the delay.
        /// </summary>
        internal void Post(Action action, long delayMillis)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            long due = System.Environment.TickCount64 + Math.Max(0, delayMillis);
            lock (_Lock)
            {
                WorkItem item = new WorkItem(due, _Sequence++, action);
                int index = _Queue.Count;
                while (index > 0 && _Queue[index - 1].Due > due)
                {
                    index--;
                }
                _Queue.Insert(index, item);
                Monitor.PulseAll(_Lock);
            }
        }

        /// <summary>
        /// Queues the action to run on the looper's thread once no other work is due, as
        /// Android's idle handlers do; the stand-in answers the user's part of system dialogs
        /// this way, after the screen has settled.
        /// </summary>
        internal void PostWhenIdle(Action action)
        {
            lock (_Lock)
            {
                _IdleQueue.Enqueue(action);
                Monitor.PulseAll(_Lock);
            }
        }

        /// <summary>
        /// Waits until no work is running and none is due, or the timeout passes; true when idle.
        /// Must not be called on the looper's thread.
        /// </summary>
        internal bool WaitUntilIdle(int timeoutMillis)
        {
            long end = System.Environment.TickCount64 + timeoutMillis;
            lock (_Lock)
            {
                while (_Running || _IdleQueue.Count > 0 || (_Queue.Count > 0 && _Queue[0].Due <= System.Environment.TickCount64))
                {
                    long left = end - System.Environment.TickCount64;
                    if (left <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(_Lock, (int)Math.Min(left, 50));
                }
                return true;
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Android.App.Application.SynchronizationContext);
            while (true)
            {
                Action next;
                lock (_Lock)
                {
                    _Running = false;
                    Monitor.PulseAll(_Lock);
                    while (true)
                    {
                        long wait = _Queue.Count > 0 ? _Queue[0].Due - System.Environment.TickCount64 : long.MaxValue;
                        if (wait <= 0 || _IdleQueue.Count > 0)
                        {
                            break;
                        }
                        Monitor.Wait(_Lock, (int)Math.Min(wait, int.MaxValue));
                    }
                    if (_Queue.Count > 0 && _Queue[0].Due <= System.Environment.TickCount64)
                    {
                        next = _Queue[0].Action;
                        _Queue.RemoveAt(0);
                    }
                    else
                    {
                        next = _IdleQueue.Dequeue();
                    }
                    _Running = true;
                }
                Run(next);
            }
        }

        /// <summary>
        /// Runs one item; an exception that escapes it is offered to
        /// AndroidEnvironment.UnhandledExceptionRaiser and, when no handler takes it, reported
        /// on standard error. The loop goes on either way.
        /// </summary>
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                bool handled = false;
                try
                {
                    handled = AndroidEnvironment.RaiseUnhandledException(ex);
                }
                catch (Exception handlerException)
                {
                    Console.Error.WriteLine("E/AndroidRuntime: exception in UnhandledExceptionRaiser: " + handlerException);
                }
                if (!handled)
                {
                    Console.Error.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main");
                    Console.Error.WriteLine("E/AndroidRuntime: " + ex);
                }
            }
        }

        /// <summary>
        /// One queued action with its due time.
        /// </summary>
        private sealed class WorkItem
        {
            public WorkItem(long due, long sequence, Action action)
            {
                Due = due;
                Sequence = sequence;
                Action = action;
            }

            public long Due { get; }

            public long Sequence { get; }

            public Action Action { get; }
        }
    }
}
