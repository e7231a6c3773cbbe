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
        /// between runs), with the screen and bonded Bluetooth devices given; a script line
        /// "# ..." calls the hook when the host reads it.
        /// </summary>
        public static string Run(string script, string dataDir = null, string screen = null, string bluetoothDevices = null, Action hook = null)
        {
            Environment.SetEnvironmentVariable("CALTANO_DATA_DIR", dataDir ?? NewDataDir());
            Environment.SetEnvironmentVariable("CALTANO_SCREEN", screen);
            Environment.SetEnvironmentVariable("CALTANO_BT_DEVICES", bluetoothDevices);
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new Script(script.Replace("\r\n", "\n") + "\nquit\n", hook));
                Console.SetOut(TextWriter.Synchronized(output));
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

        private sealed class Script : StringReader
        {
            private readonly Action _Hook;

            public Script(string text, Action hook) : base(text)
            {
                _Hook = hook;
            }

            public override string ReadLine()
            {
                string line = base.ReadLine();
                if (line != null && line.StartsWith("#", StringComparison.Ordinal))
                {
                    _Hook?.Invoke();
                }
                return line;
            }
        }
    }
}
