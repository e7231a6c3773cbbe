namespace RenviRio.Parameters
{
    /// <summary>
    /// Identifies a parameter on one of the controllers.
    /// </summary>
    public class ParameterId
    {
        /// <summary>
        /// The parameter's id on the controller.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Which controller holds the parameter.
        /// </summary>
        public int ControllerIndex { get; set; }
    }
}
