using DrataNix;

namespace Common.Tools.Background
{
    /// <summary>
    /// Makes the background polls that connections use to watch their link.
    /// </summary>
    public interface IBackgroundPollFactory
    {
        /// <summary>
        /// A new, stopped poll that calls its PollMethod every periodMilliseconds once started.
        /// </summary>
        IBackgroundPoll GetNewBackgroundPoll(int periodMilliseconds);
    }
}
