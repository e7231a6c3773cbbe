namespace RenviRio.Parameters
{
    /// <summary>
    /// The kind of page a category of parameters appears on.
    /// </summary>
    public enum PageType
    {
        Config
    }
}
