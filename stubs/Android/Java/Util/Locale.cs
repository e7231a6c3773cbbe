// Stand-in for the Android platform: java.util.Locale as Mono.Android binds it.
using System.Globalization;

namespace Java.Util
{
    /// <summary>
    /// A language and region, backed by a .NET culture.
    /// </summary>
    public sealed class Locale : Java.Lang.Object
    {
        private readonly CultureInfo _Culture;

        private Locale(CultureInfo culture)
        {
            _Culture = culture;
        }

        /// <summary>
        /// The device's locale: the host's current culture.
        /// </summary>
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);

        /// <summary>
        /// The Java form of the locale, such as "en_US".
        /// </summary>
        public override string ToString()
        {
            return _Culture.Name.Replace('-', '_');
        }
    }
}
