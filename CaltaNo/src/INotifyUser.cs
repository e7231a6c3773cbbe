using Android.Views;
using Android.Widget;
using System;

namespace CaltaNo
{
    /// <summary>
    /// Interface for objects and methods to allow for notifying users of information
    /// </summary>
    public interface INotifyUser
    {
        /// <summary>
        /// Speaks the specified text to speak.
        /// </summary>
        /// <param name="textToSpeak">The text to speak.</param>
        void Speak(string textToSpeak);
        /// <summary>
        /// Notifies the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="iconId">The icon identifier.</param>
        void Notify(string content,int iconId);
        /// <summary>
        /// Uns the notify.
        /// </summary>
        void UnNotify();
        /// <summary>
        /// Makes the toast.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="type">The type.</param>
        void MakeToast(string content,ToastLength duration= ToastLength.Short, NotificationType type = NotificationType.Information);

    }

    /// <summary>
    /// Enum NotificationType
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Default type for MakeToast, with implicit values 0, 1, 2 rising in severity. Reordering
        /// changes any stored numeric value.
        /// </summary>
        Information,
        Warning,
        Error

    }
}
