// Stand-in for the Android platform: Android.App.FragmentManager of Mono.Android.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Holds an activity's fragments and moves each to the activity's lifecycle state: created,
    /// activity created (view made), started, resumed, and back down when the activity pauses,
    /// stops or is destroyed, or the fragment is removed.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        private const int Initializing = 0;
        private const int Created = 1;
        private const int ActivityCreated = 2;
        private const int Started = 3;
        private const int Resumed = 4;

        private readonly Activity _Activity;
        private readonly List<Fragment> _Added = new List<Fragment>();
        private int _State;

        internal FragmentManager(Activity activity)
        {
            _Activity = activity;
        }

        /// <summary>
        /// The fragments added, oldest first.
        /// </summary>
        internal IReadOnlyList<Fragment> Fragments => _Added.ToList();

        /// <summary>
        /// The most recently added fragment with the id (its layout element's or its
        /// container's), or null.
        /// </summary>
        public Fragment FindFragmentById(int id)
        {
            for (int i = _Added.Count - 1; i >= 0; i--)
            {
                if (_Added[i].Id == id)
                {
                    return _Added[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Starts a set of changes.
        /// </summary>
        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        /// <summary>
        /// Creates the fragment of a layout's &lt;fragment&gt; element and its view, bringing it
        /// to the activity's state; returns the view for the inflater to add.
        /// </summary>
        internal View InflateFragment(Type type, int id, string tag, ViewGroup parent)
        {
            Fragment fragment = id == 0 ? null : FindFragmentById(id);
            if (fragment != null && (fragment.GetType() != type || fragment.View != null))
            {
                throw new InflateException("Duplicate id 0x" + id.ToString("x") + " with another fragment for " + type.FullName);
            }
            if (fragment == null)
            {
                fragment = (Fragment)Activator.CreateInstance(type);
                fragment.Id = id;
                fragment.Tag = tag;
                fragment.FromLayout = true;
                _Added.Add(fragment);
            }
            fragment.ContainerId = parent?.Id ?? 0;
            if (fragment.State < Created)
            {
                StepUp(fragment);
            }
            View view = fragment.OnCreateView(LayoutInflater.From(_Activity), parent, null);
            if (view == null)
            {
                throw new InflateException("Fragment " + type.FullName + " did not create a view.");
            }
            if (id != 0)
            {
                view.Id = id;
            }
            fragment.View = view;
            fragment.OnViewCreated(view, null);
            MoveToState(fragment, _State);
            return view;
        }

        /// <summary>
        /// Carries out one change of a committed transaction.
        /// </summary>
        internal void Execute(FragmentTransaction.OperationKind kind, Fragment fragment, int containerId, string tag)
        {
            switch (kind)
            {
                case FragmentTransaction.OperationKind.Add:
                    if (_Added.Contains(fragment))
                    {
                        throw new InvalidOperationException("Fragment already added: " + fragment.GetType().Name);
                    }
                    fragment.Id = containerId;
                    fragment.ContainerId = containerId;
                    fragment.Tag = tag;
                    fragment.FromLayout = false;
                    fragment.Hidden = false;
                    _Added.Add(fragment);
                    MoveToState(fragment, _State);
                    break;
                case FragmentTransaction.OperationKind.Remove:
                    if (_Added.Remove(fragment))
                    {
                        MoveToState(fragment, Initializing);
                    }
                    break;
                case FragmentTransaction.OperationKind.Hide:
                    // Hiding only sets Hidden and the view's visibility in this stub, with no
                    // OnHiddenChanged call, unlike Android, which calls onHiddenChanged on the
                    // fragment.
                    fragment.Hidden = true;
                    if (fragment.View != null)
                    {
                        fragment.View.Visibility = ViewStates.Gone;
                    }
                    break;
                case FragmentTransaction.OperationKind.Show:
                    fragment.Hidden = false;
                    if (fragment.View != null)
                    {
                        fragment.View.Visibility = ViewStates.Visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// The activity is being created.
        /// </summary>
        internal void DispatchCreate()
        {
            MoveAll(Created);
        }

        /// <summary>
        /// The activity's OnCreate has finished.
        /// </summary>
        internal void DispatchActivityCreated()
        {
            MoveAll(ActivityCreated);
        }

        /// <summary>
        /// The activity has started.
        /// </summary>
        internal void DispatchStart()
        {
            MoveAll(Started);
        }

        /// <summary>
        /// The activity has resumed.
        /// </summary>
        internal void DispatchResume()
        {
            MoveAll(Resumed);
        }

        /// <summary>
        /// The activity is pausing.
        /// </summary>
        internal void DispatchPause()
        {
            MoveAll(Started);
        }

        /// <summary>
        /// The activity is stopping.
        /// </summary>
        internal void DispatchStop()
        {
            MoveAll(ActivityCreated);
        }

        /// <summary>
        /// The activity is being destroyed: every fragment is destroyed.
        /// </summary>
        internal void DispatchDestroy()
        {
            MoveAll(Initializing);
            _Added.Clear();
        }

        private void MoveAll(int state)
        {
            _State = state;
            foreach (Fragment fragment in _Added.ToList())
            {
                MoveToState(fragment, state);
            }
        }

        private void MoveToState(Fragment fragment, int target)
        {
            while (fragment.State < target)
            {
                StepUp(fragment);
            }
            while (fragment.State > target)
            {
                StepDown(fragment);
            }
        }

        private void StepUp(Fragment fragment)
        {
            switch (fragment.State)
            {
                case Initializing:
                    // Attaching only sets Activity in this stub, with no OnAttach call, unlike
                    // Android, which calls onAttach before onCreate. OnCreate here, like
                    // OnCreateView, OnViewCreated and OnActivityCreated elsewhere in this stub,
                    // always gets a null Bundle, unlike Android, which passes the saved state when
                    // the activity is recreated.
                    fragment.Activity = _Activity;
                    fragment.State = Created;
                    fragment.OnCreate(null);
                    fragment.AfterCreate();
                    break;
                case Created:
                    fragment.State = ActivityCreated;
                    if (!fragment.FromLayout)
                    {
                        CreateView(fragment);
                    }
                    fragment.OnActivityCreated(null);
                    break;
                case ActivityCreated:
                    fragment.State = Started;
                    fragment.OnStart();
                    break;
                case Started:
                    fragment.State = Resumed;
                    fragment.OnResume();
                    break;
            }
        }

        private void StepDown(Fragment fragment)
        {
            switch (fragment.State)
            {
                case Resumed:
                    fragment.State = Started;
                    fragment.OnPause();
                    break;
                case Started:
                    fragment.State = ActivityCreated;
                    fragment.OnStop();
                    break;
                case ActivityCreated:
                    fragment.State = Created;
                    fragment.OnDestroyView();
                    if (fragment.View != null)
                    {
                        fragment.View.ParentView?.RemoveChild(fragment.View);
                        fragment.View = null;
                    }
                    break;
                case Created:
                    fragment.State = Initializing;
                    fragment.OnDestroy();
                    // Detaching only clears Activity in this stub, with no OnDetach call, unlike
                    // Android, which calls onDetach after onDestroy.
                    fragment.Activity = null;
                    break;
            }
        }

        private void CreateView(Fragment fragment)
        {
            ViewGroup container = null;
            if (fragment.ContainerId != 0)
            {
                container = _Activity.FindViewById(fragment.ContainerId) as ViewGroup;
                if (container == null)
                {
                    // This stub throws InvalidOperationException where Android throws
                    // IllegalArgumentException for a container id with no view.
                    throw new InvalidOperationException("No view found for id 0x" + fragment.ContainerId.ToString("x") + " for fragment " + fragment.GetType().Name);
                }
            }
            View view = fragment.OnCreateView(LayoutInflater.From(_Activity), container, null);
            fragment.View = view;
            if (view != null)
            {
                container?.AddView(view);
                if (fragment.Hidden)
                {
                    view.Visibility = ViewStates.Gone;
                }
                fragment.OnViewCreated(view, null);
            }
        }
    }
}
