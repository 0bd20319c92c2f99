/*
 * Displays one puzzle piece as a templated control whose outline, hit area, border lines and bevel
 * shading come from geometry computed elsewhere. Render() copies the piece's position, size,
 * overlap, neighbors and edge instructions into a LogicalPiece, then feeds the returned points and
 * segments into the template's clip figure, grabber polygon and four border figures. When bevels
 * are shown, an off-screen VisualShape with the same outline is briefly placed in the root panel,
 * captured to a scaled bitmap, and handed to the bevel shader as its Shape input. Render, Brush
 * and SetAngleEffect calls that arrive before the template is applied are stored and replayed once
 * it is.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using BevelEffect;

namespace PuzzleEngine
{
    /// <summary>
    /// Template parts are held in the internal fields below; they are null until OnApplyTemplate
    /// runs, and they stay null for any name the template lacks or whose element has a different
    /// type.
    /// </summary>
    public class VisualPiece : Control, IPiece, IShape
    {
        // Easy access to commonly used controls
        internal Grid LayoutRoot;
        internal ScaleTransform Expander;
        internal Storyboard ConnectedLeftStoryboard;
        internal Storyboard ConnectedTopStoryboard;
        internal Storyboard ConnectedRightStoryboard;
        internal Storyboard ConnectedBottomStoryboard;
        internal Storyboard SelectedLeftStoryboard;
        internal Storyboard SelectedTopStoryboard;
        internal Storyboard SelectedRightStoryboard;
        internal Storyboard SelectedBottomStoryboard;
        internal Storyboard SelectedBorderLeftStoryboard;
        internal Storyboard SelectedBorderTopStoryboard;
        internal Storyboard SelectedBorderRightStoryboard;
        internal Storyboard SelectedBorderBottomStoryboard;
        internal Storyboard UnSelectedLeftStoryboard;
        internal Storyboard UnSelectedTopStoryboard;
        internal Storyboard UnSelectedRightStoryboard;
        internal Storyboard UnSelectedBottomStoryboard;
        internal Storyboard UnSelectedBorderLeftStoryboard;
        internal Storyboard UnSelectedBorderTopStoryboard;
        internal Storyboard UnSelectedBorderRightStoryboard;
        internal Storyboard UnSelectedBorderBottomStoryboard;
        internal Polygon GrabberZone;
        internal Rectangle PuzzleCanvas;
        internal PathFigure ClipFigure;
        internal Path LeftBorderLine;
        internal PathFigure LeftLineFigure;
        internal Path TopBorderLine;
        internal PathFigure TopLineFigure;
        internal Path RightBorderLine;
        internal PathFigure RightLineFigure;
        internal Path BottomBorderLine;
        internal PathFigure BottomLineFigure;
        /// <summary>
        /// The bevel shader from the template; Render gives it the outline bitmap as Shape, and
        /// SetAngleEffect writes its Angle.
        /// </summary>
        internal BevelEffect.Shaders.BevelEffect BevelEffect;

        // Orientation properties
        public int col { get; set; }
        /// <summary>
        /// col and row give the grid position of the piece, passed unchanged to LogicalPiece when
        /// geometry is computed.
        /// </summary>
        public int row { get; set; }

        // Visual Neighbors
        private VisualPiece[] _Neighbors = new VisualPiece[4];

        /// <summary>
        /// When false, Render skips the bitmap capture and clears PuzzleCanvas.Effect, and
        /// SetAngleEffect ignores new angles.
        /// </summary>
        public bool ShowBevels { get; set; }
        /// <summary>
        /// Only SetAngleEffect reads this; when false, angle changes are dropped rather than
        /// queued.
        /// </summary>
        public bool UpdateBevels { get; set; }
        /// <summary>
        /// Scale applied when capturing the outline bitmap: with the default 2.0, a 100 by 80 piece
        /// is captured at 200 by 160.
        /// </summary>
        public double DrawScale { get; set; }

        public VisualPiece()
        {
            ShowBevels = true;
            UpdateBevels = true;
            this.DrawScale = 2.0;
            // Using the runtime type as the style key makes the default style for each concrete
            // type supply the template.
            DefaultStyleKey = this.GetType();
        }
        public override void OnApplyTemplate()
        {
            // This will get called when the template is applied
            base.OnApplyTemplate();

            // Easily accessable shortcuts
            LayoutRoot = GetTemplateChild("LayoutRoot") as Grid;
            Expander = GetTemplateChild("Expander") as ScaleTransform;

            ConnectedLeftStoryboard = GetTemplateChild("ConnectedLeftStoryboard") as Storyboard;
            ConnectedTopStoryboard = GetTemplateChild("ConnectedTopStoryboard") as Storyboard;
            ConnectedRightStoryboard = GetTemplateChild("ConnectedRightStoryboard") as Storyboard;
            ConnectedBottomStoryboard = GetTemplateChild("ConnectedBottomStoryboard") as Storyboard;

            SelectedLeftStoryboard = (GetTemplateChild("SelectedLeftStoryboard") as Storyboard);
            SelectedTopStoryboard = (GetTemplateChild("SelectedTopStoryboard") as Storyboard);
            SelectedRightStoryboard = (GetTemplateChild("SelectedRightStoryboard") as Storyboard);
            SelectedBottomStoryboard = (GetTemplateChild("SelectedBottomStoryboard") as Storyboard);

            SelectedBorderLeftStoryboard = (GetTemplateChild("SelectedBorderLeftStoryboard") as Storyboard);
            SelectedBorderTopStoryboard = (GetTemplateChild("SelectedBorderTopStoryboard") as Storyboard);
            SelectedBorderRightStoryboard = (GetTemplateChild("SelectedBorderRightStoryboard") as Storyboard);
            SelectedBorderBottomStoryboard = (GetTemplateChild("SelectedBorderBottomStoryboard") as Storyboard);

            UnSelectedLeftStoryboard = (GetTemplateChild("UnSelectedLeftStoryboard") as Storyboard);
            UnSelectedTopStoryboard = (GetTemplateChild("UnSelectedTopStoryboard") as Storyboard);
            UnSelectedRightStoryboard = (GetTemplateChild("UnSelectedRightStoryboard") as Storyboard);
            UnSelectedBottomStoryboard = (GetTemplateChild("UnSelectedBottomStoryboard") as Storyboard);

            UnSelectedBorderLeftStoryboard = (GetTemplateChild("UnSelectedBorderLeftStoryboard") as Storyboard);
            UnSelectedBorderTopStoryboard = (GetTemplateChild("UnSelectedBorderTopStoryboard") as Storyboard);
            UnSelectedBorderRightStoryboard = (GetTemplateChild("UnSelectedBorderRightStoryboard") as Storyboard);
            UnSelectedBorderBottomStoryboard = (GetTemplateChild("UnSelectedBorderBottomStoryboard") as Storyboard);

            GrabberZone = GetTemplateChild("GrabberZone") as Polygon;
            PuzzleCanvas = GetTemplateChild("PuzzleCanvas") as Rectangle;

            // Geometry of piece
            ClipFigure = (GetTemplateChild("ClipFigure") as PathFigure);

            LeftBorderLine = (GetTemplateChild("LeftBorderLine") as Path);
            LeftLineFigure = (GetTemplateChild("LeftLineFigure") as PathFigure);

            TopBorderLine = (GetTemplateChild("TopBorderLine") as Path);
            TopLineFigure = (GetTemplateChild("TopLineFigure") as PathFigure);

            RightBorderLine = (GetTemplateChild("RightBorderLine") as Path);
            RightLineFigure = (GetTemplateChild("RightLineFigure") as PathFigure);

            BottomBorderLine = (GetTemplateChild("BottomBorderLine") as Path);
            BottomLineFigure = (GetTemplateChild("BottomLineFigure") as PathFigure);

            // Bevel Code
            BevelEffect = (GetTemplateChild("BevelEffect") as BevelEffect.Shaders.BevelEffect);

            // From here on, Render, Brush and SetAngleEffect act at once instead of storing their
            // arguments.
            isLoaded = true;

            // Geometry takes some time to setup
            Dispatcher.BeginInvoke(() =>
            {
                // Set Render if it was already set
                if (pendingRenderInfo != null)
                {
                    // isLoaded is already true, so this call draws instead of storing the info
                    // again; clearing it afterwards stops a second replay.
                    Render(pendingRenderInfo);
                    pendingRenderInfo = null;
                }

                // Set the Brush if it was already set
                if (brush != null)
                    Brush = brush;

                // Set Angle Effect if pending
                if (pendingAngle != null)
                {
                    // pendingAngle was checked for null, so the cast just unwraps the value.
                    SetAngleEffect((double)pendingAngle);
                    pendingAngle = null;
                }
            });

        }

        // Used to Render later
        private RenderResult pendingRenderInfo=null;
        /// <summary>
        /// Null means nothing is queued; a later call before loading overwrites an earlier one, so
        /// only the last angle is replayed.
        /// </summary>
        private double? pendingAngle=null;

        // Keep track of if the shape loaded or not
        private bool isLoaded = false;

        public void Cleanup()
        {

        }

        /// <summary>
        /// Overlaps are stored halved: setting HorizontalOverlap to 30 stores 15 here, and the
        /// property reads back as 30.
        /// </summary>
        private double XOffset;
        private double YOffset;

        public EdgeInstructions EdgeInstructions { get; set; }
        public double HorizontalOverlap
        {
            get
            {
                return XOffset * 2;
            }
            set
            {
                XOffset = (value / 2);
            }
        }
        public double VerticalOverlap
        {
            get
            {
                return YOffset * 2;
            }
            set
            {
                YOffset = (value / 2);
            }
        }
        /// <summary>
        /// The getter returns the internal array itself, so changes to its entries change this
        /// piece's neighbors; because it is a VisualPiece array seen as IPiece[], storing a
        /// non-VisualPiece element throws ArrayTypeMismatchException.
        /// </summary>
        public IPiece[] Neighbors
        {
            get
            {
                return _Neighbors;
            }
            set
            {
                // Runtime cast; the array passed in must be a VisualPiece array
                _Neighbors = (VisualPiece[])value;
            }
        }
        /// <summary>
        /// Same array as Neighbors, exposed with its concrete element type.
        /// </summary>
        public VisualPiece[] VisualNeighbors
        {
            get
            {
                return _Neighbors;
            }
        }

        /// <summary>
        /// A LineSegment yields its end point; any other segment is cast to PolyBezierSegment,
        /// which throws InvalidCastException for other types, and the point at index
        /// CurveEdgeInstruction.LastIndex - 1 is returned.
        /// </summary>
        public static Point GetLastPoint(PathSegment seg)
        {
            if (seg is LineSegment)
                return ((LineSegment)seg).Point;
            else
                return ((PolyBezierSegment)seg).Points[CurveEdgeInstruction.LastIndex - 1];
        }
        /// <summary>
        /// Builds a new segment of the same kind with copied points, so the copy can go into a
        /// different figure; the same LineSegment or PolyBezierSegment rule applies as in
        /// GetLastPoint.
        /// </summary>
        private PathSegment CloneSegment(PathSegment PathSegment)
        {
            if (PathSegment is LineSegment)
                return new LineSegment { Point = ((LineSegment)PathSegment).Point };
            else
            {
                PolyBezierSegment PolyBezierSegment = new PolyBezierSegment();
                foreach (Point p in ((PolyBezierSegment)PathSegment).Points)
                    PolyBezierSegment.Points.Add(p);
                return PolyBezierSegment;
            }
        }
        /// <summary>
        /// Needs at least four points and four segments, taken in order as left, top, right and
        /// bottom edges: segment i starts at Points[i], so the four chain into one outline starting
        /// at Points[0]. The original segments go to ClipFigure and clones go to the border
        /// figures, and segments are appended to whatever the figures already hold.
        /// </summary>
        private void Render(RenderResult RenderInfo)
        {
            if (isLoaded == false)
            {
                // Store it for later until the template is loaded
                pendingRenderInfo = RenderInfo;
                return;
            }
            ClipFigure.StartPoint = RenderInfo.Points[0];

            ClipFigure.Segments.Add(RenderInfo.Segments[0]);
            ClipFigure.Segments.Add(RenderInfo.Segments[1]);
            ClipFigure.Segments.Add(RenderInfo.Segments[2]);
            ClipFigure.Segments.Add(RenderInfo.Segments[3]);

            // The hit-test polygon uses only the four corner points, so it follows straight lines
            // between corners rather than the curved edges.
            GrabberZone.Points.Add(RenderInfo.Points[0]);
            GrabberZone.Points.Add(RenderInfo.Points[1]);
            GrabberZone.Points.Add(RenderInfo.Points[2]);
            GrabberZone.Points.Add(RenderInfo.Points[3]);

            // Each border figure is optional and skipped when the template lacks it, unlike
            // ClipFigure and GrabberZone.
            if (LeftLineFigure != null)
            {
                LeftLineFigure.StartPoint = RenderInfo.Points[0];
                // Need to clone the segment, since the line
                // segement can't be in two figures at the same time
                LeftLineFigure.Segments.Add(CloneSegment(RenderInfo.Segments[0]));
            }
            if (TopLineFigure != null)
            {
                TopLineFigure.StartPoint = RenderInfo.Points[1];
                TopLineFigure.Segments.Add(CloneSegment(RenderInfo.Segments[1]));
            }
            if (RightLineFigure != null)
            {
                RightLineFigure.StartPoint = RenderInfo.Points[2];
                RightLineFigure.Segments.Add(CloneSegment(RenderInfo.Segments[2]));
            }
            if (BottomLineFigure != null)
            {
                BottomLineFigure.StartPoint = RenderInfo.Points[3];
                BottomLineFigure.Segments.Add(CloneSegment(RenderInfo.Segments[3]));
            }

            // Only run if you need the bevels
            if (ShowBevels)
            {
                // VisualShape which is used to create a bitmap, which the shader will run on.
                VisualShape shape = new VisualShape();
                // The helper shape gets the same size, overlap and edge instructions, so its
                // outline matches the clip geometry set above.
                shape.HorizontalOverlap = HorizontalOverlap;
                shape.VerticalOverlap = VerticalOverlap;
                shape.Height = this.Height;
                shape.Width = this.Width;
                shape.EdgeInstructions = EdgeInstructions;
                shape.Render();
                // Capturing an element to a bitmap needs it in the visual tree, so the shape is
                // added to the root visual only for the capture; if the root is not a Panel, no
                // bitmap is made and the shader's Shape is left as it was.
                Panel Panel = Application.Current.RootVisual as Panel;
                if (Panel != null)
                {
                    Panel.Children.Add(shape);
                    try
                    {
                        // Force Layout to make sure it doesn't render uninitialized
                        shape.UpdateLayout();
                        // The ScaleTransform sets the capture resolution from DrawScale, and
                        // Invalidate makes the bitmap's pixels current before it is wrapped in a
                        // brush.
                        WriteableBitmap WriteableBitmap = new WriteableBitmap(shape, new ScaleTransform
                        {
                            ScaleX = DrawScale,
                            ScaleY = DrawScale
                        });
                        WriteableBitmap.Invalidate();
                        // This lands in the shader's second sampler, register 1.
                        this.BevelEffect.Shape = new ImageBrush
                        {
                            ImageSource = WriteableBitmap
                        };
                    }
                    finally
                    {
                        // Runs even if the capture throws, so the helper never stays in the root
                        // panel.
                        Panel.Children.Remove(shape);
                    }
                }
            }
            else
            {
                // Only remove the Bevel Effect from the Piece
                PuzzleCanvas.Effect = null;
            }
        }
        /// <summary>
        /// Nothing happens unless both ShowBevels and UpdateBevels are true; before the template
        /// loads, the angle is stored for OnApplyTemplate to apply.
        /// </summary>
        public void SetAngleEffect(double NewAngle)
        {
            if (ShowBevels && UpdateBevels)
            {
                if (isLoaded == false)
                {
                    // Store it for later until the template is loaded
                    pendingAngle = NewAngle;
                    return;
                }
                this.BevelEffect.Angle = NewAngle;
            }
        }
        /// <summary>
        /// Geometry comes from a fresh LogicalPiece built from this control's current state,
        /// including its Height and Width, which are NaN when not set; the result is applied to the
        /// template, or stored until load, and is also returned to the caller.
        /// </summary>
        public RenderResult Render()
        {
            LogicalPiece LogicalPiece = new LogicalPiece();
            LogicalPiece.col = col;
            LogicalPiece.row = row;
            LogicalPiece.Height = Height;
            LogicalPiece.Width = Width;
            LogicalPiece.HorizontalOverlap = HorizontalOverlap;
            LogicalPiece.VerticalOverlap = VerticalOverlap;
            LogicalPiece.Neighbors = Neighbors;
            LogicalPiece.EdgeInstructions = EdgeInstructions;
            RenderResult RenderResult = LogicalPiece.Render();
            this.Render(RenderResult);
            return RenderResult;
        }

        /// <summary>
        /// Kept separately so that a brush set before loading can be reapplied by OnApplyTemplate.
        /// </summary>
        private Brush brush = null;

        public Brush Brush
        {
            get
            {
                return brush;
            }
            set
            {
                brush = value;
                // Before loading, only the field is set; PuzzleCanvas is filled later.
                if (isLoaded)
                    PuzzleCanvas.Fill = brush;
            }
        }

        // Expansion animation
        public event EventHandler ExpandStarted;
        public event EventHandler ExpandCompleted;
        /// <summary>
        /// Replaced by each Expand call; each timer fires once, because its first tick stops it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer;
        /// <summary>
        /// After the StartIn delay, raises ExpandStarted, plays ExpandStoryboard from LayoutRoot's
        /// resources, and raises ExpandCompleted when it finishes; it needs the template applied,
        /// since LayoutRoot is used.
        /// </summary>
        public void Expand(TimeSpan StartIn)
        {
            this.Timer = new System.Windows.Threading.DispatcherTimer();
            this.Timer.Interval = StartIn;
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            this.Timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer DispatcherTimer = sender as System.Windows.Threading.DispatcherTimer;
            DispatcherTimer.Stop();
            // Removing a newly made delegate works because delegates for the same method and
            // target compare equal.
            DispatcherTimer.Tick -= new System.EventHandler(this.Timer_Tick);
            DispatcherTimer = null;
            if (this.ExpandStarted != null)
                this.ExpandStarted(this, EventArgs.Empty);
            Storyboard Storyboard = this.LayoutRoot.Resources["ExpandStoryboard"] as Storyboard;
            // The handler is attached per run and removed on completion, so handlers do not
            // accumulate across completed runs.
            Storyboard.Completed += new EventHandler(ExpandStoryboard_Completed);
            Storyboard.Begin();
        }
        private void ExpandStoryboard_Completed(object sender, EventArgs e)
        {
            Storyboard Storyboard = sender as Storyboard;
            Storyboard.Completed -= ExpandStoryboard_Completed;
            if (this.ExpandCompleted != null)
                this.ExpandCompleted(this, EventArgs.Empty);
        }

        #region IPiece implementation
        #region IShape implementation
        /// <summary>
        /// Explicit IShape members forward to the control's own Height and Width, so setting them
        /// through the interface resizes the control.
        /// </summary>
        double IShape.Height {
            get {
                return this.Height;
            }
            set {
                this.Height = value;
            }
        }
        double IShape.Width {
            get {
                return this.Width;
            }
            set {
                this.Width = value;
            }
        }
        #endregion
        #endregion
    }
}
