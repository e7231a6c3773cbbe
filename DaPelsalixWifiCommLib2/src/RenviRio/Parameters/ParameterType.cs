namespace RenviRio.Parameters
{
    /// <summary>
    /// How a parameter's value is represented.
    /// </summary>
    public enum ParameterType
    {
        Numeric,
        UserDefinedByteArray
    }
}
