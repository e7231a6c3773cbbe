/*
 * A waypoint that also carries a grade value set at construction, alongside position and speed.
 */
namespace SelleTia
{
    public class TrackPoint : Waypoint
    {
        public double DefinedGrade { get; set; }

        public TrackPoint(Coordinates position, double speed, double definedGrade) : base(position, speed)
        {
            DefinedGrade = definedGrade;
        }
    }
}
