namespace CaltaNo.Oxy
{
    /// <summary>
    /// Additional nodes to be managed with multipoint slopes
    /// </summary>
    public enum AnchorMode
    {
        /// <summary>
        /// Implicit values follow declaration order. Add new members at the end.
        /// </summary>
        Select,
        New,
        Edit
    }
}
