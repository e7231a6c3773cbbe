/*
 * Runs a caller-supplied poll function over and over on a thread-pool task, waiting the configured
 * milliseconds before each call, until polling is stopped. StartPolling returns early while
 * polling is on, and otherwise bumps a run counter under a lock. The loop captures that counter,
 * so a loop left over from an earlier start exits once a Stop followed by a Start changes it.
 * PollMethod is invoked without a null check, and its result is ignored.
 */
using System;
using System.Threading.Tasks;

namespace DrataNix
{
    public interface IBackgroundPoll
    {
        Func<bool> PollMethod { get; set; }

        void StartPolling();
        void StopPolling();
    }

    public class BackgroundWorkerPoll : IBackgroundPoll
    {
        private bool _keepGoing;
        private int _sleepMs;
        private int _run;

        private readonly object _threadLock = new object();

        public BackgroundWorkerPoll(int sleepMs)
        {
            _sleepMs = sleepMs;
        }
        public Func<bool> PollMethod { get; set; }

        public void StartPolling()
        {
            if (_keepGoing)
            {
                return;
            }
            int run;
            lock (_threadLock)
            {
                _keepGoing = true;
                run = ++_run;
            }

            Task.Run(async () =>
            {
                // Both checks are repeated after the delay, so a Stop issued while the task sleeps
                // prevents one more call.
                while (_keepGoing && run == _run)
                {
                    await Task.Delay(_sleepMs);
                    if (_keepGoing && run == _run) this.PollMethod();
                }
            });
        }

        public void StopPolling()
        {
            lock (_threadLock)
            {
                _keepGoing = false;
            }
        }
    }
}
