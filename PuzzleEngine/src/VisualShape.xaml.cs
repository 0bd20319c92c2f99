namespace PuzzleEngine
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for VisualShape.xaml
    /// </summary>
    public partial class VisualShape : UserControl, IShape
    {
        #region Fields
        /// <summary>
        /// The half of the horizontal overlap that we share with our
        /// right hand side neighbor, and which they share with us.
        /// </summary>
        private double XOffset;

        /// <summary>
        /// The half of the vertical overlap that we share with our
        /// top and bottom neighbors, and which they share with us.
        /// </summary>
        private double YOffset;
        #endregion

        #region ctor
        public VisualShape()
        {
            this.InitializeComponent();
        }

        public void Cleanup()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// What tabs and holes etc we should be rendered with
        /// </summary>
        public EdgeInstructions EdgeInstructions { get; set; }

        /// <summary>
        /// Only half is stored, one share per neighbour, so the getter doubles it back. For
        /// example, setting 10 stores 5 and reads back 10.
        /// </summary>
        public double HorizontalOverlap
        {
            get
            {
                return this.XOffset * 2;
            }
            set
            {
                this.XOffset = value / 2;
            }
        }

        public double VerticalOverlap
        {
            get
            {
                return this.YOffset * 2;
            }
            set
            {
                this.YOffset = value / 2;
            }
        }

        /// <summary>
        /// Explicit IShape members pass straight through to the control's own size, so the shape
        /// logic and layout always see the same value.
        /// </summary>
        double IShape.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        double IShape.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        #endregion

        private void Render(RenderResult RenderInfo)
        {
            // Expects at least one point and four segments. With fewer, indexing throws before the
            // clip is complete.
            this.ClipFigure.StartPoint = RenderInfo.Points[0];
            // A repeated render replaces the outline instead of adding to it.
            this.ClipFigure.Segments.Clear();
            this.ClipFigure.Segments.Add(RenderInfo.Segments[0]);
            this.ClipFigure.Segments.Add(RenderInfo.Segments[1]);
            this.ClipFigure.Segments.Add(RenderInfo.Segments[2]);
            this.ClipFigure.Segments.Add(RenderInfo.Segments[3]);
        }

        /// <summary>
        /// To facilitate testing, we
        /// expose the render as a separate function from the visual rendering.
        /// </summary>
        public RenderResult Render()
        {
            LogicalPiece pieceLogical = new LogicalPiece();
            // Height and Width are NaN until set explicitly. That NaN is handed unchanged to the
            // shape logic.
            pieceLogical.Height = base.Height;
            pieceLogical.Width = base.Width;
            pieceLogical.HorizontalOverlap = this.HorizontalOverlap;
            pieceLogical.VerticalOverlap = this.VerticalOverlap;
            pieceLogical.EdgeInstructions = this.EdgeInstructions;

            // The outline is computed first so it can be applied to the clip and returned for
            // testing.
            RenderResult result = pieceLogical.Render();
            this.Render(result);
            return result;
        }
    }
}
