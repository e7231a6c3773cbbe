/*
 * Reports when Reset has not been called within a timeout. The constructor asks the forms device
 * for a timer with a one-second interval whose callback always returns true. That callback
 * compares the time since the last Start or Reset with the timeout. On expiry it fires
 * WatchdogTripped and disarms until the next Start or Reset.
 */
using System;

namespace DrataNix
{
    public interface IWatchDog
    {
        event EventHandler WatchdogTripped;
        void Start();
        void Stop();
        void Reset();
    }

    public class WatchDog : IWatchDog
    {
        private int     _timeoutPeriodMs;
        private IFormsDevice _device;
        private bool _isStarted;
        private DateTime _lastReset;

        public WatchDog(IFormsDevice device, int timeoutPeriodMs)
        {
            _device = device;
            _timeoutPeriodMs = timeoutPeriodMs;
            _device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (_isStarted)
                {
                    if (DateTime.UtcNow.Subtract(_lastReset).TotalMilliseconds > _timeoutPeriodMs)
                    {
                        // The event fires before the watchdog disarms, so a handler that calls
                        // Reset re-arms it only to have it disarmed again on the next line.
                        EventsHelper.Fire(WatchdogTripped, this, EventArgs.Empty);
                        _isStarted = false;
                    }
                }
                return true;
            });
        }

        public event EventHandler WatchdogTripped;

        public void Start()
        {
            _isStarted = true;
            _lastReset = DateTime.UtcNow;
        }

        public void Stop()
        {
            _isStarted = false;
        }

        public void Reset()
        {
            _isStarted = true;
            _lastReset = DateTime.UtcNow;
        }
    }
}
