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
            lock (_threadLock)
            {
                _keepGoing = true;
            }

            Task.Run(async () =>
            {
                while (_keepGoing)
                {
                    await Task.Delay(_sleepMs);
                    if (_keepGoing) this.PollMethod();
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
