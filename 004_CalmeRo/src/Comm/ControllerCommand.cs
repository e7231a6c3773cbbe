namespace CalmeRo.Comm
{
    /// <summary>
    /// These values go to the controller as integers, so the numbers must stay fixed.
    /// </summary>
    public enum ControllerCommand : int
    {
        ManControlGrader = 0,
        AutoControlGrader = 1,
        GraderLowerCrs = 2,
        GraderRaiseCrs = 3,
        AutoPresets = 4,
        PidConfig = 5,
        UpdateFirmware = 6,
        AccessPointInfo = 7
    }
}
