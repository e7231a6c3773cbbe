namespace SelleTia
{
    /// <summary>
    /// A position that carries a weight, such as a proposed elevation beside the surveyed one.
    /// </summary>
    public class WeightedCoordinates<T>
    {
        public Coordinates Coordinates { get; set; }

        public T Weight { get; set; }

        public WeightedCoordinates(Coordinates coordinates, T weight)
        {
            Coordinates = coordinates;
            Weight = weight;
        }
    }
}
