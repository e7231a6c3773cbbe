
namespace CaltaNo
{
    /// <summary>
    /// Interface for preference information
    /// </summary>
    public interface IPreference
    {
        /// <summary>
        /// Loads the preferences.
        /// </summary>
        void LoadPreferences();
    }
}
