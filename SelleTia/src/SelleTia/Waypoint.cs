/*
 * A track point with a speed and the leg values toward the next point. Update sets Distance,
 * Gradient in percent (a rise of 2 over 100 gives 2) and Course in degrees. Until Update runs,
 * Course is -1 and Distance is 0.
 */
namespace SelleTia
{
    public class Waypoint
    {
        public Waypoint(Coordinates position, double speed)
        {
            Position = position;
            Speed = speed;
            Course = -1;
            Distance = 0.0;
        }

        /// <summary>
        /// Metric
        /// </summary>
        public Coordinates Position { get; set; }

        /// <summary>
        /// Metric
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Degrees
        /// </summary>
        public double Course { get; private set; }

        /// <summary>
        /// Metric
        /// </summary>
        public Distance Distance { get; private set; }

        /// <summary>
        /// Percent
        /// </summary>
        public double Gradient { get; private set; }

        /// <summary>
        /// Distance is set first because the gradient divides by it.
        /// </summary>
        public virtual void Update(Coordinates nextPosition)
        {
            Distance = GeoUtils.GetDistance(Position, nextPosition);
            Gradient = GeoUtils.CalculateGradient(Position.Altitude, nextPosition.Altitude, Distance);
            Course = GeoUtils.GetHeading(Position, nextPosition);
        }
    }
}
