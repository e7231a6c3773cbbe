namespace CaltaNo
{
    /// <summary>
    /// Different Sizes that the TB can support
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Implicit values 0, 1, 2. Reordering changes any stored numeric value.
        /// </summary>
        Small,
        Medium,
        Large
    }
}
