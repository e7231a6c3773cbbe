namespace CaltaNo
{
    /// <summary>
    /// Types of Image files
    /// </summary>
    public enum ImageFileType
    {
        /// <summary>
        /// Implicit values follow declaration order. Add new members at the end.
        /// </summary>
        Bmp,
        Jpg,
        Png
    }
}
