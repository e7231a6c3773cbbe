// Stand-in for the Android platform: Android.Content.Intent of Mono.Android.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// A request to start an activity, or a broadcast: an action or an explicit activity type,
    /// with data, categories and extras.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        /// <summary>
        /// Action: show the data to the user.
        /// </summary>
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>
        /// Action: let the user pick documents (the host's pick command answers it).
        /// </summary>
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";

        /// <summary>
        /// Category: only documents that can be opened as a stream.
        /// </summary>
        public const string CategoryOpenable = "android.intent.category.OPENABLE";

        /// <summary>
        /// Extra: the MIME types a picker may offer (string array).
        /// </summary>
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        /// <summary>
        /// Extra: whether a picker may return several items (boolean).
        /// </summary>
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        private const string ActionChooser = "android.intent.action.CHOOSER";
        private const string ExtraIntent = "android.intent.extra.INTENT";

        private readonly Bundle _Extras = new Bundle();
        private readonly List<string> _Categories = new List<string>();
        private bool _HasExtras;
        private string _MimeType;

        /// <summary>
        /// Creates an empty intent, such as one that carries a result.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// Creates an intent for the given action.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// Creates an intent that starts the given activity type of the app.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// The action, such as BluetoothDevice.ActionFound, or null for an explicit intent.
        /// </summary>
        public string Action { get; }

        /// <summary>
        /// The data Uri, or null.
        /// </summary>
        public Android.Net.Uri Data { get; internal set; }

        /// <summary>
        /// The items a picker returned, or null.
        /// </summary>
        public ClipData ClipData { get; internal set; }

        /// <summary>
        /// The extras, or null when there are none.
        /// </summary>
        public Bundle Extras => _HasExtras ? _Extras : null;

        /// <summary>
        /// The activity type of an explicit intent, or null.
        /// </summary>
        internal Type Component { get; }

        /// <summary>
        /// The categories added to the intent.
        /// </summary>
        internal IReadOnlyList<string> Categories => _Categories;

        /// <summary>
        /// The MIME type, or null.
        /// </summary>
        internal string MimeType => _MimeType;

        /// <summary>
        /// Wraps the target in a chooser intent with the given title.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            Intent chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, (object)target);
            return chooser;
        }

        /// <summary>
        /// Sets the data Uri and the MIME type.
        /// </summary>
        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            _MimeType = type;
            return this;
        }

        /// <summary>
        /// Sets the MIME type.
        /// </summary>
        public Intent SetType(string type)
        {
            _MimeType = type;
            return this;
        }

        /// <summary>
        /// Adds a category.
        /// </summary>
        public Intent AddCategory(string category)
        {
            _Categories.Add(category);
            return this;
        }

        /// <summary>
        /// Adds a string extra.
        /// </summary>
        public Intent PutExtra(string name, string value)
        {
            return PutExtra(name, (object)value);
        }

        /// <summary>
        /// Adds a string array extra.
        /// </summary>
        public Intent PutExtra(string name, string[] value)
        {
            return PutExtra(name, (object)value);
        }

        /// <summary>
        /// Adds a boolean extra.
        /// </summary>
        public Intent PutExtra(string name, bool value)
        {
            return PutExtra(name, (object)value);
        }

        /// <summary>
        /// The string array extra of the given name, or null.
        /// </summary>
        public string[] GetStringArrayExtra(string name)
        {
            return _Extras.Get(name) as string[];
        }

        /// <summary>
        /// The boolean extra of the given name, or the default.
        /// </summary>
        internal bool GetBooleanExtra(string name, bool defaultValue)
        {
            object value = _Extras.Get(name);
            return value is bool flag ? flag : defaultValue;
        }

        /// <summary>
        /// The extra of the given name, or null when there is none.
        /// </summary>
        public object GetParcelableExtra(string name)
        {
            return _Extras.Get(name);
        }

        /// <summary>
        /// The activity that would handle the intent, or null when none would: the app's own
        /// activities and the document picker exist; other apps do not.
        /// </summary>
        public ActivityInfo ResolveActivityInfo(PackageManager pm, int flags)
        {
            Intent target = Unwrap();
            if (target.Component != null)
            {
                return new ActivityInfo(target.Component.FullName);
            }
            if (target.Action == ActionOpenDocument)
            {
                return new ActivityInfo("com.android.documentsui.picker.PickActivity");
            }
            return null;
        }

        /// <summary>
        /// The intent a chooser wraps, or this intent.
        /// </summary>
        internal Intent Unwrap()
        {
            return Action == ActionChooser && _Extras.Get(ExtraIntent) is Intent target ? target : this;
        }

        /// <summary>
        /// Adds an extra of any type; used by the stand-in's services that send broadcasts.
        /// </summary>
        internal Intent PutExtra(string name, object value)
        {
            _Extras.Put(name, value);
            _HasExtras = true;
            return this;
        }
    }
}
