/*
 * Parameter identifiers backed by uint. AppConfiguration refers to the nine consecutive ids 0x7D1
 * through 0x7D9, casting each to uint for ParameterId.Id.
 */
namespace DaPelsalixWifiCommLib2.Parameters
{
    public enum ParameterIds : uint
    {
        GnssPositionMessageCount = 0x7D1,
        GnssPositionInfo = 0x7D2,
        GradingImplementControl = 0x7D3,
        RaiseGraderCrs = 0x7D4,
        LowerGraderCrs = 0x7D5,
        ElevationSetPoint = 0x7D6,
        ControllerFeedback = 0x7D7,
        CogSogInfo = 0x7D8,
        AutoPresetsTable = 0x7D9,
        BluetoothDeviceName = 0x802,
        ConnecteBluetoothDeviceName = 0x803,
    }
}
