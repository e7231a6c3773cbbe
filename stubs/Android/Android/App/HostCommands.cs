// Stand-in for the Android platform: the user's hands, the host's typed commands that act on
// the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Reads commands, one a line, and runs each on the UI thread as the user would act, then
    /// waits until the UI thread is idle: show, click ID, longclick ID, press ID [X Y],
    /// move ID X Y, release ID [X Y], type ID TEXT, check ID on|off, select ID N, progress ID N,
    /// menu ID, dialog positive|negative|neutral|N, tab N, back, pick PATH..., pref KEY [VALUE],
    /// wait MS, quit.
    /// An ID is the resource name of a view or menu item (Android's own as "list", "text1"), or
    /// the type name of a view without id ("SeekBar"); "ID@N" is the view in row N of a list.
    /// Each command is echoed as "> COMMAND"; a mistake prints one "host: ..." line; empty lines
    /// and "#" comments are skipped.
    /// </summary>
    internal static class HostCommands
    {
        /// <summary>
        /// How long a command waits for the UI thread to become idle.
        /// </summary>
        private const int IdleTimeout = 10000;

        /// <summary>
        /// Runs the commands of the input until quit, its end, or no activity is left.
        /// </summary>
        public static void Run(TextReader input)
        {
            while (true)
            {
                string line = ReadLine(input);
                if (line == null)
                {
                    return;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    return;
                }
                IReadOnlyList<Dialog> before = HostScreen.Dialogs();
                Execute(line);
                // A dialog that the command opened is shown at once, as the user would see it.
                OnUiThread(() => HostScreen.DescribeNewDialogs(before));
                if (ActivityThread.Activities.Count == 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Prints the screen.
        /// </summary>
        public static void Show()
        {
            OnUiThread(HostScreen.Describe);
        }

        /// <summary>
        /// The next line, or null at the end of the input or once no activity is left.
        /// </summary>
        private static string ReadLine(TextReader input)
        {
            Task<string> read = Task.Run(() => input.ReadLine());
            while (!read.Wait(100))
            {
                if (ActivityThread.Activities.Count == 0)
                {
                    return null;
                }
            }
            return read.Result;
        }

        private static void Execute(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "show":
                    Show();
                    break;
                case "click":
                    OnView(words, 1, "click ID", view => view.PerformClick() || view is CompoundButton ? null : "host: " + words[0] + " has no click listener");
                    break;
                case "longclick":
                    OnView(words, 1, "longclick ID", view => view.PerformLongClick() ? null : "host: " + words[0] + " did not take the long click");
                    break;
                case "press":
                    OnView(words, 1, "press ID [X Y]", view => Touch(view, MotionEventActions.Down, words));
                    break;
                case "move":
                    OnView(words, 3, "move ID X Y", view => Touch(view, MotionEventActions.Move, words));
                    break;
                case "release":
                    OnView(words, 1, "release ID [X Y]", view => Touch(view, MotionEventActions.Up, words));
                    break;
                case "type":
                    string typed = words.Length < 1 ? string.Empty : rest.Substring(words[0].Length).TrimStart();
                    OnView(words, 1, "type ID TEXT", view => Type(view, typed));
                    break;
                case "check":
                    OnView(words, 2, "check ID on|off", view => Check(view, words[1]));
                    break;
                case "select":
                    OnView(words, 2, "select ID N", view => Select(view, Number(words[1])));
                    break;
                case "progress":
                    OnView(words, 2, "progress ID N", view => Progress(view, Number(words[1])));
                    break;
                case "menu":
                    OnUiThread(() => Menu(Argument(words, 1, 1, "menu ID")));
                    break;
                case "dialog":
                    OnUiThread(() => PressDialog(Argument(words, 1, 1, "dialog positive|negative|neutral|N")));
                    break;
                case "tab":
                    OnUiThread(() => SelectTab(Number(Argument(words, 1, 1, "tab N"))));
                    break;
                case "back":
                    OnUiThread(Back);
                    break;
                case "pick":
                    OnUiThread(() => Pick(rest));
                    break;
                case "pref":
                    string value = words.Length < 1 ? string.Empty : rest.Substring(words[0].Length).TrimStart();
                    OnUiThread(() => Pref(Argument(words, 1, int.MaxValue, "pref KEY [VALUE]"), value));
                    break;
                case "wait":
                    int millis;
                    if (words.Length != 1 || !int.TryParse(words[0], NumberStyles.None, CultureInfo.InvariantCulture, out millis))
                    {
                        Console.WriteLine("host: usage: wait MS");
                        break;
                    }
                    Thread.Sleep(millis);
                    WaitUntilIdle();
                    break;
                default:
                    Console.WriteLine("host: unknown command " + command + " (show, click, longclick, press, move, release, type, check, select, progress, menu, dialog, tab, back, pick, pref, wait, quit)");
                    break;
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits until the thread is idle; prints what the
        /// action returns, or the mistake it reports.
        /// </summary>
        private static void OnUiThread(Func<string> action)
        {
            string result = null;
            Looper.MainLooper.Post(() =>
            {
                try
                {
                    Volatile.Write(ref result, action());
                }
                catch (CommandException ex)
                {
                    Volatile.Write(ref result, "host: " + ex.Message);
                }
            }, 0);
            WaitUntilIdle();
            string text = Volatile.Read(ref result);
            if (!string.IsNullOrEmpty(text))
            {
                Console.Write(text.EndsWith("\n", StringComparison.Ordinal) ? text : text + System.Environment.NewLine);
            }
        }

        private static void WaitUntilIdle()
        {
            if (!Looper.MainLooper.WaitUntilIdle(IdleTimeout))
            {
                Console.WriteLine("host: the UI thread is still busy after " + (IdleTimeout / 1000) + " s");
            }
        }

        /// <summary>
        /// Runs the action on the UI thread with the enabled, shown view named by the first word.
        /// </summary>
        private static void OnView(string[] words, int count, string usage, Func<View, string> action)
        {
            OnUiThread(() =>
            {
                if (words.Length < count)
                {
                    throw new CommandException("usage: " + usage);
                }
                View view = FindView(words[0]);
                if (!view.Enabled)
                {
                    throw new CommandException(words[0] + " is disabled");
                }
                return action(view);
            });
        }

        /// <summary>
        /// The first word, when there are between min and max words.
        /// </summary>
        private static string Argument(string[] words, int min, int max, string usage)
        {
            if (words.Length < min || words.Length > max)
            {
                throw new CommandException("usage: " + usage);
            }
            return words[0];
        }

        private static int Number(string word)
        {
            int number;
            if (!int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
            {
                throw new CommandException("not a number: " + word);
            }
            return number;
        }

        /// <summary>
        /// The shown view with the id in the top dialog's content or the top activity; a view
        /// that is there but hidden is a mistake. A view without id is named by its type name
        /// ("SeekBar") when no id has that name. "ID@N" names the view in row N of a shown list.
        /// </summary>
        private static View FindView(string name)
        {
            int at = name.IndexOf('@');
            int row = at < 0 ? -1 : Number(name.Substring(at + 1));
            name = at < 0 ? name : name.Substring(0, at);
            int id = ResourceTable.GetIdFromReference("@id/" + name);
            if (id == 0)
            {
                id = ResourceTable.GetIdFromReference("@android:id/" + name);
            }
            Func<View, bool> match = id != 0 ? (Func<View, bool>)(v => v.Id == id) : v => v.Id == -1 && v.GetType().Name == name;
            List<View> found = new List<View>();
            Dialog dialog = HostScreen.Dialogs().LastOrDefault();
            if (dialog?.ContentView != null)
            {
                Collect(dialog.ContentView, match, found, row);
            }
            Activity activity = ActivityThread.Activities.LastOrDefault();
            if (activity != null)
            {
                Collect(activity.Content, match, found, row);
            }
            if (found.Count == 0 && id == 0)
            {
                throw new CommandException("unknown id " + name);
            }
            if (found.Count == 0)
            {
                throw new CommandException("no view " + name + " on the screen");
            }
            View shown = found.FirstOrDefault(HostScreen.IsShown);
            if (shown == null)
            {
                throw new CommandException(name + " is not shown");
            }
            return shown;
        }

        private static int IdOf(string name)
        {
            int id = ResourceTable.GetIdFromReference("@id/" + name);
            if (id == 0)
            {
                id = ResourceTable.GetIdFromReference("@android:id/" + name);
            }
            if (id == 0)
            {
                throw new CommandException("unknown id " + name);
            }
            return id;
        }

        /// <summary>
        /// Collects the matching views of the tree; with a row (not -1), those in that row of the
        /// shown lists instead.
        /// </summary>
        private static void Collect(View view, Func<View, bool> match, List<View> found, int row)
        {
            if (row < 0 && match(view))
            {
                found.Add(view);
            }
            if (row >= 0 && view is AdapterView list && !(view is Spinner) && HostScreen.IsShown(list) && row < list.Count)
            {
                Collect(list.GetRowView(row), match, found, -1);
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Collect(group.GetChildAt(i), match, found, row);
                }
            }
        }

        /// <summary>
        /// Touches the view at the position of the words after the id (pixels from its top left
        /// corner), or at its centre.
        /// </summary>
        private static string Touch(View view, MotionEventActions action, string[] words)
        {
            float x = words.Length > 2 ? Number(words[1]) : view.Width / 2;
            float y = words.Length > 2 ? Number(words[2]) : view.Height / 2;
            view.DispatchTouchEvent(new MotionEvent(action, x, y));
            return null;
        }

        private static string Type(View view, string text)
        {
            if (!(view is EditText edit))
            {
                throw new CommandException(HostScreen.IdName(view.Id) + " is a " + view.GetType().Name + ", not an EditText");
            }
            edit.Text = text;
            return null;
        }

        private static string Check(View view, string state)
        {
            if (!(view is CompoundButton button))
            {
                throw new CommandException(HostScreen.IdName(view.Id) + " is a " + view.GetType().Name + ", not a CompoundButton");
            }
            if (state != "on" && state != "off")
            {
                throw new CommandException("usage: check ID on|off");
            }
            button.Checked = state == "on";
            return null;
        }

        /// <summary>
        /// Selects the spinner's item, or clicks the list's row.
        /// </summary>
        private static string Select(View view, int position)
        {
            if (!(view is AdapterView list))
            {
                throw new CommandException(HostScreen.IdName(view.Id) + " is a " + view.GetType().Name + ", not a Spinner or list");
            }
            ClickRow(list, position);
            return null;
        }

        private static void ClickRow(AdapterView list, int position)
        {
            if (position < 0 || position >= list.Count)
            {
                throw new CommandException("no item " + position + " (" + list.Count + " items)");
            }
            if (list is Spinner)
            {
                list.SetSelection(position);
            }
            else
            {
                list.PerformItemClick(list.GetRowView(position), position, list.RawAdapter.GetItemId(position));
            }
        }

        private static string Progress(View view, int progress)
        {
            if (!(view is SeekBar bar))
            {
                throw new CommandException(HostScreen.IdName(view.Id) + " is a " + view.GetType().Name + ", not a SeekBar");
            }
            bar.SetProgressFromUser(progress);
            return null;
        }

        /// <summary>
        /// Picks the item of the open popup menu, or else of the top activity's options menu.
        /// </summary>
        private static string Menu(string name)
        {
            int id = IdOf(name);
            PopupMenu popup = ActivityThread.OpenPopup;
            MenuBuilder menu = popup != null ? popup.Items : ActivityThread.Activities.LastOrDefault()?.OptionsMenu;
            MenuItemImpl item = menu?.FindItem(id) as MenuItemImpl;
            if (item == null)
            {
                throw new CommandException("no menu item " + name + (popup != null ? " in the popup menu" : " in the options menu"));
            }
            if (!item.Enabled || !item.Visible)
            {
                throw new CommandException("menu item " + name + " is " + (item.Visible ? "disabled" : "hidden"));
            }
            if (popup != null)
            {
                popup.PerformItemClick(item);
            }
            else
            {
                ActivityThread.Activities.Last().OnOptionsItemSelected(item);
            }
            return null;
        }

        /// <summary>
        /// Presses a button of the top dialog, or clicks row N of the list in its content.
        /// </summary>
        private static string PressDialog(string which)
        {
            Dialog dialog = HostScreen.Dialogs().LastOrDefault();
            if (dialog == null)
            {
                throw new CommandException("no dialog is open");
            }
            int button = which == "positive" ? AlertDialog.ButtonPositive : which == "negative" ? AlertDialog.ButtonNegative : which == "neutral" ? AlertDialog.ButtonNeutral : 0;
            if (button != 0)
            {
                if (!(dialog is AlertDialog alert) || !alert.ButtonTexts.ContainsKey(button))
                {
                    throw new CommandException("the dialog has no " + which + " button");
                }
                alert.PerformButtonClick(button);
                return null;
            }
            int position = Number(which);
            List<View> lists = new List<View>();
            if (dialog.ContentView != null)
            {
                CollectLists(dialog.ContentView, lists);
            }
            if (lists.Count == 0)
            {
                throw new CommandException("the dialog has no list");
            }
            ClickRow((AdapterView)lists[0], position);
            return null;
        }

        private static void CollectLists(View view, List<View> lists)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (view is AdapterView && !(view is Spinner))
            {
                lists.Add(view);
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    CollectLists(group.GetChildAt(i), lists);
                }
            }
        }

        /// <summary>
        /// Taps tab N of the top activity's action bar.
        /// </summary>
        private static string SelectTab(int position)
        {
            ActionBar bar = ActivityThread.Activities.LastOrDefault()?.ActionBar;
            if (bar == null || position < 0 || position >= bar.Tabs.Count)
            {
                throw new CommandException("no tab " + position + " (" + (bar?.Tabs.Count ?? 0) + " tabs)");
            }
            bar.SetSelectedNavigationItem(position);
            return null;
        }

        /// <summary>
        /// The back key: closes the popup menu or cancels the top dialog, or else goes to the top
        /// activity's OnBackPressed.
        /// </summary>
        private static string Back()
        {
            PopupMenu popup = ActivityThread.OpenPopup;
            Dialog dialog = HostScreen.Dialogs().LastOrDefault();
            Activity activity = ActivityThread.Activities.LastOrDefault();
            if (popup != null)
            {
                popup.Dismiss();
            }
            else if (dialog != null)
            {
                dialog.Dismiss();
            }
            else if (activity != null)
            {
                activity.OnBackPressed();
            }
            return null;
        }

        /// <summary>
        /// Answers the waiting document picker with file:// Uris of the paths (quoted when they
        /// hold spaces); no path cancels it.
        /// </summary>
        private static string Pick(string paths)
        {
            if (ActivityThread.PendingDocumentRequest == null)
            {
                throw new CommandException("no document picker is open");
            }
            List<Android.Net.Uri> uris = new List<Android.Net.Uri>();
            foreach (Match match in Regex.Matches(paths, "\"([^\"]*)\"|(\\S+)"))
            {
                string path = Path.GetFullPath(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
                if (!File.Exists(path))
                {
                    throw new CommandException("no file " + path);
                }
                uris.Add(Android.Net.Uri.Parse("file://" + path));
            }
            ActivityThread.AnswerDocumentRequest(uris);
            return uris.Count == 0 ? "host: picker cancelled" : "host: picked " + string.Join(", ", uris);
        }

        /// <summary>
        /// Stores the preference in the default shared preferences: as a string (empty without a
        /// value), or as a boolean or number when the stored value is one, or as a boolean for
        /// the key of a CheckBoxPreference in the app's preference files.
        /// </summary>
        private static string Pref(string key, string value)
        {
            SharedPreferencesImpl preferences = (SharedPreferencesImpl)PreferenceManager.GetDefaultSharedPreferences(ActivityThread.Application);
            object old;
            preferences.All.TryGetValue(key, out old);
            object stored;
            try
            {
                switch (old ?? (IsCheckBox(key) ? (object)false : null))
                {
                    case bool _:
                        stored = bool.Parse(value);
                        break;
                    case int _:
                        stored = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case long _:
                        stored = long.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case float _:
                        stored = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        stored = value;
                        break;
                }
            }
            catch (FormatException)
            {
                throw new CommandException(key + " holds a " + (old ?? false).GetType().Name + ", not " + value);
            }
            preferences.Write(new[] { new KeyValuePair<string, object>(key, stored) });
            return "host: pref " + key + " = " + value;
        }

        private static bool IsCheckBox(string key)
        {
            string folder = Path.Combine(ResourceTable.Folder, "xml");
            XName name = XName.Get("key", "http://schemas.android.com/apk/res/android");
            return Directory.Exists(folder) && Directory.GetFiles(folder, "*.xml")
                .SelectMany(f => XDocument.Load(f).Descendants())
                .Any(e => e.Name.LocalName == "CheckBoxPreference" && (string)e.Attribute(name) == key);
        }

        /// <summary>
        /// A mistake in a command, reported as one "host: ..." line.
        /// </summary>
        private sealed class CommandException : Exception
        {
            public CommandException(string message)
                : base(message)
            {
            }
        }
    }
}
