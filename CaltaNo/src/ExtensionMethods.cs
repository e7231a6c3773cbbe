/*
 * Helpers for an Android map screen: they scroll a log TextView, test file attributes, turn
 * SharpKml geometry into Google Maps shape options, draw those options and bound them, slide views
 * open and shut, read a six-line world file, replay sound resources and draw a tractor track. For
 * tracks, TrackSegment receives each position and color, decides when a new segment starts, and
 * feeds the point to a TrackLineSegment and a TrackSwathSegment. Those two share one GoogleMap and
 * one caller-owned object list, and on every point each removes its current drawn shape and draws
 * a rebuilt one in its place. Converting KML takes two steps: ToGMapShapes yields options objects,
 * and AddShapes turns them into shapes on the map.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Animation;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

using Java.IO;
using Java.Nio;
using Java.Nio.Charset;

using SharpKml.Base;
using SharpKml.Dom;

using SelleTia;
using SelleTia.Serialization;

using InputStream = System.IO.Stream;
using System.Globalization;

namespace CaltaNo
{
    #region TextViewExtensions
    public static class TextViewExtensions
    {
        public static void AppendScroll(this TextView txtView, string text)
        {
            // The string is wrapped as a Java string so both overloads share one implementation.
            var _text = new Java.Lang.String(text);
            AppendScroll(txtView, _text);
        }

        /// <summary>
        /// Appends one line and scrolls just enough to show it; the scroll amount is how far the
        /// bottom of the last line lies below the visible bottom. Example: last line bottom 500,
        /// ScrollY 100 and Height 300 give 100, so the view scrolls down 100 pixels; a zero or
        /// negative value means the line is already visible.
        /// </summary>
        public static void AppendScroll(this TextView txtView, Java.Lang.String text)
        {
            if (txtView != null)
            {
                // With at most one line the text starts from the top, so any earlier scroll offset
                // is reset.
                if (txtView.LineCount <= 1)
                    txtView.ScrollTo(0, 0);

                txtView.Append(text + "\n");
                var layout = txtView.Layout;
                // Layout is null before the view has been laid out; the text is still appended but
                // no scrolling happens.
                if (layout != null)
                {
                    int scrollDelta = layout.GetLineBottom(txtView.LineCount - 1) - txtView.ScrollY - txtView.Height;
                    if (scrollDelta > 0)
                        txtView.ScrollBy(0, scrollDelta);
                }
            }
        }
    }
    #endregion
    #region ContextExtensions
    public static class ContextExtensions {
        //Placed on context extensions to accompany the extension "context.GetSystemService"
        public static LayoutInflater GetLayoutInflater(this Context context) {
            // GetSystemService returns a generic Java object, so JavaCast is needed to get the
            // LayoutInflater type.
            return context.GetSystemService("layout_inflater").JavaCast<LayoutInflater>();
        }
    }
    #endregion
    #region FileSystemInfoExtensions
    /// <summary>
    /// Enhanced FileinfoSystem functions from DirAccess plugin
    /// </summary>
    public static class FileSystemInfoExtensions {
        public static Boolean IsDirectory(this FileSystemInfo fsi) {
            // Null or missing entries count as neither directory, file nor visible.
            if (fsi == null || !fsi.Exists) {
                return false;
            }

            return (fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }
        public static Boolean IsFile(this FileSystemInfo fsi) {
            if (fsi == null || !fsi.Exists) {
                return false;
            }

            // Any existing entry without the Directory attribute counts as a file.
            return !fsi.IsDirectory();
        }
        public static Boolean IsVisible(this FileSystemInfo fsi) {
            if (fsi == null || !fsi.Exists) {
                return false;
            }

            // Only the Hidden attribute is checked.
            return (fsi.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden;
        }
    }
    #endregion

    #region Geometry = Android GMap objects
    /// <summary>
    /// Map Geometry Extensions
    /// </summary>
    public static class KmlGeometryExtensions
    {
        /// <summary>
        /// Builds options objects, not drawn shapes: a LineString becomes one PolylineOptions, a
        /// Point one CircleOptions, and a MultipleGeometry is flattened by recursing into its
        /// children. Any other geometry type, and null, yields an empty list. Pass the result to
        /// AddShapes to draw it.
        /// </summary>
        public static List<Java.Lang.Object> ToGMapShapes (this Geometry geometry, Boolean isVisible, Android.Graphics.Color color)
        {
            var shapes = new List<Java.Lang.Object>();
            if (geometry is LineString)
            {
                shapes.Add(GetPolyLine(geometry as LineString, isVisible, color));
            }
            else if (geometry is SharpKml.Dom.Point)
            {
                shapes.Add(GetCircle(geometry as SharpKml.Dom.Point, isVisible, color));
            }
            else if (geometry is MultipleGeometry)
            {
                shapes.AddRange (GetShapes (geometry as MultipleGeometry, isVisible, color));
            }

            return shapes;
        }
        ///<summary>
        /// Line GMap objects
        ///</summary>
        public static PolylineOptions GetPolyLine (LineString kmlLine, Boolean isVisible, Android.Graphics.Color color)
        {
            var polylineOptions = new PolylineOptions();
            polylineOptions.Visible(isVisible);
            polylineOptions.InvokeColor(color);

            // Coordinates are added in file order; altitude is dropped.
            foreach (Vector coord in kmlLine.Coordinates)
            {
                var latLng = new LatLng (coord.Latitude, coord.Longitude);
                polylineOptions.Add(latLng);
            }

            return polylineOptions;
        }
        ///<summary>
        /// Circle GMap objects
        ///</summary>
        public static CircleOptions GetCircle (SharpKml.Dom.Point kmlPoint, Boolean isVisible, Android.Graphics.Color color)
        {
            // A point is drawn as a 1 metre circle with a 10 pixel stroke, so its size on screen
            // comes almost entirely from the stroke; fill and stroke share the given color.
            var latLng = new LatLng (kmlPoint.Coordinate.Latitude, kmlPoint.Coordinate.Longitude);

            var circleOptions = new CircleOptions();
            circleOptions.Visible(isVisible);
            circleOptions.InvokeCenter(latLng);
            circleOptions.InvokeRadius(1);
            circleOptions.InvokeStrokeWidth(10);
            circleOptions.InvokeFillColor(color);
            circleOptions.InvokeStrokeColor(color);

            return circleOptions;
        }
        ///<summary>
        /// Multiple geometry - e.g. multiple lines
        ///</summary>        
        public static List<Java.Lang.Object> GetShapes (MultipleGeometry multiGeometry, Boolean isVisible, Android.Graphics.Color color)
        {
            var shapes = new List<Java.Lang.Object> ();

            // Nested MultipleGeometry children recurse again through ToGMapShapes, so any depth
            // ends up in one flat list.
            foreach (Geometry subGeometry in multiGeometry.Geometry)
                shapes.AddRange(subGeometry.ToGMapShapes (isVisible, color));

            return shapes;
        }
        ///<summary>
        /// Converts Gmap ShapeOption objects to Gmap Bounds
        /// Note: This function provides visual boundaries, no actual meaning other than that
        ///</summary>
        public static LatLngBounds ToGmapBounds(this List<Java.Lang.Object> shapes)
        {
            // Accepts both drawn shapes (Circle, Polyline, GroundOverlay) and options objects
            // (CircleOptions, PolylineOptions, PolygonOptions, GroundOverlayOptions), so it works
            // before or after AddShapes. Circles add only their center, so radius is ignored;
            // unknown types add nothing.
            LatLngBounds.Builder Bounds = new LatLngBounds.Builder();

            foreach (var shape in shapes)
            {
                if (shape is Circle)
                {
                    Circle item = shape as Circle;
                    Bounds.Include(item.Center);
                }
                else if (shape is Polyline)
                {
                    Polyline item = shape as Polyline;
                    foreach (LatLng ctrlPt in item.Points)
                        Bounds.Include(ctrlPt);
                }
                else if (shape is Android.Gms.Maps.Model.GroundOverlay)
                {
                    Android.Gms.Maps.Model.GroundOverlay item = shape as Android.Gms.Maps.Model.GroundOverlay;
                    Bounds.Include(item.Bounds.Southwest);
                    Bounds.Include(item.Bounds.Northeast);
                }
                else if (shape is CircleOptions)
                {
                    CircleOptions item = shape as CircleOptions;
                    Bounds.Include(item.Center);
                }
                else if (shape is PolylineOptions)
                {
                    PolylineOptions item = shape as PolylineOptions;
                    foreach (LatLng ctrlPt in item.Points)
                        Bounds.Include(ctrlPt);
                }
                else if (shape is PolygonOptions)
                {
                    PolygonOptions item = shape as PolygonOptions;
                    foreach (LatLng ctrlPt in item.Points)
                        Bounds.Include(ctrlPt);
                }
                else if (shape is GroundOverlayOptions)
                {
                    GroundOverlayOptions item = shape as GroundOverlayOptions;
                    Bounds.Include(item.Bounds.Southwest);
                    Bounds.Include(item.Bounds.Northeast);
                }
                else
                {
                    // Add other objects as needed
                }
            }

            // LatLngBounds.Builder.Build throws when no point was included, for example with an
            // empty list or one holding only unknown types.
            return Bounds.Build();
        }


    }
    #endregion
    #region GMap  Extensions
    /// <summary>
    /// Map Extensions
    /// Provides additional GMap functionality
    /// </summary>
    public static class GMapExtensions
	{
		// Add shapes based on their ShapeOption objects
		public static List<Java.Lang.Object> AddShapes (this GoogleMap map, List<Java.Lang.Object> gMapShapes)
		{
			// Options are drawn in list order and the drawn objects are returned in the same
			// order; option types not listed below, such as PolygonOptions, are neither drawn nor
			// returned.
			var mapShapes = new List<Java.Lang.Object>();
			foreach (var shapeOption in gMapShapes)
			{
				if (shapeOption is PolylineOptions)
				{
					mapShapes.Add(map.AddPolyline(shapeOption as PolylineOptions));
				}
				else if (shapeOption is CircleOptions)
				{
					mapShapes.Add(map.AddCircle(shapeOption as CircleOptions));
				}
				else if (shapeOption is GroundOverlayOptions)
				{
					mapShapes.Add(map.AddGroundOverlay(shapeOption as GroundOverlayOptions));
				}
				else if (shapeOption is TileOverlayOptions)
				{
					mapShapes.Add(map.AddTileOverlay (shapeOption as TileOverlayOptions));
				}
				else
				{
					// Add other objects as needed
				}
			}

			return mapShapes;
		}
        #region Convertions
        /// <summary>
        /// Field-by-field conversions between the app's Coordinates and the Maps LatLng; only
        /// latitude and longitude are carried.
        /// </summary>
        public static Coordinates ToCoordinates(this LatLng latlng)
        {
            return new Coordinates (latlng.Latitude, latlng.Longitude);
        }
        public static LatLng ToLatLng (this Coordinates coordinates)
        {
            return new LatLng (coordinates.Latitude, coordinates.Longitude);
        }
        #endregion
    }
    #endregion
    #region View Extensions
    public static class ViewExtensions
	{
		// Toggle expand collapse
		public static Boolean ToggleExpandCollapse (this View view, Boolean doVertical)
		{
			// Only Gone counts as collapsed, so an Invisible view is collapsed rather than
			// expanded. The return value is true when the view is being expanded.
			if (view.Visibility == ViewStates.Gone)
			{
				view.Expand (doVertical);
				return true;
			}
			else
			{
				view.Collapse(doVertical);
				return false;
			}
		}

		// Expand a view
		public static void Expand(this View view, Boolean doVertical)
		{
			// Set the view to visible
			view.Visibility = ViewStates.Visible;

			// Create measure specs
			int layoutWidth = View.MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified);
			int layoutHeight = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			int measuredHeight = 0, measuredWidth = 0;

			// Unspecified specs let the view measure at its natural content size, which becomes
			// the animation target; when doVertical is false the variable named height holds the
			// width.
			view.Measure(layoutWidth, layoutHeight);
			measuredHeight = view.MeasuredHeight;
			measuredWidth = view.MeasuredWidth;

			// Decide if doing vertical expand
			int height = doVertical ? measuredHeight : measuredWidth;

			// Create the animator
			ValueAnimator animator = view.SlideAnimator(0, height, doVertical);

			// Start it off
			animator.Start();
		}

		// Collapse a view
		public static void Collapse(this View view, Boolean doVertical)
		{
			// Starts from the last measured size, so a view that has never been measured collapses
			// from 0.
			int size = doVertical ? view.MeasuredHeight : view.MeasuredWidth;
			ValueAnimator animator = view.SlideAnimator(size, 0, doVertical);

			// Respond to the animation end by collapsing
			animator.Start();
			// Gone is set only when the animation finishes, which is what makes the next
			// ToggleExpandCollapse expand again.
			animator.AnimationEnd += (s, arg) =>
			{
				view.Visibility = ViewStates.Gone;
			};
		}

		// Slide animator
		static ValueAnimator SlideAnimator(this View view, int start, int end, Boolean doVertical)
		{
			// OfInt yields intermediate integers from start to end; each update writes the value
			// into the layout height or width, so after an expand the view keeps the final pixel
			// size rather than any wrap-content setting.
			ValueAnimator animator = ValueAnimator.OfInt(start, end);
			animator.Update += (sender, e) =>
			{
				// Get animated value
				int animatedValue = (int)animator.AnimatedValue;

				// Setting layout
				ViewGroup.LayoutParams layoutParams = view.LayoutParameters;
				if (doVertical)
				{
					layoutParams.Height = animatedValue;
				}
				else
				{
					layoutParams.Width = animatedValue;
				}
				// Reassigning LayoutParameters makes the view request a new layout; changing the
				// fields alone does not request one.
				view.LayoutParameters = layoutParams;
			};
			return animator;
		}
	}
    #endregion
    #region WorldFileExtensions
    public static class WorldFileExtensions
    {
        /// <summary>
        /// Reads a world file through the ContentResolver: the first six lines, in order, are pixel
        /// size X, rotation Y, rotation X, pixel size Y, then X and Y. Returns false and logs when
        /// opening, reading or parsing fails; fields set before the failure keep their new values.
        /// </summary>
        public static Boolean Deserialize(this WorldFile worldfile, Android.Net.Uri worldUri)
        {
            Boolean b_ret = true;

            try
            {
                InputStreamReader isr = new InputStreamReader(App.Context.ContentResolver.OpenInputStream(worldUri), StandardCharsets.Utf8);

                int count = 1;
                using (BufferedReader r = new BufferedReader(isr))
                {
                    string line;
                    while ((line = r.ReadLine()) != null)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            switch (count)
                            {
                                case 1:
                                    // Invariant culture means "0.5" parses as one half whatever
                                    // the device locale.
                                    worldfile.PixelSizeX = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                                case 2:
                                    worldfile.RotationY = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                                case 3:
                                    worldfile.RotationX = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                                case 4:
                                    worldfile.PixelSizeY = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                                case 5:
                                    worldfile.X = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                                case 6:
                                    worldfile.Y = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                                    break;
                            }
                        }
                        // The counter advances for every line, blank ones included, so a blank
                        // line still uses up its slot and lines after the sixth are ignored.
                        count++;
                    }
                }

                //Adjust coordinates since the file sets them relative to the upper left corner
                worldfile.X += worldfile.PixelSizeX / 2;
                // Example: PixelSizeX 0.5, PixelSizeY −0.5, X 1000 and Y 2000 become X 1000.25 and
                // Y 1999.75.
                worldfile.Y += worldfile.PixelSizeY / 2;
            }
            catch (System.Exception ex)
            {
                App.LogAnalytics.LogException(ex, new Dictionary<string, string> { { "Where", "Reading WorldFile" } });
                b_ret = false;
            }

            return b_ret;
        }

    }
    #endregion
    #region SystemColorExtensions
    public static class SystemColorExtensions
    {
        public static Android.Graphics.Color ToAndroid(this System.Drawing.Color color)
        {
            // Android's Color constructor takes alpha last, after red, green and blue.
            return new Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
    #endregion

    #region Helper classes
    /// <summary>
    /// Plays raw sound resources through one reusable MediaPlayer; call Dispose when done to
    /// release it.
    /// </summary>
    public class MediaPlayerHelper : IDisposable
    {
        MediaPlayer _Player;
        Context _Context;
        int _ResId;

        public MediaPlayerHelper(Context context)
        {
            _Context = context;
        }

        public void Start(int resId)
        {
            try
            {
                // A player is created when none exists (first call, or after an error or Dispose)
                // or when a different resource is requested; the old player is released first.
                if (_Player == null || resId != _ResId)
                {
                    //Dispose player if it is already exist.
                    if (_Player != null)
                        this.Dispose();

                    // MediaPlayer.Create returns a prepared player, or null on failure; null makes
                    // the next line throw, which the catch handles by disposing.
                    _Player = MediaPlayer.Create(_Context, resId);
                    _Player.Error += this._Player_Error;
                    _ResId = resId;
                }
                //if player is already playing, then stop the music first and prepare for play
                if (_Player.IsPlaying)
                {
                    // Stop leaves the player in the stopped state, which needs Prepare before
                    // Start can run again.
                    _Player.Stop();
                    _Player.Prepare();
                }

                //just start the music.
                _Player.Start();
            }
            catch
            {
                //discard the player and its resources
                this.Dispose();
            }
        }

        /// <summary>
        /// Releasing and nulling the player means repeated calls do nothing and the next Start
        /// builds a fresh one; _ResId is left as is, which does not matter because a null player
        /// always triggers creation.
        /// </summary>
        public void Dispose()
        {
            if (_Player != null)
            {
                _Player.Release();
                _Player = null;
            }
        }

        /// <summary>
        /// Any playback error releases the player so the next Start recreates it.
        /// </summary>
        void _Player_Error(object sender, MediaPlayer.ErrorEventArgs e)
        {
            this.Dispose();
        }
    }
    /// <summary>
    /// Swath Class - creates map objects based on actual tractor tracks
    /// </summary>
    public class TrackSegment
    {
        Distance _MaxOffset;
        /// <summary>
        /// Raised for each new segment so later segments draw above earlier ones; Clear resets it
        /// so the next segment gets 1.
        /// </summary>
        int _MapObjectZIndex;
        Coordinates? _PrevPosition = null;
        Android.Graphics.Color _PrevColor;
        double? _PrevHeading = null;

        TrackLineSegment _LineSegment;
        TrackSwathSegment _SwathSegment;

        #region public methods
        /// <summary>
        /// Both sub-segments draw into the same map and add their drawn shapes to the caller's
        /// mapObjects list.
        /// </summary>
        public TrackSegment(GoogleMap map, List<object> mapObjects, Distance maxOffset, Distance swathWidth)
        {
            _MaxOffset = maxOffset;

            _LineSegment = new TrackLineSegment(map, mapObjects);
            _SwathSegment = new TrackSwathSegment(map, mapObjects, swathWidth);

            _PrevHeading = null;
            _PrevPosition = null;
        }

        /// <summary>
        /// The first point after construction or Clear opens a segment; later points open a new one
        /// when the color changes or the travel heading turns more than 20 degrees between
        /// consecutive legs. A new segment is seeded with the previous point so it joins the old
        /// one without a gap.
        /// </summary>
        public void Add(Coordinates point, Android.Graphics.Color color)
        {
            // Check first for new segment heading
            if (_PrevPosition == null)
            {
                _MapObjectZIndex++;
                _LineSegment.CreateNew(color, _MapObjectZIndex);
                _SwathSegment.CreateNew(color, _MapObjectZIndex);
            }
            else
            {
                // A heading needs two points; after a fresh start _PrevHeading is still null, so
                // the first leg can never trigger a heading change.
                double hdg = GeoUtils.GetHeading(_PrevPosition.Value, point);
                // A jump of more than 20 degrees starts a new segment so the swath polygon does
                // not fold on itself. The difference is wrapped, so 359 to 1 degrees is 2.
                var headingChanged = _PrevHeading != null && Math.Abs((_PrevHeading.Value - hdg + 540) % 360 - 180) > 20 ? true : false;
                if (_PrevColor != color || headingChanged)
                {
                    _MapObjectZIndex++;

                    //Create new segment-type objects
                    _LineSegment.CreateNew(color, _MapObjectZIndex);
                    _SwathSegment.CreateNew(color, _MapObjectZIndex);

                    //Add the prev one to the new segment
                    _LineSegment.Add(_PrevPosition.Value);
                    // In the swath this re-added point only becomes its _PrevPoint; the pair of
                    // edge points at it is produced when the current point is added next.
                    _SwathSegment.Add(_PrevPosition.Value);
                }
                // Stored for every leg, including the one that just started a new segment.
                _PrevHeading = hdg;
            }

            _LineSegment.Add(point);
            _SwathSegment.Add(point);

            _PrevPosition = point;
            _PrevColor = color;
        }

        public void Clear ()
        {
            _PrevColor = new Android.Graphics.Color();
            _PrevPosition = null;
            _PrevHeading = null;

            // Drawn lines and polygons are not removed from the map or from mapObjects here; the
            // sub-segment Clear calls only reset their own state.
            _LineSegment.Clear();
            _SwathSegment.Clear();
            _MapObjectZIndex = 0;
        }
        #endregion

    }

    /// <summary>
    /// Swath Segment class
    /// Provides a filled swath between tractor positions
    /// </summary>
    public class TrackSwathSegment
    {
        // Swath-specific objects
        Android.Gms.Maps.Model.PolygonOptions _PgOptCurrSeg;
        /// <summary>
        /// The polygon currently drawn for this segment; it is replaced on every Add and left on
        /// the map when a new segment starts.
        /// </summary>
        Android.Gms.Maps.Model.Polygon _PgCurrSeg;
        GoogleMap _Map;
        List<object> _MapObjects;
        readonly Distance _SwathWidth;
        /// <summary>
        /// One pair of edge points per track point of the current segment, in travel order.
        /// </summary>
        List<SwathPoint> _SwathPoints;
        /// <summary>
        /// The last point passed to Add; null right after CreateNew or Clear.
        /// </summary>
        Coordinates? _PrevPoint = null;

        #region public methods
        public TrackSwathSegment(GoogleMap map, List<object> mapObjects, Distance swathWidth)
        {
            _Map = map;
            _MapObjects = mapObjects;
            _SwathWidth = swathWidth;

            _SwathPoints = new List<SwathPoint>();
        }

        /// <summary>
        /// Starts a fresh polygon with fill alpha 180 of 255. Nulling _PgCurrSeg detaches the
        /// previous polygon, which stays on the map as a finished segment.
        /// </summary>
        public void CreateNew(Android.Graphics.Color color, int zIndex)
        {
            // New polygon shape, fairly transparent so overlapping segments stay visible
            var FilledSwath = new Android.Graphics.Color(color.R, color.G, color.B, 180);
            _PgOptCurrSeg = new Android.Gms.Maps.Model.PolygonOptions();
            _PgOptCurrSeg.InvokeFillColor(FilledSwath);     // Must be a visible color, fairly transparent
            _PgOptCurrSeg.InvokeStrokeWidth(0);             // Set no stroke
            _PgOptCurrSeg.InvokeStrokeColor(FilledSwath);
            _PgOptCurrSeg.InvokeZIndex(zIndex);

            _SwathPoints.Clear();
            _PgCurrSeg = null;
            _PrevPoint = null;
        }

        /// <summary>
        /// The first point after CreateNew only records _PrevPoint. The second adds two pairs, one
        /// at each end of the first leg, both perpendicular to it; each later point adds one pair
        /// perpendicular to its incoming leg. The whole polygon is then redrawn, so the work per
        /// call grows with the segment's point count.
        /// </summary>
        public void Add(Coordinates point)
        {
            if (_PrevPoint != null)
            {
                // New shape requires 2 swath points to start
                if (_SwathPoints.Count == 0)
                    _SwathPoints.Add(CreateSwathPoints(_PrevPoint.Value, point, _PrevPoint.Value));

                // Update to the most current point
                _SwathPoints.Add(CreateSwathPoints(_PrevPoint.Value, point, point));

                // Update segments
                if (_PgOptCurrSeg != null)
                {
                    // Remove objects
                    if (_PgCurrSeg != null)
                    {
                        _MapObjects.Remove(_PgCurrSeg);
                        _PgCurrSeg.Remove();
                    }

                    // Position has to be set each time
                    _PgOptCurrSeg.Points.Clear();
                    // Points were cleared first because Add appends; without that the old outline
                    // would be repeated ahead of the new one.
                    _PgOptCurrSeg.Add(GetSwathLatLngs().ToArray());

                    // Add objects
                    _PgCurrSeg = _Map.AddPolygon(_PgOptCurrSeg);
                    _MapObjects.Add(_PgCurrSeg);
                }

            }
            _PrevPoint = point;
        }
        /// <summary>
        /// Drops the points and last position but keeps the options and drawn polygon; if CreateNew
        /// is not called first, the next two points start a new outline that replaces that drawn
        /// polygon.
        /// </summary>
        public void Clear ()
        {
            _SwathPoints.Clear();
            _PrevPoint = null;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns the two edge points of the swath at ptAt, each half of _SwathWidth away on
        /// headings 90 degrees either side of the ptFrom-to-ptTo heading; a width of 4 puts each at
        /// 2 from ptAt.
        /// </summary>
        private SwathPoint CreateSwathPoints (Coordinates ptFrom, Coordinates ptTo, Coordinates ptAt)
        {
            //------ Parallel Lines
            var hdg = GeoUtils.GetHeading(ptFrom, ptTo);
            var halfWidth = _SwathWidth / 2;

            var ptTop = GeoUtils.GetDestination(ptAt, halfWidth, GeoUtils.AddOffSetToHeading (hdg, -90));
            var ptLower = GeoUtils.GetDestination(ptAt, halfWidth, GeoUtils.AddOffSetToHeading(hdg, 90));

            return new SwathPoint(ptTop, ptLower);
        }

        // Building coordinates into a polygon is weird. It is done like this:
        //  Trace along the upper set of points, then trace down the lower set of points in backwards order
        private List<Android.Gms.Maps.Model.LatLng> GetSwathLatLngs()
        {
            // Example: pairs (T1, L1), (T2, L2), (T3, L3) give the ring T1, T2, T3, L3, L2, L1,
            // out along one edge and back along the other.
            var list = _SwathPoints.Select(p => p.Top.ToLatLng()).ToList();
            list.AddRange(_SwathPoints.Select(p => p.Lower.ToLatLng()).Reverse());
            return list;
        }
        #endregion
    }

    /// <summary>
    /// Swath Line Segment class
    /// Provides a smooth line between tractor positions
    /// </summary>
    public class TrackLineSegment
    {
        // Line segment-specific objects
        Android.Gms.Maps.Model.PolylineOptions _PlOptCurrSeg;
        Android.Gms.Maps.Model.Polyline _PlCurrSeg;
        GoogleMap _Map;
        List<object> _MapObjects;

        #region public methods
        public TrackLineSegment(GoogleMap map, List<object> mapObjects)
        {
            _Map = map;
            _MapObjects = mapObjects;
        }

        /// <summary>
        /// Width 3 with the given z index; nulling _PlCurrSeg leaves the previous polyline on the
        /// map as a finished segment, and the new options start with no points.
        /// </summary>
        public void CreateNew(Android.Graphics.Color color, int zIndex)
        {
            _PlOptCurrSeg = new Android.Gms.Maps.Model.PolylineOptions();
            _PlOptCurrSeg.InvokeColor(color);
            _PlOptCurrSeg.InvokeWidth(3);
            _PlOptCurrSeg.InvokeZIndex(zIndex);

            // Reset to the start of the line again
            _PlCurrSeg = null;
        }

        /// <summary>
        /// The options object keeps every point so far; each call appends one, removes the
        /// previously drawn polyline and draws a new one from all points. Points are ignored until
        /// CreateNew has been called, and again after Clear.
        /// </summary>
        public void Add(Coordinates point)
        {
            var latLng = point.ToLatLng();
            if (_PlOptCurrSeg != null)
            {
                // Remove objects
                if (_PlCurrSeg != null)
                {
                    _MapObjects.Remove(_PlCurrSeg);
                    _PlCurrSeg.Remove();
                }

                // Add objects
                _PlOptCurrSeg.Add(latLng);
                _PlCurrSeg = _Map.AddPolyline(_PlOptCurrSeg);
                _MapObjects.Add(_PlCurrSeg);
            }
        }

        /// <summary>
        /// Only the references are dropped; the drawn polyline stays on the map and in mapObjects.
        /// </summary>
        public void Clear ()
        {
            _PlCurrSeg = null;
            _PlOptCurrSeg = null;
        }
        #endregion
    }

    /// <summary>
    /// Swath Map Object class
    /// </summary>
    public class SwathPoint
    {
        public Coordinates Top { get; }
        public Coordinates Lower { get; }

        public SwathPoint(Coordinates top, Coordinates lower)
        {
            this.Top = top;
            this.Lower = lower;
        }
    }

    /// <summary>
    /// General static utility methods
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// One Random, created once, is shared by all GetRandomColor calls.
        /// </summary>
        private static Random randomclr;
        static Utility()
        {
            randomclr = new Random();
        }

        #region Serialize object to Xml
        /// <summary>
        /// The serializer is built from the runtime type, so derived objects serialize with their
        /// own members; a null obj throws at GetType.
        /// </summary>
        public static string Serialize(object obj)
        {
            // serialize object to Xml        
            var serializer = new XmlSerializer(obj.GetType());
            var sw = new System.IO.StringWriter();
            serializer.Serialize(sw, obj);

            // Return Xml
            return sw.ToString();
        }
        #endregion
        #region Deserialize Xml into a poco
        /// <summary>
        /// Returns object; callers cast to the type they passed.
        /// </summary>
        public static object Deserialize(string xml, System.Type type)
        {
            var serializer = new XmlSerializer(type);
            var sr = new System.IO.StringReader(xml);
            return serializer.Deserialize(sr);
        }
        #endregion

        public static Android.Graphics.Color GetRandomColor (int alpha = 0)
        {
            // Next's upper bound is exclusive, so each channel is 0 to 249; the default alpha of 0
            // gives a fully transparent color.
            return Android.Graphics.Color.Argb (alpha, randomclr.Next(0, 250), randomclr.Next(0, 250), randomclr.Next(0, 250));
        }

        public static long GetAvailableMemoryInBytes ()
        {
            var rt = Java.Lang.Runtime.GetRuntime();
            // MaxMemory minus TotalMemory is how much more the Java heap may still grow; free
            // space already inside the current heap is not counted.
            return rt.MaxMemory() - rt.TotalMemory();
        }

        public static string ReplaceSpecialChars(string input, char replacement)
        {
            var pattern = @"[^a-zA-Z0-9]";
            // Each character outside ASCII letters and digits is replaced on its own, so "a b.c"
            // with '_' becomes "a_b_c" and accented letters are replaced too.
            return Regex.Replace(input, pattern, replacement.ToString());
        }
    }
    #endregion
}
