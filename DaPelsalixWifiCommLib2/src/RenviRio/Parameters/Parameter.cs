namespace RenviRio.Parameters
{
    /// <summary>
    /// A parameter of the application, known by its description.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// What the parameter is and how its value is laid out.
        /// </summary>
        public ParameterDescriptor Description { get; set; }
    }
}
