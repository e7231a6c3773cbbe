// Stand-in for the Android platform: the system side of the app's process (Android's
// ActivityThread and activity manager): the application, the activity stack, permissions and
// the answers of system activities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Runs the activities' lifecycles on the UI thread, in Android's order. Starting an
    /// activity pauses the current one, creates, starts and resumes the new one (then creates
    /// its options menu) and stops the old one; finishing hands the result back to the activity
    /// (or fragment) that asked for it before that one resumes.
    /// </summary>
    internal static class ActivityThread
    {
        private const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private static readonly object _Lock = new object();
        private static readonly List<ActivityRecord> _Stack = new List<ActivityRecord>();
        private static readonly List<Dialog> _Dialogs = new List<Dialog>();
        private static readonly HashSet<string> _Granted = new HashSet<string>();
        private static HashSet<string> _Declared;
        private static Application _Application;
        private static Resources _Resources;

        /// <summary>
        /// The app's assembly, or null when no host started the app.
        /// </summary>
        public static Assembly AppAssembly { get; private set; }

        /// <summary>
        /// The app's package name: its assembly's name in lower case, or "app" without a host.
        /// </summary>
        public static string PackageName => AppAssembly?.GetName().Name.ToLowerInvariant() ?? "app";

        /// <summary>
        /// Told about each lifecycle step ("MainActivity2.OnCreate"), or null.
        /// </summary>
        public static Action<string> Trace { get; set; }

        /// <summary>
        /// The popup menu being shown, or null.
        /// </summary>
        public static PopupMenu OpenPopup { get; set; }

        /// <summary>
        /// The open document request that the host's pick command answers, or null.
        /// </summary>
        public static DocumentRequest PendingDocumentRequest { get; private set; }

        /// <summary>
        /// The application; a plain one is made when no host made it.
        /// </summary>
        public static Application Application
        {
            get
            {
                lock (_Lock)
                {
                    return _Application ?? (_Application = new Application());
                }
            }
        }

        /// <summary>
        /// The app's resources.
        /// </summary>
        public static Resources Resources
        {
            get
            {
                lock (_Lock)
                {
                    return _Resources ?? (_Resources = new Resources());
                }
            }
        }

        /// <summary>
        /// The activities from the bottom of the stack to the top.
        /// </summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (_Lock)
                {
                    return _Stack.Select(r => r.Activity).ToList();
                }
            }
        }

        /// <summary>
        /// The dialogs being shown, oldest first.
        /// </summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                lock (_Lock)
                {
                    return _Dialogs.ToList();
                }
            }
        }

        /// <summary>
        /// Takes the app's assembly: its resources and manifest are read from now on, the
        /// application is created, and what an earlier run left (activities, dialogs, granted
        /// permissions, popup, document request) is forgotten.
        /// </summary>
        public static void Init(Assembly app)
        {
            lock (_Lock)
            {
                AppAssembly = app;
                Android.Content.Res.ResourceTable.SetAppAssembly(app);
                _Resources = new Resources();
                _Declared = null;
                _Application = new Application();
                _Stack.Clear();
                _Dialogs.Clear();
                _Granted.Clear();
                OpenPopup = null;
                PendingDocumentRequest = null;
            }
        }

        /// <summary>
        /// Queues the start of the activity type as the first activity.
        /// </summary>
        public static void Launch(Type activityType)
        {
            Looper.MainLooper.Post(() => Open(activityType, new Intent(Application, activityType), null, -1, null), 0);
        }

        /// <summary>
        /// Starts the activity the intent names, on the UI thread. An app activity is created;
        /// the system's Bluetooth enable request is granted; a document request waits for the
        /// host's pick command; anything else throws ActivityNotFoundException at once.
        /// </summary>
        public static void StartActivity(Activity caller, Intent intent, int requestCode, Fragment fragment)
        {
            Intent target = intent.Unwrap();
            if (target.Component != null)
            {
                if (!typeof(Activity).IsAssignableFrom(target.Component))
                {
                    throw new ActivityNotFoundException("Unable to find explicit activity class " + target.Component.FullName);
                }
                Looper.MainLooper.Post(() => Open(target.Component, target, caller, requestCode, fragment), 0);
            }
            else if (target.Action == BluetoothAdapter.ActionRequestEnable)
            {
                BluetoothAdapter.DefaultAdapter.Enable();
                Looper.MainLooper.Post(() => DeliverResult(caller, fragment, requestCode, Result.Ok, null), 0);
            }
            else if (target.Action == Intent.ActionOpenDocument)
            {
                PendingDocumentRequest = new DocumentRequest(caller, fragment, requestCode, target.GetBooleanExtra(Intent.ExtraAllowMultiple, false));
            }
            else
            {
                throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + target.Action + " }");
            }
        }

        /// <summary>
        /// Answers the open document request with the picked documents; none cancels it.
        /// </summary>
        public static void AnswerDocumentRequest(IList<Android.Net.Uri> uris)
        {
            DocumentRequest request = PendingDocumentRequest;
            if (request == null)
            {
                return;
            }
            PendingDocumentRequest = null;
            Intent data = null;
            if (uris != null && uris.Count > 0)
            {
                data = new Intent();
                data.Data = uris[0];
                if (request.AllowMultiple)
                {
                    data.ClipData = new ClipData(uris);
                }
            }
            Looper.MainLooper.Post(() => DeliverResult(request.Caller, request.Fragment, request.RequestCode, data == null ? Result.Canceled : Result.Ok, data), 0);
        }

        /// <summary>
        /// Queues the finishing of the activity.
        /// </summary>
        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            Looper.MainLooper.Post(() => Close(activity), 0);
        }

        /// <summary>
        /// Queues the finishing of every activity, top first.
        /// </summary>
        public static void FinishAll()
        {
            foreach (Activity activity in Activities.Reverse())
            {
                Finish(activity);
            }
        }

        /// <summary>
        /// Queues the replacement of the activity by a new instance of its type.
        /// </summary>
        public static void Recreate(Activity activity)
        {
            Looper.MainLooper.Post(() =>
            {
                ActivityRecord record = Find(activity);
                if (record == null)
                {
                    return;
                }
                Step(activity, "OnPause", activity.PerformPause);
                Step(activity, "OnStop", activity.PerformStop);
                Step(activity, "OnDestroy", activity.PerformDestroy);
                Activity created = (Activity)Activator.CreateInstance(activity.GetType());
                created.Intent = activity.Intent;
                lock (_Lock)
                {
                    record.Activity = created;
                }
                Bring(created);
            }, 0);
        }

        /// <summary>
        /// Granted when the app asked for the permission and its manifest declares it.
        /// </summary>
        public static Permission CheckPermission(string permission)
        {
            lock (_Lock)
            {
                return _Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        /// <summary>
        /// Shows the system's permission dialog: the activity pauses, and once the screen has
        /// settled the permissions the manifest declares are granted and the others denied, the
        /// activity gets the answer and resumes.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Looper.MainLooper.Post(() =>
            {
                Trace?.Invoke("permission request " + string.Join(", ", permissions));
                Step(activity, "OnPause", activity.PerformPause);
                Looper.MainLooper.PostWhenIdle(() =>
                {
                    Permission[] results = Answer(permissions);
                    Step(activity, "OnRequestPermissionsResult", () => activity.OnRequestPermissionsResult(requestCode, permissions, results));
                    Step(activity, "OnResume", activity.PerformResume);
                });
            }, 0);
        }

        /// <summary>
        /// Notes a dialog as shown.
        /// </summary>
        public static void AddDialog(Dialog dialog)
        {
            lock (_Lock)
            {
                if (!_Dialogs.Contains(dialog))
                {
                    _Dialogs.Add(dialog);
                }
            }
        }

        /// <summary>
        /// Notes a dialog as no longer shown.
        /// </summary>
        public static void RemoveDialog(Dialog dialog)
        {
            lock (_Lock)
            {
                _Dialogs.Remove(dialog);
            }
        }

        /// <summary>
        /// Grants the permissions the manifest declares and denies the others.
        /// </summary>
        private static Permission[] Answer(string[] permissions)
        {
            Permission[] results = new Permission[permissions.Length];
            lock (_Lock)
            {
                HashSet<string> declared = DeclaredPermissions();
                for (int i = 0; i < permissions.Length; i++)
                {
                    if (declared.Contains(permissions[i]))
                    {
                        _Granted.Add(permissions[i]);
                        results[i] = Permission.Granted;
                    }
                    else
                    {
                        results[i] = Permission.Denied;
                    }
                }
            }
            return results;
        }

        private static void Open(Type type, Intent intent, Activity caller, int requestCode, Fragment fragment)
        {
            Activity activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            ActivityRecord callerRecord = caller == null ? null : Find(caller);
            Activity previous = Top();
            if (previous != null)
            {
                Step(previous, "OnPause", previous.PerformPause);
            }
            lock (_Lock)
            {
                _Stack.Add(new ActivityRecord(activity, callerRecord, requestCode, fragment));
            }
            Bring(activity);
            if (previous != null)
            {
                Step(previous, "OnStop", previous.PerformStop);
            }
        }

        private static void Bring(Activity activity)
        {
            Step(activity, "OnCreate", () => activity.PerformCreate(null));
            Step(activity, "OnStart", activity.PerformStart);
            Step(activity, "OnResume", activity.PerformResume);
            Step(activity, "OnCreateOptionsMenu", activity.PerformCreateOptionsMenu);
        }

        private static void Close(Activity activity)
        {
            ActivityRecord record = Find(activity);
            if (record == null)
            {
                return;
            }
            bool top = Top() == activity;
            if (top)
            {
                Step(activity, "OnPause", activity.PerformPause);
            }
            lock (_Lock)
            {
                _Stack.Remove(record);
            }
            Activity next = top ? Top() : null;
            if (next != null)
            {
                Step(next, "OnStart", next.PerformStart);
                if (record.Caller != null && record.Caller.Activity == next && record.RequestCode >= 0)
                {
                    DeliverResult(next, record.Fragment, record.RequestCode, activity.ResultCode, activity.ResultData);
                }
                Step(next, "OnResume", next.PerformResume);
            }
            else if (record.Caller != null && record.RequestCode >= 0)
            {
                DeliverResult(record.Caller.Activity, record.Fragment, record.RequestCode, activity.ResultCode, activity.ResultData);
            }
            if (top)
            {
                Step(activity, "OnStop", activity.PerformStop);
            }
            Step(activity, "OnDestroy", activity.PerformDestroy);
            if (Top() == null)
            {
                Trace?.Invoke("no activity left");
            }
        }

        private static void DeliverResult(Activity caller, Fragment fragment, int requestCode, Result resultCode, Intent data)
        {
            if (requestCode < 0)
            {
                return;
            }
            if (fragment != null)
            {
                fragment.OnActivityResult(requestCode, resultCode, data);
            }
            else if (caller != null)
            {
                caller.DispatchActivityResult(requestCode, resultCode, data);
            }
        }

        private static void Step(Activity activity, string name, Action step)
        {
            Trace?.Invoke(activity.GetType().Name + "." + name);
            step();
        }

        private static Activity Top()
        {
            lock (_Lock)
            {
                return _Stack.Count == 0 ? null : _Stack[_Stack.Count - 1].Activity;
            }
        }

        private static ActivityRecord Find(Activity activity)
        {
            lock (_Lock)
            {
                return _Stack.FirstOrDefault(r => r.Activity == activity);
            }
        }

        /// <summary>
        /// The permissions of the app's manifest (AndroidManifest.xml beside the app or in its
        /// Properties folder); none when there is no manifest.
        /// </summary>
        private static HashSet<string> DeclaredPermissions()
        {
            if (_Declared != null)
            {
                return _Declared;
            }
            _Declared = new HashSet<string>();
            string[] candidates =
            {
                Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"),
                Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")
            };
            string file = candidates.FirstOrDefault(File.Exists);
            if (file != null)
            {
                XName name = XName.Get("name", AndroidNamespace);
                foreach (XElement permission in XDocument.Load(file).Root.Elements("uses-permission"))
                {
                    string value = (string)permission.Attribute(name);
                    if (value != null)
                    {
                        _Declared.Add(value);
                    }
                }
            }
            return _Declared;
        }

        /// <summary>
        /// An activity on the stack with the request that started it.
        /// </summary>
        private sealed class ActivityRecord
        {
            public ActivityRecord(Activity activity, ActivityRecord caller, int requestCode, Fragment fragment)
            {
                Activity = activity;
                Caller = caller;
                RequestCode = requestCode;
                Fragment = fragment;
            }

            public Activity Activity { get; set; }

            public ActivityRecord Caller { get; }

            public int RequestCode { get; }

            public Fragment Fragment { get; }
        }

        /// <summary>
        /// A document request waiting for the host's pick command.
        /// </summary>
        internal sealed class DocumentRequest
        {
            public DocumentRequest(Activity caller, Fragment fragment, int requestCode, bool allowMultiple)
            {
                Caller = caller;
                Fragment = fragment;
                RequestCode = requestCode;
                AllowMultiple = allowMultiple;
            }

            /// <summary>
            /// The activity that asked.
            /// </summary>
            public Activity Caller { get; }

            /// <summary>
            /// The fragment that asked, or null.
            /// </summary>
            public Fragment Fragment { get; }

            /// <summary>
            /// The request code.
            /// </summary>
            public int RequestCode { get; }

            /// <summary>
            /// Whether several documents may be picked.
            /// </summary>
            public bool AllowMultiple { get; }
        }
    }
}
