/*
 * Device parameter ids counting up from 2001, so AutoPresetsTable is 2009; a second group starts
 * at 2050.
 */
namespace GradingAssistDemo.Models
{
    public enum ParameterId : int
    {
        GnssPositionMessageCount = 2001,
        GnssPositionInfo,
        GradingImplementControl,
        RaiseGraiderCrs,
        LowerGraiderCrs,
        ElevationSetPoint,
        ControllerFeedback,
        CogSogInfo,
        AutoPresetsTable,
        BluetoothDeviceName = 2050,
        ConnecteBluetoothDeviceName
    }
}
