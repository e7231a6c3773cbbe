using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Globalization;

namespace SelleTia.Simulator
{
    /// <summary>
    /// Base class for all simulator types
    /// </summary>
    public abstract class Simulator : IDisposable
    {
        /// <summary>
        /// Generates a simulator with the given timer interval
        /// </summary>
        /// <param name="interval">Timer interval</param>
        /// <returns>A simulator</returns>
        public Simulator(int interval)
        {
            // The timer is created disabled and only starts on Start, so a new simulator emits
            // nothing until Output has filled the list and Start is called.
            _Waypoints = new ElementCollection<Waypoint>();
            _GpsDataList = new List<GPSData>();
            _Timer = new System.Timers.Timer(interval);
            _Timer.Enabled = false;
            _Timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Generates a simulator with default timer interval (1000ms)
        /// </summary>
        /// <returns>A simulator</returns>
        public Simulator() : this(1000)
        { }

        /// <summary>
        /// Waypoint collection
        /// </summary>
        protected ElementCollection<Waypoint> _Waypoints;

        /// <summary>
        /// GpsData collection
        /// </summary>
        protected List<GPSData> _GpsDataList;

        /// <summary>
        /// Internal timer to execute our event on an interval
        /// </summary>
        private Timer _Timer;

        /// <summary>
        /// Delegate for onGpsData event
        /// </summary>
        public EventHandler<GpsDataEventArgs> onGpsData;

        /// <summary>
        /// Gets a ReadOnly collection of waypoints
        /// </summary>
        public ReadOnlyCollection<Waypoint> Waypoints
        {
            get
            {
                // Returns a snapshot copy; later adds or removals on the simulator do not show up
                // in a list already handed out.
                return _Waypoints.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a ReadOnly collection of simulated GpsData
        /// </summary>
        public ReadOnlyCollection<GPSData> GpsDataPoints
        {
            get
            {
                // Snapshot copy; the timer keeps removing fixes from the live list, so this count
                // shrinks while running.
                return _GpsDataList.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets bool indicating if the simulator is currenly running or not
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // True between Start and Stop; the timer also stops itself once every fix has been
                // emitted to a subscriber.
                return _Timer.Enabled;
            }
        }

        /// <summary>
        /// Gets or Sets the current interval by which the GPS points are emitted
        /// </summary>
        public double Interval
        {
            get
            {
                return _Timer.Interval;
            }
            set
            {
                _Timer.Interval = value;
            }
        }

        /// <summary>
        /// Parses the gps text
        /// </summary>
        /// <param name="gpsText">GPS text</param>
        /// <returns>Number of Gps Data lines parsed</returns>
        public abstract int Parse(string gpsText);

        /// <summary>
        /// Adds a waypoint to the waypoint collection
        /// </summary>
        /// <param name="waypoint">Waypoint to add</param>
        public void AddWaypoint(Waypoint waypoint)
        {
            _Waypoints.Add(waypoint);
        }

        /// <summary>
        /// Adds a waypoint to the waupoint collection
        /// </summary>
        /// <param name="position">Waypoint : Position</param>
        /// <param name="speed">Waypoint : Speed</param>
        /// <returns>The new waypoint added</returns>
        public Waypoint AddWaypoint(Coordinates position, double speed)
        {
            _Waypoints.Add(new Waypoint(position, speed));
            return _Waypoints.Last();
        }

        /// <summary>
        /// Resets the simulator by clearing all data
        /// </summary>
        public void Reset()
        {
            _Waypoints.Clear();
            _GpsDataList.Clear();
            _Timer.Stop();
        }

        /// <summary>
        /// Converts waypoints to points based on frequency
        /// </summary>
        /// <remarks>Fills the internal Gps Data with GPS points</remarks>
        /// <param name="frequency">Frequency of the simulated points</param>
        public virtual string Output(double frequency = 1)
        {
            // Each call rebuilds the fixes from scratch, dropping any not yet emitted.
            _GpsDataList.Clear();
            for (int wptCounter = 0; wptCounter < _Waypoints.Count; wptCounter++)
            {
                var waypoint = _Waypoints[wptCounter];
                double distanceInFt = waypoint.Distance.ConvertTo(DistanceUnits.Feet);
                double speedInFps = Conversion.SpeedMphToFps(waypoint.Speed);
                // Number of fixes for this leg: travel time in seconds times fixes per second.
                // Example: 1000 ft at 10 fps with frequency 2 gives 200 fixes, one every 5 ft.
                double fixCount = distanceInFt / speedInFps * frequency;
                double intervalInFt = distanceInFt / fixCount;
                // Timestamps restart at the current time for every waypoint, so fixes of
                // consecutive legs overlap in time rather than continue on.
                DateTime fixTimeStamp = DateTime.Now;
                // Starts one interval in and stops before the full distance, so neither the
                // waypoint itself nor the leg end is emitted; a leg shorter than one interval
                // gives no fixes.
                for (double distance = intervalInFt; distance < distanceInFt; distance += intervalInFt)
                {
                    var coordinates = GeoUtils.GetDestination(waypoint.Position, Conversion.FeetToKM(distance), waypoint.Course);
                    // Gradient is a percentage: a 5 % gradient raises altitude 5 ft per 100 ft
                    // travelled, added in the altitude's own units.
                    coordinates.Altitude = waypoint.Position.Altitude + new Distance(distance * waypoint.Gradient / 100, DistanceUnits.Feet);
                    GPSData gpsData = new GPSData(false)
                    {
                        Latitude = coordinates.Latitude.ToString(CultureInfo.InvariantCulture),
                        Longitude = coordinates.Longitude.ToString(CultureInfo.InvariantCulture),
                        Altitude = Convert.ToString(coordinates.Altitude.ConvertTo(DistanceUnits.Meter), CultureInfo.InvariantCulture),
                        FixDateTime = fixTimeStamp,
                        GPSFix = "true",
                        Speed = waypoint.Speed.ToString(CultureInfo.InvariantCulture),
                        Course = waypoint.Course.ToString(CultureInfo.InvariantCulture),
                        FixQuality = FIXQUALITY.RTK.ToString(),
                        Satellites = "5",
                        ReadFlag = false
                    };
                    _GpsDataList.Add(gpsData);
                    // Spaces fixes by the period of the frequency, e.g. frequency 2 gives 0.5 s
                    // steps.
                    fixTimeStamp = fixTimeStamp.AddSeconds(1 / frequency);
                }
            }
            return "";
        }

        /// <summary>
        /// Start the timer
        /// </summary>
        public void Start()
        {
            _Timer.Start();
        }

        /// <summary>
        /// Stops the timer
        /// </summary>
        public void Stop()
        {
            _Timer.Stop();
        }

        /// <summary>
        /// Triggers the onGPSData Event
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Timer event args</param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With no subscriber the tick does nothing and keeps the queue intact, so fixes wait
            // until a handler is attached.
            if (onGpsData != null)
            {
                if (this._GpsDataList.Count > 0)
                {
                    onGpsData.Invoke(this, new GpsDataEventArgs
                    {
                        GpsData = this._GpsDataList.First()
                    });
                    // Fixes are consumed: each tick hands out the oldest one and removes it, so a
                    // second run needs Output called again.
                    _GpsDataList.RemoveAt(0);
                    System.Console.WriteLine("Remaing Sim Data:" + _GpsDataList.Count().ToString());
                }
                else
                {
                    // Stops itself once the queue is empty; IsRunning then reports false.
                    _Timer.Stop();
                }
            }
        }

        /// <summary>
        /// Dispose off the timer
        /// </summary>
        public void Dispose()
        {
            // Stopped before disposal so no further Elapsed ticks are raised.
            _Timer.Stop();
            _Timer.Dispose();
        }
    }
}
