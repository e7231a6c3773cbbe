// Stand-in for the Android platform: Android.App.ActionBar of Mono.Android.
using System;
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>
    /// The activity's action bar with its tabs. The first tab added is selected; selecting a
    /// tab raises TabUnselected on the old one and TabSelected on the new one with one fragment
    /// transaction, committed afterwards, as on Android.
    /// </summary>
    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity _Activity;
        private readonly List<Tab> _Tabs = new List<Tab>();
        private Tab _Selected;

        internal ActionBar(Activity activity)
        {
            _Activity = activity;
        }

        /// <summary>
        /// How the bar navigates.
        /// </summary>
        public ActionBarNavigationMode NavigationMode { get; set; }

        /// <summary>
        /// The tabs in order.
        /// </summary>
        internal IReadOnlyList<Tab> Tabs => _Tabs;

        /// <summary>
        /// The selected tab, or null.
        /// </summary>
        internal Tab SelectedTab => _Selected;

        /// <summary>
        /// A new tab, not yet added.
        /// </summary>
        public Tab NewTab()
        {
            return new Tab();
        }

        /// <summary>
        /// Adds the tab last; the first tab is selected.
        /// </summary>
        public void AddTab(Tab tab)
        {
            _Tabs.Add(tab);
            if (_Tabs.Count == 1)
            {
                Select(tab);
            }
        }

        /// <summary>
        /// Selects the tab at the position.
        /// </summary>
        public void SetSelectedNavigationItem(int position)
        {
            Select(_Tabs[position]);
        }

        private void Select(Tab tab)
        {
            if (tab == _Selected)
            {
                return;
            }
            FragmentTransaction transaction = _Activity.FragmentManager.BeginTransaction();
            _Selected?.RaiseUnselected(transaction);
            _Selected = tab;
            tab.RaiseSelected(transaction);
            if (!transaction.IsEmpty)
            {
                transaction.Commit();
            }
        }

        /// <summary>
        /// A tab of the bar.
        /// </summary>
        public class Tab : Java.Lang.Object
        {
            internal Tab()
            {
            }

            /// <summary>
            /// Raised when the tab becomes the selected one.
            /// </summary>
            public event EventHandler<TabEventArgs> TabSelected;

            /// <summary>
            /// Raised when another tab is selected instead.
            /// </summary>
            public event EventHandler<TabEventArgs> TabUnselected;

            /// <summary>
            /// The tab's text.
            /// </summary>
            internal string Text { get; private set; }

            /// <summary>
            /// The tab's tag.
            /// </summary>
            internal Java.Lang.Object Tag { get; private set; }

            /// <summary>
            /// Sets the text.
            /// </summary>
            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            /// <summary>
            /// Sets the tag.
            /// </summary>
            public Tab SetTag(Java.Lang.Object obj)
            {
                Tag = obj;
                return this;
            }

            internal void RaiseSelected(FragmentTransaction transaction)
            {
                TabSelected?.Invoke(this, new TabEventArgs(transaction));
            }

            internal void RaiseUnselected(FragmentTransaction transaction)
            {
                TabUnselected?.Invoke(this, new TabEventArgs(transaction));
            }
        }

        /// <summary>
        /// Arguments of the tab events.
        /// </summary>
        public class TabEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public TabEventArgs(FragmentTransaction fragmentTransaction)
            {
                FragmentTransaction = fragmentTransaction;
            }

            /// <summary>
            /// The transaction committed after the handlers.
            /// </summary>
            public FragmentTransaction FragmentTransaction { get; }
        }
    }
}
