/*
 * Shows grading guidance as an elevation-difference label plus three up and three down arrows,
 * filled according to the sign and size of the difference. Each arrow has its own unit value,
 * stored in the default shared preferences under "Arrow" plus the view's `Tag`. The unit is drawn
 * as red text on the arrow image. A long press opens a seek-bar dialog to change an arrow's unit,
 * unless `IsDitching` is set. `UpdateElevationArrows` resets every arrow, fills the ones the
 * difference reaches, then redraws the unit labels, because changing an image erases the drawn
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using SelleTia;

namespace CaltaNo
{
    public class GradingGuidanceControl : LinearLayout
    {
        private List<ImageView> imgDitchUp;
        private List<ImageView> imgDitchDown;
        private TextView txtDitchDepthOffset;

        private Context _Context;
        public bool IsDitching { get; set; }

        /// <summary>
        /// Threshold for the first arrow, and the default unit whenever an arrow has no stored
        /// preference or an empty tag.
        /// </summary>
        private Distance UnitPerArrow = new Distance(2, App.MinorUnit);

        public GradingGuidanceControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Inflating with `attachToRoot` true makes the layout's views children of this
            // control. The two lists are filled in inner, middle, outer order, and the same index
            // is used in both lists, so an up arrow and a down arrow at one index are paired.
            View layout = LayoutInflater.From(context).Inflate(Resource.Layout.grading_guidance, this, true);
            _Context = context;
            imgDitchUp = new List<ImageView>();
            imgDitchDown = new List<ImageView>();

            imgDitchUp.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_up_inner));
            imgDitchUp.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_up));
            imgDitchUp.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_up_outer));

            imgDitchDown.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_down_inner));
            imgDitchDown.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_down));
            imgDitchDown.Add(layout.FindViewById<ImageView>(Resource.Id.drop_arrow_down_outer));

            // A long press, not a tap, opens the unit dialog for that arrow.
            imgDitchUp.ForEach(img => img.LongClick += DitchArrow_Click);
            imgDitchDown.ForEach(img => img.LongClick += DitchArrow_Click);

            txtDitchDepthOffset = layout.FindViewById<TextView>(Resource.Id.txtOffset);

            txtDitchDepthOffset.Selected = true;
        }

        /// <summary>
        /// Draws each arrow's stored unit, or the default, onto whatever image the arrow currently
        /// shows.
        /// </summary>
        public void LoadArrowsUnits()
        {
            foreach (ImageView img in imgDitchUp)
            {
                DrawArrowUnit(img, GetArrowKeyPreference(img?.Tag?.ToString()));
            }
            foreach (ImageView img in imgDitchDown)
            {
                DrawArrowUnit(img, GetArrowKeyPreference(img?.Tag.ToString()));
            }
        }

        public void UpdateElevationArrows(Distance elevationDiff)
        {
            txtDitchDepthOffset.Text = elevationDiff.ToString();

            // The explicit conversion gives the plain number compared against the cumulative arrow
            // thresholds below.
            double measurement = (double)elevationDiff;
            // Every arrow is first reset to its empty image; the loop counts `imgDitchDown` but
            // indexes both lists, so the lists must be the same length.
            for (int i = 0; i < imgDitchDown.Count; i++)
            {
                imgDitchUp[i].SetImageResource(Resource.Drawable.gguideArrowUpEmpty);
                imgDitchDown[i].SetImageResource(Resource.Drawable.gguideArrowDownEmpty);
            }

            double arrowUnit = 0;

            // The thresholds add up: the first is `UnitPerArrow` (2), and each filled arrow adds
            // its own stored unit to the threshold for the next one. With a difference of 5 and
            // stored units of 2, the inner arrow fills at 2 and the middle arrow at 4, and the
            // outer arrow stays empty because the threshold reaches 6.
            if (measurement > 0)
            {
                int index = 0;
                arrowUnit = (double)UnitPerArrow;

                while (measurement >= arrowUnit)
                {
                    imgDitchUp[index].SetImageResource(Resource.Drawable.gguideArrowUp);
                    imgDitchDown[index].SetImageResource(Resource.Drawable.gguideArrowDownEmpty);

                    arrowUnit += Convert.ToDouble(GetArrowKeyPreference(imgDitchUp[index]?.Tag?.ToString()));
                    
                    index++;
                    // Stops after the outer arrow so the index never goes past the three arrows.
                    if (index >= imgDitchUp.Count) break;
                }
            }
            else if (measurement < 0)
            {
                // A negative difference fills down arrows by the same rule, using its magnitude;
                // for example, -3 fills only the inner down arrow.
                measurement = Math.Abs(measurement);

                arrowUnit = (double)UnitPerArrow;
                int index = 0;
                while (measurement >= arrowUnit)
                {
                    imgDitchUp[index].SetImageResource(Resource.Drawable.gguideArrowUpEmpty);
                    imgDitchDown[index].SetImageResource(Resource.Drawable.gguideArrowDown);
                    arrowUnit += Convert.ToDouble(GetArrowKeyPreference(imgDitchDown[index].Tag.ToString()));
                    index++;
                    if (index >= imgDitchUp.Count) break;
                }
            }
            // Labels are redrawn last because the `SetImageResource` calls above replaced the
            // labelled bitmaps with plain images.
            LoadArrowsUnits();
        }

        private void DitchArrow_Click(object sender, EventArgs e)
        {
            if (IsDitching)
            {
                // Units can't be changed while `IsDitching` is true; the user gets a warning toast
                // and no dialog opens.
                App.Notifier.MakeToast("Units can't be set while Ditching in progress", ToastLength.Short, NotificationType.Warning);
                return;
            }

            ImageView imgView = (ImageView)sender;
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(App.Context);

            AlertDialog.Builder builder = new AlertDialog.Builder(_Context);
            AlertDialog dlgArrowUnits = null;

            // The seek bar runs from 0 to 20 and starts at the stored unit for this arrow's tag,
            // or at `UnitPerArrow` when none is stored; `int.Parse` expects the stored value to be
            // an integer string.
            SeekBar seekbar = new SeekBar(_Context) { Max = 20, Progress = int.Parse(prefs.GetString(GetArrowKey(imgView.Tag.ToString()), UnitPerArrow.Value.ToString())) };
            // The handler captures `dlgArrowUnits`, which is assigned by `Show()` below, before
            // the user can move the bar, so the dialog title follows the bar as it moves.
            seekbar.ProgressChanged += (object sender2, SeekBar.ProgressChangedEventArgs e2) => dlgArrowUnits.SetTitle($"Set Arrow Units: {e2.Progress} {App.MinorUnit}");

            builder.SetTitle($"Set Arrow Units: {seekbar.Progress} {App.MinorUnit}");
            builder.SetView(seekbar);
            // Only "Ok" applies the value; closing the dialog another way leaves the unit
            // unchanged.
            builder.SetPositiveButton("Ok", (a, b) => SetArrowUnit(imgView, seekbar.Progress.ToString()));
            dlgArrowUnits = builder.Show();
        }

        private string GetArrowKey(string tag)
        {
            return "Arrow" + tag;
        }

        private void SetArrowUnit(ImageView imgView, string units)
        {
            // The preference is saved only when the label could be drawn, so a failed draw leaves
            // the stored unit as it was.
            if (DrawArrowUnit(imgView, units))
            {
                UpdateArrowKeyPreference(imgView.Tag.ToString(), units);
            }
        }

        private bool DrawArrowUnit(ImageView imgView, string units)
        {
            // The view's resource entry name decides the label placement below.
            string resourceIdName = Resources.GetResourceEntryName(imgView.Id);

            imgView.BuildDrawingCache(true);
            // The drawing cache captures the arrow as currently rendered; when it is null, nothing
            // is drawn and false is returned.
            Bitmap bitmap = imgView.GetDrawingCache(true);
            if (bitmap != null)
            {
                var config = bitmap.GetConfig();
                var imgWidth = bitmap.Width;
                var imgHeight = bitmap.Height;

                // A new bitmap with the same size and config is made, the captured image is copied
                // onto it, and the label is painted on top in bold red. The text size is 22 on
                // small and medium devices and 28 otherwise.
                var bmResult = Bitmap.CreateBitmap(imgWidth, imgHeight, config);
                var paint = new Paint() { Color = Color.Red };
                paint.SetStyle(Paint.Style.Fill);
                paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
                paint.TextSize = (App.DeviceType == DeviceType.Small || App.DeviceType == DeviceType.Medium) ? 22 : 28;

                var canvas = new Canvas(bmResult);
                canvas.DrawBitmap(bitmap, 0, 0, null);

                // The suffix is a double-quote mark appended to the number, so 4 becomes `4"`.
                string unit = "\"";
                string label = units + unit;
                // Layouts whose id contains "down" centre the label vertically; the others place
                // it near the bottom edge.
                float y = resourceIdName.Contains("Down", StringComparison.OrdinalIgnoreCase) ? (bitmap.Height + paint.TextSize) / 2 : bitmap.Height - paint.TextSize;
                // A two-character label means a one-digit number plus the mark, so less width is
                // subtracted before halving. For a 100-pixel-wide arrow with text size 28: a
                // "down" arrow with `4"` gets x = (100 - 14) / 2 = 43, and another arrow with
                // `12"` gets x = (100 - 42) / 2 = 29.
                float x = resourceIdName.Contains("Down", StringComparison.OrdinalIgnoreCase) ? (bitmap.Width - (label.Count() == 2 ? paint.TextSize / 2 : paint.TextSize)) / 2 :
                      (bitmap.Width - (label.Count() == 2 ? paint.TextSize : paint.TextSize + paint.TextSize / 2)) / 2;

                canvas.DrawText(label, x, y, paint);

                imgView.SetImageBitmap(bmResult);
                return true;
            }
            return false;
        }

        private void UpdateArrowKeyPreference(string imageTag, string units)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(App.Context);
            string arrowKey = GetArrowKey(imageTag);
            // The value is written only when it differs from the stored one or the default;
            // `Apply` saves in the background.
            if (prefs.GetString(arrowKey, UnitPerArrow.Value.ToString()) != units)
            {
                ISharedPreferencesEditor editor = prefs.Edit();
                editor.PutString(arrowKey, units);
                editor.Apply();
            }
        }

        private string GetArrowKeyPreference(string imageTag)
        {
            // A null or empty tag has no preference key, so the default `UnitPerArrow` value is
            // returned.
            if (!string.IsNullOrEmpty(imageTag))
            {
                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(App.Context);
                string arrowKey = GetArrowKey(imageTag);
                return prefs.GetString(arrowKey, UnitPerArrow.Value.ToString());
            }
            return UnitPerArrow.Value.ToString();
        }
    }
}
