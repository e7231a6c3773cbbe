// Stand-in for the Android platform: Android.App.FragmentTransaction of Mono.Android.
using System.Collections.Generic;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A set of fragment changes; Commit queues them on the UI thread, where they run in order,
    /// as on Android.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _Manager;
        private readonly List<Operation> _Operations = new List<Operation>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// True when nothing was asked.
        /// </summary>
        internal bool IsEmpty => _Operations.Count == 0;

        /// <summary>
        /// Adds the fragment with its view in the container of the id.
        /// </summary>
        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            _Operations.Add(new Operation(OperationKind.Add, fragment, containerViewId, null));
            return this;
        }

        /// <summary>
        /// Adds the fragment without a container, such as a dialog fragment.
        /// </summary>
        internal FragmentTransaction Add(Fragment fragment, string tag)
        {
            _Operations.Add(new Operation(OperationKind.Add, fragment, 0, tag));
            return this;
        }

        /// <summary>
        /// Removes the fragment, destroying it.
        /// </summary>
        public FragmentTransaction Remove(Fragment fragment)
        {
            _Operations.Add(new Operation(OperationKind.Remove, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Hides the fragment's view.
        /// </summary>
        public FragmentTransaction Hide(Fragment fragment)
        {
            _Operations.Add(new Operation(OperationKind.Hide, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Shows the fragment's view.
        /// </summary>
        public FragmentTransaction Show(Fragment fragment)
        {
            _Operations.Add(new Operation(OperationKind.Show, fragment, 0, null));
            return this;
        }

        /// <summary>
        /// Queues the changes on the UI thread; returns -1, as no back stack is used.
        /// </summary>
        public int Commit()
        {
            List<Operation> operations = new List<Operation>(_Operations);
            Looper.MainLooper.Post(() =>
            {
                foreach (Operation operation in operations)
                {
                    _Manager.Execute(operation.Kind, operation.Fragment, operation.ContainerId, operation.Tag);
                }
            }, 0);
            return -1;
        }

        /// <summary>
        /// Commits as Commit does; the stand-in keeps no saved state that it could lose.
        /// </summary>
        public int CommitAllowingStateLoss()
        {
            return Commit();
        }

        /// <summary>
        /// One change.
        /// </summary>
        private sealed class Operation
        {
            public Operation(OperationKind kind, Fragment fragment, int containerId, string tag)
            {
                Kind = kind;
                Fragment = fragment;
                ContainerId = containerId;
                Tag = tag;
            }

            public OperationKind Kind { get; }

            public Fragment Fragment { get; }

            public int ContainerId { get; }

            public string Tag { get; }
        }

        /// <summary>
        /// The kinds of change.
        /// </summary>
        internal enum OperationKind
        {
            Add,
            Remove,
            Hide,
            Show
        }
    }
}
