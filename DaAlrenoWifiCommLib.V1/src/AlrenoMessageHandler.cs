/*
 * Turns comma-separated controller messages that start with "$DAGNSS" or "$DAVER" into a GPSData
 * object or a version pair, and builds comma-separated command strings to send to the controller.
 * The three static methods share no state and can be called in any order. When the prefix or the
 * field count does not match, the parsers return null or null parts instead of throwing.
 */
using SelleTia;
using CalmeRo;
using CalmeRo.Comm;
using System;
using System.Globalization;

namespace DaAlrenoWifiCommLib.V1
{
    public class AlrenoMessageHandler
    {

        // $DAGNSS,date,Latitude,Longitude,Altitude,Speed,Course,NumSatelites,HDOP,FixQuality
        public static GPSData ParseGnss(string message )
        {
            GPSData data = null;
            // A message with a different prefix returns null before it is split.
            if (!message.StartsWith("$DAGNSS")) return data;
            string[] items = message?.Split(',', StringSplitOptions.None);
            try
            {
                // With fewer than ten fields, data stays null. Extra fields are ignored.
                if ( items.Length >= 10 )
                {
                    data = new GPSData(false);
                    // The date field must be exactly fourteen digits: two each for day, month,
                    // two-digit year, hour, minute, second and hundredths. Any other shape throws,
                    // and the catch returns null.
                    data.FixDateTime = DateTime.ParseExact(items[1], "ddMMyyHHmmssff", CultureInfo.InvariantCulture);
                    data.Latitude = items[2];
                    data.Longitude = items[3];
                    data.Altitude = items[4];
                    data.Speed = items[5];
                    data.Course = items[6];
                    data.Satellites = items[7];
                    data.HDOP = items[8];
                    data.FixQuality = items[9];

                    // Enum.Parse accepts a member name or a numeric string. An unknown value
                    // throws, which discards the whole record even though its fields were already
                    // set.
                    FIXQUALITY fq = ((FIXQUALITY)Enum.Parse(typeof(FIXQUALITY), items[9]));
                    // Any other FIXQUALITY member marks the record as having no fix.
                    if (fq == FIXQUALITY.gps || fq == FIXQUALITY.differential || fq == FIXQUALITY.rtk || fq == FIXQUALITY.floatrtk || fq == FIXQUALITY.ppp || fq == FIXQUALITY.dr)
                    {
                        data.GPSFix = "true";
                    }
                    else
                    {
                        data.GPSFix = "false";
                    }
                    data.ReadFlag = false;
                }

            }
            catch (Exception)
            {
                data = null;
            }
            return data;
        }

        public static (string major, string minor) ParseFirmwareVersion(string message)
        {
            string major = null;
            string minor = null;
            if (!message.StartsWith("$DAVER")) return (major,minor);
            string[] items = message?.Split(',', StringSplitOptions.None);
            // With fewer than three fields, both parts stay null.
            if (items.Length >= 3)
            {
                major = items[1];
                minor = items[2];
            }
            return (major, minor);
        }

        public static string GetCommandMessage(ControllerCommand cmd, params object[] paras)
        {
            string message = string.Empty;
            switch (cmd)
            {
                case ControllerCommand.Steer:
                    // The (int) and (byte) casts below unbox, so each parameter must already be
                    // boxed as that exact type.
                    message = $"{(int)cmd},{(int)paras[0]}";
                    break;
                case ControllerCommand.AutoSteer:
                    // When the distance is missing it is 0. The format keeps up to six decimals
                    // and drops trailing zeros, so 2.0 gives "2" and 1.25 gives "1.25".
                    double distance = (paras != null && paras.Length > 1 && paras[1] != null) ? ((double)paras[1]) : 0;
                    message = $"{(int)cmd},{(int)paras[0]},{distance:0.######}";
                    break;
                case ControllerCommand.EngineState:
                    message = $"{(int)cmd},{((byte)paras[0])}";
                    break;
                case ControllerCommand.DriveMode:
                    message = $"{(int)cmd},{((byte)paras[0])}";
                    break;
                case ControllerCommand.PIDTuning:
                    message = $"{(int)cmd},{(paras[0]).ToString()},{(paras[1]).ToString()}" ;
                    break;
                case ControllerCommand.ControllerPID:
                    // With fewer than three parameters, the message stays empty.
                    if (paras.Length >= 3) {
                        message = $"{(int)cmd},{paras[0]},{paras[1]},{paras[2]}";
                    }   
                    break;
                case ControllerCommand.StopUnit:
                    message = $"{(int)cmd},{paras[0]},{paras[1]}";
                    break;
                case ControllerCommand.MotorCurrent:
                    message = $"{(int)cmd},{paras[0]},{paras[1]}";
                    break;
                default:
                    throw new NotImplementedException("Not Recognized Command:" + cmd.ToString());
            }
            return message;
        }
    }
}
