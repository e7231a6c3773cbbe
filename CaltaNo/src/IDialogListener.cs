using Android.App;

namespace CaltaNo
{
    /// <summary>
    /// Interface for implementing a dialog listener
    /// </summary>
    public interface IDialogListener

    {
        
        /// <summary>
        /// Java-style names. Implementers must match them exactly, casing included.
        /// </summary>
        void onDialogPositiveClick(DialogFragment dialog);
        void onDialogNegativeClick(DialogFragment dialog);
    }
}
