// Stand-in for the Android platform: Android.App.Activity of Mono.Android.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A screen of the app and the context its code runs in. The activity thread runs its
    /// lifecycle in Android's order on the UI thread; the content view is a frame that holds the
    /// inflated layout.
    /// </summary>
    public class Activity : Context
    {
        private FrameLayout _Content;
        private FragmentManager _FragmentManager;
        private ActionBar _ActionBar;
        private MenuInflater _MenuInflater;

        /// <summary>
        /// Creates the activity; the activity thread does it when the activity is started.
        /// </summary>
        public Activity()
        {
        }

        /// <summary>
        /// The intent that started the activity.
        /// </summary>
        public Intent Intent { get; set; }

        /// <summary>
        /// The activity's action bar.
        /// </summary>
        public ActionBar ActionBar => _ActionBar ?? (_ActionBar = new ActionBar(this));

        /// <summary>
        /// The manager of the activity's fragments.
        /// </summary>
        public FragmentManager FragmentManager => _FragmentManager ?? (_FragmentManager = new FragmentManager(this));

        /// <summary>
        /// Fills menus from menu resources.
        /// </summary>
        public MenuInflater MenuInflater => _MenuInflater ?? (_MenuInflater = new MenuInflater(this));

        /// <summary>
        /// The orientation the activity asks for.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>
        /// The frame that holds the content view.
        /// </summary>
        internal FrameLayout Content => _Content ?? (_Content = new FrameLayout(this));

        /// <summary>
        /// The options menu once created, or null.
        /// </summary>
        internal MenuBuilder OptionsMenu { get; private set; }

        /// <summary>
        /// The result set by SetResult; Canceled until then.
        /// </summary>
        internal Result ResultCode { get; private set; } = Result.Canceled;

        /// <summary>
        /// The result data set by SetResult, or null.
        /// </summary>
        internal Intent ResultData { get; private set; }

        /// <summary>
        /// True once Finish was called.
        /// </summary>
        internal bool IsFinishing { get; set; }

        /// <summary>
        /// Asks for a window feature; always granted.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return true;
        }

        /// <summary>
        /// Inflates the layout as the activity's content, replacing the previous content.
        /// </summary>
        public virtual void SetContentView(int layoutResID)
        {
            ClearContent();
            LayoutInflater.From(this).Inflate(layoutResID, Content, true);
        }

        /// <summary>
        /// Makes the view the activity's content.
        /// </summary>
        internal void SetContentView(View view)
        {
            ClearContent();
            Content.AddView(view);
        }

        /// <summary>
        /// The content view or descendant with the id, or null.
        /// </summary>
        public View FindViewById(int id)
        {
            return _Content?.FindViewById(id);
        }

        /// <summary>
        /// The view with the id as the given type, or null.
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// Runs the action at once on the UI thread, or queues it there from another thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action, 0);
            }
        }

        /// <summary>
        /// Starts the activity the intent names; its result comes back to OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityThread.StartActivity(this, intent, requestCode, null);
        }

        /// <summary>
        /// Starts the activity the intent names.
        /// </summary>
        public override void StartActivity(Intent intent)
        {
            ActivityThread.StartActivity(this, intent, -1, null);
        }

        /// <summary>
        /// Sets the result handed to the starting activity when this one finishes.
        /// </summary>
        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        /// <summary>
        /// Sets the result and its data.
        /// </summary>
        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Closes the activity.
        /// </summary>
        public virtual void Finish()
        {
            ActivityThread.Finish(this);
        }

        /// <summary>
        /// Closes this activity and all below it.
        /// </summary>
        public void FinishAffinity()
        {
            ActivityThread.FinishAll();
        }

        /// <summary>
        /// Destroys the activity and creates a new instance in its place.
        /// </summary>
        public void Recreate()
        {
            ActivityThread.Recreate(this);
        }

        /// <summary>
        /// Asks for the permissions; the answer comes to OnRequestPermissionsResult.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            ActivityThread.RequestPermissions(this, permissions, requestCode);
        }

        /// <summary>
        /// Called when the activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called when the activity becomes visible.
        /// </summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Called when the activity comes to the front.
        /// </summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Called when the activity leaves the front.
        /// </summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// Called when the activity is no longer visible.
        /// </summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// Called before the activity is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called for the back key; finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Called when the device configuration changes.
        /// </summary>
        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        /// <summary>
        /// Called with the result of an activity started for a result.
        /// </summary>
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// Called with the answer to RequestPermissions.
        /// </summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Called once to fill the options menu; true to show it.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        /// <summary>
        /// Called when an options menu item is chosen; true when handled.
        /// </summary>
        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Creates the activity and then its fragments.
        /// </summary>
        internal void PerformCreate(Bundle savedInstanceState)
        {
            FragmentManager.DispatchCreate();
            OnCreate(savedInstanceState);
            FragmentManager.DispatchActivityCreated();
        }

        /// <summary>
        /// Starts the activity and then its fragments.
        /// </summary>
        internal void PerformStart()
        {
            OnStart();
            FragmentManager.DispatchStart();
        }

        /// <summary>
        /// Resumes the activity and then its fragments.
        /// </summary>
        internal void PerformResume()
        {
            OnResume();
            FragmentManager.DispatchResume();
        }

        /// <summary>
        /// Pauses the fragments and then the activity.
        /// </summary>
        internal void PerformPause()
        {
            FragmentManager.DispatchPause();
            OnPause();
        }

        /// <summary>
        /// Stops the fragments and then the activity.
        /// </summary>
        internal void PerformStop()
        {
            FragmentManager.DispatchStop();
            OnStop();
        }

        /// <summary>
        /// Destroys the fragments and then the activity.
        /// </summary>
        internal void PerformDestroy()
        {
            FragmentManager.DispatchDestroy();
            OnDestroy();
        }

        /// <summary>
        /// Creates the options menu, as Android does once the activity is first shown.
        /// </summary>
        internal void PerformCreateOptionsMenu()
        {
            MenuBuilder menu = new MenuBuilder();
            OptionsMenu = OnCreateOptionsMenu(menu) ? menu : null;
        }

        /// <summary>
        /// Hands a result to the activity.
        /// </summary>
        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        private void ClearContent()
        {
            while (Content.ChildCount > 0)
            {
                Content.RemoveChild(Content.GetChildAt(0));
            }
        }
    }
}
