// Stand-in for the Android platform: the start of the app's process, which the app's
// generated Main calls.
using System;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Starts the app on the stand-in: creates the Application, then the activity marked
    /// [Activity(MainLauncher = true)] with its lifecycle on the UI thread, printing each step
    /// as "host: ..." on standard output; then prints the screen and runs the commands read from
    /// standard input (HostCommands).
    /// </summary>
    public static class AndroidHost
    {
        /// <summary>
        /// Runs the app of the assembly until the input says quit or ends, when the activities are
        /// finished, or until the app has finished its last activity.
        /// </summary>
        public static void Run(Assembly app, string[] args)
        {
            ActivityThread.Trace = step => Console.WriteLine("host: " + step);
            try
            {
                ActivityThread.Init(app);
                Console.WriteLine("host: application " + app.GetName().Name + " created");
                Type launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null)
                {
                    Console.WriteLine("host: no activity has MainLauncher = true");
                    return;
                }
                Console.WriteLine("host: starting " + launcher.FullName);
                ActivityThread.Launch(launcher);
                Looper.MainLooper.WaitUntilIdle(10000);
                Console.WriteLine("host: " + launcher.Name + " is running");
                HostCommands.Show();
                HostCommands.Run(Console.In);
                if (ActivityThread.Activities.Count > 0)
                {
                    Looper.MainLooper.Post(ActivityThread.FinishAll, 0);
                    Looper.MainLooper.WaitUntilIdle(10000);
                }
            }
            finally
            {
                Console.Out.Flush();
                ActivityThread.Trace = null;
            }
        }
    }
}
