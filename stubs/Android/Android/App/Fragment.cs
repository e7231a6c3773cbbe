// Stand-in for the Android platform: Android.App.Fragment of Mono.Android.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A part of an activity's screen with its own lifecycle, which the activity's fragment
    /// manager runs.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public Fragment()
        {
        }

        /// <summary>
        /// The activity the fragment is attached to, or null.
        /// </summary>
        public Activity Activity { get; internal set; }

        /// <summary>
        /// The activity as a context, or null.
        /// </summary>
        public Context Context => Activity;

        /// <summary>
        /// The app's resources; throws when the fragment is not attached, as on Android.
        /// </summary>
        public Resources Resources => Activity?.Resources ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to Activity");

        /// <summary>
        /// The activity's fragment manager while attached, or null.
        /// </summary>
        public FragmentManager FragmentManager => Activity?.FragmentManager;

        /// <summary>
        /// The fragment set by SetTargetFragment, or null.
        /// </summary>
        public Fragment TargetFragment { get; private set; }

        /// <summary>
        /// The id: the layout element's or the container's.
        /// </summary>
        internal int Id { get; set; }

        /// <summary>
        /// The tag given when added, or null.
        /// </summary>
        internal string Tag { get; set; }

        /// <summary>
        /// The id of the view the fragment's view is added to, or 0.
        /// </summary>
        internal int ContainerId { get; set; }

        /// <summary>
        /// True for a fragment declared in a layout.
        /// </summary>
        internal bool FromLayout { get; set; }

        /// <summary>
        /// True while hidden.
        /// </summary>
        internal bool Hidden { get; set; }

        /// <summary>
        /// The lifecycle state: 0 none, 1 created, 2 activity created, 3 started, 4 resumed.
        /// </summary>
        internal int State { get; set; }

        /// <summary>
        /// The fragment's view, or null.
        /// </summary>
        internal View View { get; set; }

        /// <summary>
        /// Names the fragment that gets this one's results.
        /// </summary>
        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
        }

        /// <summary>
        /// Starts the activity the intent names; its result comes to this fragment's
        /// OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityThread.StartActivity(Activity, intent, requestCode, this);
        }

        /// <summary>
        /// Called when the fragment is created.
        /// </summary>
        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called to create the fragment's view; null for none.
        /// </summary>
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        /// <summary>
        /// Called after OnCreateView returned a view.
        /// </summary>
        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called when the activity's OnCreate has finished.
        /// </summary>
        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called when the fragment becomes visible.
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// Called when the fragment comes to the front.
        /// </summary>
        public virtual void OnResume()
        {
        }

        /// <summary>
        /// Called when the fragment leaves the front.
        /// </summary>
        public virtual void OnPause()
        {
        }

        /// <summary>
        /// Called when the fragment is no longer visible.
        /// </summary>
        public virtual void OnStop()
        {
        }

        /// <summary>
        /// Called when the fragment's view is removed.
        /// </summary>
        public virtual void OnDestroyView()
        {
        }

        /// <summary>
        /// Called before the fragment is destroyed.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called with the result of an activity this fragment started for a result.
        /// </summary>
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// Called by the manager right after OnCreate.
        /// </summary>
        internal virtual void AfterCreate()
        {
        }
    }
}
