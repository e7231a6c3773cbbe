// Stand-in for the Android platform: Android.Resource of Mono.Android, the platform's own
// resource ids.
namespace Android
{
    /// <summary>
    /// The platform's own resources; the ids are Android's. Its layouts are built in: each is a
    /// single TextView with the id Id.Text1.
    /// </summary>
    public sealed class Resource
    {
        private Resource()
        {
        }

        /// <summary>
        /// The platform's layouts.
        /// </summary>
        public sealed class Layout
        {
            /// <summary>
            /// A list row with one line of text.
            /// </summary>
            public const int SimpleListItem1 = 17367043;

            /// <summary>
            /// A spinner's selected item.
            /// </summary>
            public const int SimpleSpinnerItem = 17367048;

            /// <summary>
            /// A spinner's drop-down row.
            /// </summary>
            public const int SimpleSpinnerDropDownItem = 17367049;

            /// <summary>
            /// An auto-complete suggestion row.
            /// </summary>
            public const int SimpleDropDownItemLine = 17367050;

            private Layout()
            {
            }
        }

        /// <summary>
        /// The platform's view ids.
        /// </summary>
        public sealed class Id
        {
            /// <summary>
            /// The list of ListActivity and ListFragment.
            /// </summary>
            public const int List = 16908298;

            /// <summary>
            /// The text view of the platform's simple layouts.
            /// </summary>
            public const int Text1 = 16908308;

            private Id()
            {
            }
        }

        /// <summary>
        /// The platform's drawables.
        /// </summary>
        public sealed class Drawable
        {
            /// <summary>
            /// The information icon.
            /// </summary>
            public const int IcDialogInfo = 17301659;

            private Drawable()
            {
            }
        }
    }
}
