// Stand-in for the Android platform: Android.App.DialogFragment of Mono.Android.
using System;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A fragment shown in a dialog: Show adds it to the fragment manager, which creates the
    /// dialog after OnCreate, puts the fragment's view in it and shows it on start; Dismiss, or
    /// the user closing the dialog, removes the fragment.
    /// </summary>
    public class DialogFragment : Fragment
    {
        private bool _Removing;

        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public DialogFragment()
        {
        }

        /// <summary>
        /// The dialog while the fragment is created, or null.
        /// </summary>
        public Dialog Dialog { get; private set; }

        /// <summary>
        /// Adds the fragment to the manager with the tag, which shows its dialog.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            _Removing = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        /// <summary>
        /// Closes the dialog and removes the fragment.
        /// </summary>
        public void Dismiss()
        {
            if (_Removing)
            {
                return;
            }
            _Removing = true;
            Dialog?.Dismiss();
            FragmentManager?.BeginTransaction().Remove(this).Commit();
        }

        /// <summary>
        /// Puts the fragment's view in the dialog.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (View != null)
            {
                Dialog.SetContentView(View);
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        /// <summary>
        /// Hides the dialog.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        /// <summary>
        /// Dismisses and drops the dialog.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                Dialog.DismissedInternally -= OnDialogDismissed;
                Dialog.Dismiss();
                Dialog = null;
            }
        }

        /// <summary>
        /// Creates the dialog, as Android does before the fragment's view.
        /// </summary>
        internal override void AfterCreate()
        {
            Dialog = new Dialog(Activity);
            Dialog.DismissedInternally += OnDialogDismissed;
        }

        private void OnDialogDismissed(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
