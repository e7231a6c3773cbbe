/*
 * Checks AlrenoMessageHandler's comma-separated text in both directions. GetCommandMessage writes
 * a command number followed by its arguments, and the asserts fix the number each
 * ControllerCommand maps to. ParseGnss turns a GNSS sentence into GPSData. It returns null for a
 * bad date field or for a different sentence, which ParseFirmwareVersion reads instead.
 */
using CalmeRo.Comm;
using DaAlrenoWifiCommLib.V1;
using SelleTia;
using Xunit;

namespace Tests
{
    public class DaAlrenoTests
    {
        [Fact]
        public void CommandsBecomeTheControllersText()
        {
            Assert.Equal("0,2", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.Steer, 2));
            // 2.50 is written as 2.5, so trailing zeros are dropped.
            Assert.Equal("1,1,2.5", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.AutoSteer, 1, 2.50));
            // Given only one argument, AutoSteer still yields three fields, with 0 filled in.
            Assert.Equal("1,1,0", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.AutoSteer, 1));
            Assert.Equal("2,3", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.EngineState, (byte)3));
            Assert.Equal("3,4", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.DriveMode, (byte)4));
            Assert.Equal("4,10,90", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.PIDTuning, 10, 90));
            Assert.Equal("5,1.5,0.2,0", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.ControllerPID, 1.5, 0.2, 0));
            // ControllerPID with too few arguments gives an empty string, not a short message.
            Assert.Equal("", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.ControllerPID, 1.5));
            // Text arguments are passed through as they are, with no quoting.
            Assert.Equal("6,http://host/fw.bin,1.2", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.StopUnit, "http://host/fw.bin", "1.2"));
            Assert.Equal("7,field,secret", AlrenoMessageHandler.GetCommandMessage(ControllerCommand.MotorCurrent, "field", "secret"));
        }

        [Fact]
        public void GnssMessageBecomesAFix()
        {
            // The second field is a date-time; only position, fix type and the two flags are
            // checked.
            GPSData data = AlrenoMessageHandler.ParseGnss("$DAGNSS,03041512304550,49.71,-98.52,100.5,12.0,90.0,14,0.8,rtk");

            Assert.Equal(49.71, data.Position.Latitude, 6);
            Assert.Equal(-98.52, data.Position.Longitude, 6);
            Assert.Equal(100.5, data.Position.Altitude.ConvertTo(DistanceUnits.Meter), 6);
            // The fix type "rtk" becomes the RTK quality name, and GPSFix holds a bool in its
            // string form.
            Assert.Equal(FIXQUALITY.RTK.ToString(), data.FixQuality);
            Assert.Equal(bool.TrueString, data.GPSFix);
            // A newly parsed fix starts with ReadFlag false.
            Assert.False(data.ReadFlag);

            // A fix type of "Invalid" still parses, but GPSFix becomes false.
            Assert.Equal(bool.FalseString, AlrenoMessageHandler.ParseGnss("$DAGNSS,03041512304550,49.71,-98.52,100.5,12.0,90.0,14,0.8,Invalid").GPSFix);
            Assert.Null(AlrenoMessageHandler.ParseGnss("$DAGNSS,bad-date,49.71,-98.52,100.5,12.0,90.0,14,0.8,rtk"));
            Assert.Null(AlrenoMessageHandler.ParseGnss("$DAVER,1,2"));
            // The version sentence yields its two fields as a pair of strings.
            Assert.Equal(("1", "2"), AlrenoMessageHandler.ParseFirmwareVersion("$DAVER,1,2"));
        }
    }
}
