using DrataNix;

namespace Common.Tools.Background
{
    /// <summary>
    /// Makes polls that run on the thread pool.
    /// </summary>
    public class BackgroundPollFactory : IBackgroundPollFactory
    {
        public IBackgroundPoll GetNewBackgroundPoll(int periodMilliseconds)
        {
            return new BackgroundWorkerPoll(periodMilliseconds);
        }
    }
}
