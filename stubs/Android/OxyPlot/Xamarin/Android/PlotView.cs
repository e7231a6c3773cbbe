// Stand-in for OxyPlot.Xamarin.Android: the PlotView control, written from the app's calls. The
// plot model is the real OxyPlot.Core one.
namespace OxyPlot.Xamarin.Android
{
    /// <summary>
    /// A view that shows an OxyPlot model. The stand-in draws nothing: it attaches the model and
    /// has it update its data when invalidated, so the host's screen can report the model. A
    /// touch goes to the model through its controller, the model laid out at the view's size.
    /// </summary>
    public class PlotView : global::Android.Views.View, IPlotView
    {
        private readonly object _Lock = new object();
        private PlotModel _Model;
        private IController _Controller;
        private ScreenPoint _LastTouch;

        /// <summary>
        /// Creates the view.
        /// </summary>
        public PlotView(global::Android.Content.Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The shown model, or null. Setting it detaches the old model, attaches the new one
        /// (OxyPlot throws if another view has it) and updates its data.
        /// </summary>
        public PlotModel Model
        {
            get
            {
                return _Model;
            }
            set
            {
                lock (_Lock)
                {
                    if (ReferenceEquals(_Model, value))
                    {
                        return;
                    }
                    if (_Model != null)
                    {
                        ((IPlotModel)_Model).AttachPlotView(null);
                    }
                    if (value != null)
                    {
                        ((IPlotModel)value).AttachPlotView(this);
                    }
                    _Model = value;
                }
                InvalidatePlot(true);
            }
        }

        /// <summary>
        /// Has the model update (with its data when updateData) as before a redraw; PlotModel
        /// .InvalidatePlot comes here.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            PlotModel model = _Model;
            if (model == null)
            {
                return;
            }
            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Update(updateData);
            }
        }

        /// <summary>
        /// Lays the model out at the view's size (rendering it nowhere, so that positions map to
        /// data as on the drawn plot), then passes the touch down, move or up to the controller.
        /// </summary>
        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent e)
        {
            PlotModel model = _Model;
            if (model == null || !Enabled)
            {
                return false;
            }
            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Render(new PdfRenderContext(Width, Height, OxyColors.Undefined), new OxyRect(0, 0, Width, Height));
            }
            ScreenPoint point = new ScreenPoint(e.GetX(), e.GetY());
            OxyTouchEventArgs args = new OxyTouchEventArgs(new[] { point }, new[] { e.Action == global::Android.Views.MotionEventActions.Down ? point : _LastTouch });
            _LastTouch = point;
            IController controller = ((IView)this).ActualController;
            switch (e.Action)
            {
                case global::Android.Views.MotionEventActions.Down:
                    return controller.HandleTouchStarted(this, args);
                case global::Android.Views.MotionEventActions.Move:
                    return controller.HandleTouchDelta(this, args);
                default:
                    return controller.HandleTouchCompleted(this, args);
            }
        }

        PlotModel IPlotView.ActualModel => _Model;

        global::OxyPlot.Model IView.ActualModel => _Model;

        IController IView.ActualController => _Controller ??= new PlotController();

        OxyRect IView.ClientArea => new OxyRect(0, 0, Width, Height);

        void IPlotView.HideTracker()
        {
        }

        void IPlotView.ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        void IPlotView.SetClipboardText(string text)
        {
        }

        void IView.SetCursorType(CursorType cursorType)
        {
        }

        void IView.HideZoomRectangle()
        {
        }

        void IView.ShowZoomRectangle(OxyRect rectangle)
        {
        }
    }
}
