// Stand-in for the Android platform: the display, which the host's show command prints as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Describes the screen, one line an item: the top activity's shown views indented by depth
    /// ("ID Type "text" state", "-" for a view without id), with a list's rows ("[N] " before the
    /// row's view) and the maps and plots under their views; the action bar's tabs, the settings
    /// of a preference screen, the options menu, the open dialogs, the popup menu and a waiting
    /// document picker. Runs on the UI thread.
    /// </summary>
    internal static class HostScreen
    {
        private const int MaxText = 200;
        private const int MaxRows = 20;

        /// <summary>
        /// The whole screen as text.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            Activity activity = ActivityThread.Activities.LastOrDefault();
            List<Fragment> fragments = ActivityThread.Activities.SelectMany(a => a.FragmentManager.Fragments).ToList();
            if (activity == null)
            {
                text.AppendLine("activity: none");
            }
            else
            {
                text.AppendLine("activity: " + activity.GetType().Name);
                if (activity.ActionBar.Tabs.Count > 0)
                {
                    text.AppendLine("tabs:");
                    for (int i = 0; i < activity.ActionBar.Tabs.Count; i++)
                    {
                        ActionBar.Tab tab = activity.ActionBar.Tabs[i];
                        text.AppendLine("  " + i + ": " + tab.Text + (tab == activity.ActionBar.SelectedTab ? " (selected)" : string.Empty));
                    }
                }
                AddChildren(text, activity.Content, 0, fragments);
                if (activity is PreferenceActivity settings)
                {
                    AddPreferences(text, settings);
                }
                if (activity.OptionsMenu != null && activity.OptionsMenu.Items.Count > 0)
                {
                    text.AppendLine("menu:");
                    AddMenu(text, activity.OptionsMenu, 1);
                }
            }
            foreach (Dialog dialog in Dialogs())
            {
                AddDialog(text, dialog, fragments);
            }
            PopupMenu popup = ActivityThread.OpenPopup;
            if (popup != null)
            {
                text.AppendLine("popup: at " + IdName(popup.Anchor?.Id ?? -1));
                AddMenu(text, popup.Items, 1);
            }
            if (ActivityThread.PendingDocumentRequest != null)
            {
                text.AppendLine("picker: waiting for " + (ActivityThread.PendingDocumentRequest.AllowMultiple ? "documents" : "a document"));
            }
            return text.ToString();
        }

        /// <summary>
        /// The dialogs that are open now and not among those given, as text.
        /// </summary>
        public static string DescribeNewDialogs(IReadOnlyList<Dialog> before)
        {
            StringBuilder text = new StringBuilder();
            List<Fragment> fragments = ActivityThread.Activities.SelectMany(a => a.FragmentManager.Fragments).ToList();
            foreach (Dialog dialog in Dialogs().Except(before))
            {
                AddDialog(text, dialog, fragments);
            }
            return text.ToString();
        }

        /// <summary>
        /// The open dialogs of the top activity (or of no activity), oldest first; those of the
        /// activities below are under the top one's window.
        /// </summary>
        public static IReadOnlyList<Dialog> Dialogs()
        {
            Activity top = ActivityThread.Activities.LastOrDefault();
            return ActivityThread.Dialogs.Where(d => !(d.Context is Activity owner) || owner == top).ToList();
        }

        /// <summary>
        /// The resource name of the view id ("btnNext", Android's own as "text1"), or "-".
        /// </summary>
        public static string IdName(int id)
        {
            string type;
            string name;
            if (id == -1 || !ResourceTable.TryGetName(id, out type, out name))
            {
                return id == -1 || id == 0 ? "-" : "0x" + id.ToString("x8");
            }
            return type.StartsWith("android:", StringComparison.Ordinal) ? name.ToLowerInvariant() : name;
        }

        /// <summary>
        /// True when the view and all its parents are visible.
        /// </summary>
        public static bool IsShown(View view)
        {
            for (View v = view; v != null; v = v.ParentView)
            {
                if (v.Visibility != ViewStates.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The texts of a list row's view ("[x] " before a checked button), or its item's text.
        /// </summary>
        public static string RowText(AdapterView list, int position)
        {
            IAdapter adapter = list.RawAdapter;
            List<string> texts = new List<string>();
            try
            {
                AddTexts(texts, list.GetRowView(position));
            }
            catch (Exception)
            {
                texts.Clear();
            }
            return texts.Count > 0 ? string.Join(" | ", texts) : adapter.GetItem(position)?.ToString() ?? string.Empty;
        }

        private static void AddChildren(StringBuilder text, ViewGroup group, int depth, List<Fragment> fragments)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                AddView(text, group.GetChildAt(i), depth, fragments);
            }
        }

        private static void AddView(StringBuilder text, View view, int depth, List<Fragment> fragments, string row = "")
        {
            string indent = new string(' ', 2 * depth) + row;
            if (view.Visibility != ViewStates.Visible)
            {
                // A hidden view with an id is named, without what it holds.
                if (view.Id != -1 && view.Id != 0)
                {
                    text.AppendLine(indent + IdName(view.Id) + " " + view.GetType().Name + " " + view.Visibility.ToString().ToLowerInvariant());
                }
                return;
            }
            StringBuilder line = new StringBuilder(indent + IdName(view.Id) + " " + view.GetType().Name);
            if (view is TextView textView)
            {
                line.Append(" " + Quote(textView.Text));
            }
            if (view is CompoundButton button)
            {
                line.Append(button.Checked ? " checked" : " unchecked");
            }
            if (view is ImageView image && (image.Image != null || image.ImageBitmap != null))
            {
                line.Append(" image=" + (image.Drawing ?? "bitmap " + image.ImageBitmap.Width + "x" + image.ImageBitmap.Height));
            }
            if (view is ProgressBar bar)
            {
                line.Append(" progress=" + bar.Progress + "/" + bar.Max);
            }
            if (view is ViewAnimator animator)
            {
                line.Append(" displayed=" + animator.DisplayedChild);
            }
            if (view is Spinner spinner)
            {
                int selected = spinner.SelectedItemPosition;
                line.Append(" selected=" + selected + (selected >= 0 ? " " + Quote(RowText(spinner, selected)) : string.Empty));
                line.Append(" items=" + spinner.Count + " [" + string.Join(", ", Enumerable.Range(0, Math.Min(spinner.Count, MaxRows)).Select(i => RowText(spinner, i))) + (spinner.Count > MaxRows ? ", ..." : string.Empty) + "]");
            }
            else if (view is AdapterView list)
            {
                line.Append(" items=" + list.Count);
                if (list is ListView listView && listView.CheckedItemPosition >= 0)
                {
                    line.Append(" checked=" + listView.CheckedItemPosition);
                }
            }
            if (!view.Enabled)
            {
                line.Append(" enabled=false");
            }
            Fragment fragment = fragments.FirstOrDefault(f => f.View == view);
            if (fragment != null)
            {
                line.Append(" fragment=" + fragment.GetType().Name);
            }
            text.AppendLine(line.ToString());
            indent = new string(' ', 2 * depth + 2);
            if (view is AdapterView rows && !(view is Spinner))
            {
                for (int i = 0; i < Math.Min(rows.Count, MaxRows); i++)
                {
                    View rowView = null;
                    try
                    {
                        rowView = rows.GetRowView(i);
                    }
                    catch (Exception)
                    {
                    }
                    if (rowView != null)
                    {
                        AddView(text, rowView, depth + 1, fragments, "[" + i + "] ");
                    }
                    else
                    {
                        text.AppendLine(indent + "[" + i + "] " + Quote(RowText(rows, i)));
                    }
                }
                if (rows.Count > MaxRows)
                {
                    text.AppendLine(indent + "... " + (rows.Count - MaxRows) + " more");
                }
            }
            if (view is OxyPlot.Xamarin.Android.PlotView plot)
            {
                AddPlot(text, plot, indent);
            }
            foreach (MapFragment map in fragments.OfType<MapFragment>().Where(f => f.ContainerId != 0 && f.ContainerId == view.Id && !f.Hidden))
            {
                AddMap(text, map.Map, indent);
            }
            if (view is ViewGroup group && !(view is AdapterView))
            {
                AddChildren(text, group, depth + 1, fragments);
            }
        }

        private static void AddPlot(StringBuilder text, OxyPlot.Xamarin.Android.PlotView plot, string indent)
        {
            OxyPlot.PlotModel model = plot.Model;
            if (model == null)
            {
                text.AppendLine(indent + "plot: no model");
                return;
            }
            lock (model.SyncRoot)
            {
                text.AppendLine(indent + "plot: " + Quote(model.Title) + ", " + model.Series.Count + " series, " + model.Annotations.Count + " annotations");
                foreach (OxyPlot.Series.Series series in model.Series)
                {
                    string points = series is OxyPlot.Series.DataPointSeries data ? ": " + data.Points.Count + " points" : string.Empty;
                    text.AppendLine(indent + "plot: " + series.GetType().Name + " " + Quote(series.Title) + points + (series.IsVisible ? string.Empty : " hidden"));
                }
            }
        }

        private static void AddMap(StringBuilder text, GoogleMap map, string indent)
        {
            text.AppendLine(indent + "map: type " + map.MapType + ", " + map.CameraPosition);
            IEnumerable<object> shapes = map.Markers.Cast<object>().Concat(map.Polylines).Concat(map.Polygons).Concat(map.Circles).Concat(map.GroundOverlays).Concat(map.TileOverlays);
            foreach (object shape in shapes)
            {
                text.AppendLine(indent + "map: " + shape);
            }
        }

        private static void AddPreferences(StringBuilder text, PreferenceActivity settings)
        {
            text.AppendLine("preferences:");
            IReadOnlyDictionary<string, object> values = ((SharedPreferencesImpl)PreferenceManager.GetDefaultSharedPreferences(settings)).All;
            foreach (Preference preference in settings.PreferenceScreen.Preferences)
            {
                object value = null;
                if (preference.Key != null)
                {
                    values.TryGetValue(preference.Key, out value);
                }
                string shown = value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
                text.AppendLine("  " + (preference.Key ?? "-") + " " + preference.GetType().Name + " " + Quote(preference.Title) + (value == null ? string.Empty : " = " + Quote(shown)));
            }
        }

        private static void AddMenu(StringBuilder text, MenuBuilder menu, int depth)
        {
            foreach (MenuItemImpl item in menu.Items)
            {
                text.AppendLine(new string(' ', 2 * depth) + IdName(item.ItemId) + ": " + item.Title + (item.Enabled ? string.Empty : " (disabled)") + (item.Visible ? string.Empty : " (hidden)"));
                if (item.SubMenu != null)
                {
                    AddMenu(text, item.SubMenu, depth + 1);
                }
            }
        }

        private static void AddDialog(StringBuilder text, Dialog dialog, List<Fragment> fragments)
        {
            DialogFragment owner = fragments.OfType<DialogFragment>().FirstOrDefault(f => f.Dialog == dialog);
            text.AppendLine("dialog: " + Quote(dialog.Title) + (owner == null ? string.Empty : " fragment=" + owner.GetType().Name));
            if (dialog is AlertDialog alert)
            {
                if (alert.Message != null)
                {
                    text.AppendLine("  message: " + Quote(alert.Message));
                }
                IReadOnlyDictionary<int, string> buttons = alert.ButtonTexts;
                string button;
                if (buttons.TryGetValue(AlertDialog.ButtonPositive, out button))
                {
                    text.AppendLine("  positive: " + Quote(button));
                }
                if (buttons.TryGetValue(AlertDialog.ButtonNegative, out button))
                {
                    text.AppendLine("  negative: " + Quote(button));
                }
                if (buttons.TryGetValue(AlertDialog.ButtonNeutral, out button))
                {
                    text.AppendLine("  neutral: " + Quote(button));
                }
            }
            if (dialog.ContentView != null)
            {
                AddView(text, dialog.ContentView, 1, fragments);
            }
        }

        private static void AddTexts(List<string> texts, View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (view is TextView textView && (textView.Text.Length > 0 || view is CompoundButton))
            {
                texts.Add((view is CompoundButton button ? (button.Checked ? "[x] " : "[ ] ") : string.Empty) + textView.Text);
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    AddTexts(texts, group.GetChildAt(i));
                }
            }
        }

        /// <summary>
        /// The text in double quotes on one line (backslash escapes), cut after 200 characters.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }
            string cut = value.Length > MaxText ? value.Substring(0, MaxText) + "..." : value;
            return "\"" + cut.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t") + "\"";
        }
    }
}
