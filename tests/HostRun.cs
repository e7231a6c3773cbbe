using System;
using System.IO;
using Android.App;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the app on the Android host stand-in in this process, as the start command does, with
    /// a script of host commands, and returns what the host printed. Host runs share the UI thread
    /// and the console, so every test class that uses it is in the "Host" collection.
    /// </summary>
    internal static class HostRun
    {
        /// <summary>
        /// Runs the script in a new data folder (or the one given, to keep preferences and files
        /// between runs), with the screen and bonded Bluetooth devices given.
        /// </summary>
        public static string Run(string script, string dataDir = null, string screen = null, string bluetoothDevices = null)
        {
            Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", dataDir ?? NewDataDir());
            Environment.SetEnvironmentVariable("CALTANO_SCREEN", screen);
            Environment.SetEnvironmentVariable("CALTANO_BT_DEVICES", bluetoothDevices);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(script.Replace("\r\n", "\n") + "\nquit\n"));
                Console.SetOut(output);
                AndroidHost.Run(typeof(CaltaNo.MainActivity2).Assembly, new string[0]);
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// A new empty data folder under the temporary folder.
        /// </summary>
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "caltano-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The text printed after the first echo of the command.
        /// </summary>
        public static string After(string output, string command)
        {
            int at = output.IndexOf("> " + command, StringComparison.Ordinal);
            Assert.True(at >= 0, "no '" + command + "' in:\n" + output);
            return output.Substring(at);
        }
    }
}
