using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace PuzzleEngine
{
    /// <summary>
    /// Puzzle that has been assembled. Generally loads a spritesheet but the CreateNextPiece function can be overridden
    /// to use other loading methods.
    /// </summary>
    public class AssembledPuzzle : ContentControl
    {
        /// <summary>
        /// Changing Source starts an asynchronous load, and the puzzle redraws only once the brush
        /// arrives.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(AssembledPuzzle), new PropertyMetadata(new PropertyChangedCallback(SourceChanged)));
        
        protected IPuzzleBrush _PuzzleBrush;
        private PuzzleBrushLoader loader;
        private double PuzzleHeight;
        private double PuzzleWidth;
        private Point PuzzlePieceOffset;
        protected PuzzleFactory PuzzleFactory;

        
        /// <summary>
        /// Shared random generator for subclasses.
        /// </summary>
        protected System.Random rnd = new Random();
        
        /// <summary>
        /// A list of all pieces being controlled and rendered by the puzzle.
        /// </summary>
        public List<InteractivePieceBase> Pieces;
        
        public AssembledPuzzle()
        {
            this.SizeChanged += new SizeChangedEventHandler(Me_SizeChanged);
        }
        
        private Point GetPhysicalPoint(Point RelativePosition){
            return GetPhysicalPoint(RelativePosition.X, RelativePosition.Y);
        }
        
        private Point GetPhysicalPoint(double RelativePositionX, double RelativePositionY){
            // Maps 0..1 to a position that keeps the whole piece inside the control; 0.5 in an 800
            // wide control with 300 wide pieces gives 250.
            return new Point((this.ActualWidth - this.PuzzleFactory.PieceWidth) * RelativePositionX, (this.ActualHeight - this.PuzzleFactory.PieceHeight) * RelativePositionY);
        }

        /// <summary>
        /// Gets or sets the brush to be used in the puzzle. This brush should be the finished photograph.
        /// </summary>
        public IPuzzleBrush PuzzleBrush
        {
            get
            {
                return _PuzzleBrush;
            }
            set
            {
                _PuzzleBrush = value;
                // Setting the brush always forces a full rebuild, which discards the current
                // pieces.
                Draw(true);
            }
        }
        
        private int _Count = 4;
        /// <summary>
        /// Gets or sets the count of visible pieces for the entire puzzle.
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                _Count = value;
                // Changing Count rebuilds the whole puzzle.
                Draw(true);
            }
        }

        /// <summary>
        /// Gets or sets whether the shapes are randomized.
        /// </summary>
        public bool RandomShapes { get; set; }

        /// <summary>
        /// Gets info about the src of the given photo in order to assure proper binding.
        /// </summary>
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Changes the photo config to accomodate a new photo.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AssembledPuzzle)d).SetSource(((Uri)e.NewValue));
        }

        /// <summary>
        /// Loads a new source photo.
        /// </summary>
        /// <param name="newValue"></param>
        public virtual void SetSource(Uri newValue)
        {
            // Each new Source replaces the loader, and an earlier load that completes later is
            // dropped.
            PuzzleBrushLoader current = this.loader = new PuzzleBrushLoader();
            this.loader.LoadPuzzleBrush(newValue, null, new Action<IPuzzleBrush>(brush => { if (this.loader == current) FinishLoading(brush); }));
        }

        private void FinishLoading(IPuzzleBrush puzzleBrush){
            this.loader = null;
            this.PuzzleBrush = puzzleBrush;
        }

        bool drawn = false;
        /// <summary>
        /// Draws the puzzle.
        /// </summary>
        /// <param name="force">Determines whether a redraw is forced in the case that distinct qualities of the drawing have changed.</param>
        public void Draw(bool force)
        {
            // Without force, a drawn puzzle is left alone, so size changes only rescale it in
            // Me_SizeChanged.
            if (!drawn || force)
            {
                // Nothing is built until the first SizeChanged, because ActualWidth and
                // ActualHeight are zero before layout.
                if (isSizeSet && _PuzzleBrush != null)
                {
                    double PotentialAspectRatio = _PuzzleBrush.Width/_PuzzleBrush.Height;
                    
                    //set up the puzzle generation so that we can give it the piece size and it can
                    //use those to give us extra values about how much space it needs, etc.
                    this.PuzzleFactory = new PuzzleFactory();
                    this.PuzzleFactory.Randomize = RandomShapes;
                    // Same grid rule as FacePicker: e.g. Count 4 on a 2:1 photo gives
                    // round(sqrt(8))=3 columns and round(sqrt(2))=1 row.
                    this.PuzzleFactory.HorizontalCount = Convert.ToInt32(Math.Round(Math.Sqrt(_Count * PotentialAspectRatio)));
                    this.PuzzleFactory.VerticalCount = Convert.ToInt32(Math.Round(Math.Sqrt(_Count / PotentialAspectRatio)));
                    this.PuzzleFactory.GetInteractivePiece = () => new InteractivePieceBase()
                    {
                        ShowShadows = false
                    };
                    
                    bool NotWide = (this.ActualWidth / this.ActualHeight) > PotentialAspectRatio;
                    PuzzleHeight = NotWide ? this.ActualHeight : this.ActualWidth / PotentialAspectRatio;
                    PuzzleWidth = !NotWide ? this.ActualWidth : this.ActualHeight * PotentialAspectRatio;
                    
                    this.PuzzleFactory.PieceWidth = 300;
                    // Height keeps the cell's aspect ratio at a width of 300; 400x300 cells give a
                    // height of 225.
                    this.PuzzleFactory.PieceHeight = ((_PuzzleBrush.Height / (double)this.PuzzleFactory.VerticalCount) * this.PuzzleFactory.PieceWidth) / (_PuzzleBrush.Width / (double)this.PuzzleFactory.HorizontalCount);
                    this.PuzzleFactory.PuzzleBrush = _PuzzleBrush;
                    this.PuzzleFactory.InitPuzzle(null, false);
                    
                    //get the size of the puzzle that we want to have
                    double AssembledZoom = OptimalAssembledZoom;
                    // The canvas is sized in unzoomed units so the ScaleTransform brings it back
                    // to the screen size.
                    double ZoomedOutPuzzleWidth = PuzzleWidth/AssembledZoom;
                    double ZoomedOutPuzzleHeight = PuzzleHeight/AssembledZoom;
                
                    //because the overlap puts the pieces a little offscreen, we change the position of the first piece slightly
                    //so that the overlaps are visible
                    PuzzlePieceOffset = new Point(-this.PuzzleFactory.PieceHorizontalOverlap/2, -this.PuzzleFactory.PieceVerticalOverlap/2);
                
                    canvas = new Canvas();
                    canvas.HorizontalAlignment = HorizontalAlignment.Center;
                    canvas.VerticalAlignment = VerticalAlignment.Center;
                    canvas.Width = ZoomedOutPuzzleWidth;
                    canvas.Height = ZoomedOutPuzzleHeight;
                    canvas.RenderTransformOrigin = new Point(0.5, 0.5);
                    this.scaler = new ScaleTransform();
                    this.scaler.ScaleX = AssembledZoom;
                    this.scaler.ScaleY = AssembledZoom;
                    canvas.RenderTransform = scaler;
                
                    this.Content = canvas;
                    Pieces = new List<InteractivePieceBase>();
                    // Z-index counts down from TotalPieces, so earlier pieces sit above later
                    // ones.
                    int zIndex = PuzzleFactory.TotalPieces;
                    // The factory returns null once every piece has been created, which ends the
                    // loop.
                    while(true){
                        //get the next piece, if it is null, then we stop the loop
                        InteractivePieceBase tempPiece = PuzzleFactory.CreateNextPiece();
                        if(tempPiece == null){
                            break;
                        }
                        Pieces.Add(tempPiece);
                
                        canvas.Children.Add(tempPiece);
                        Canvas.SetZIndex(tempPiece, zIndex);
                
                        CreatePiece(tempPiece);
                        //position the piece
                        PositionPiece(tempPiece, zIndex);
                
                        zIndex--;
                    }
                
                    drawn = true;
                }
            }
        }
        
        double OptimalAssembledZoom {
            get{
                //we need the effective values, not what the width and height before are because they need the overlap as well
                double PieceEffectiveWidth = PuzzleFactory.PieceWidth/(1 + PuzzleFactory.Overlap);
                // Strips the overlap, e.g. a width of 300 with Overlap 0.25 gives 240 per grid
                // step.
                double PieceEffectiveHeight = PuzzleFactory.PieceHeight/(1 + PuzzleFactory.Overlap);
                double EffectivePuzzleWidth = PuzzleFactory.HorizontalCount*PieceEffectiveWidth;
                double EffectivePuzzleHeight = PuzzleFactory.VerticalCount*PieceEffectiveHeight;
                // The smaller ratio is used so the whole grid fits in both directions.
                return Math.Min(
                            ActualWidth/EffectivePuzzleWidth, 
                            ActualHeight/EffectivePuzzleHeight
                        );
            }
        }
        
        /// <summary>
        /// Positions one of the pieces within the puzzle. Can be overriden in order to create a puzzle with a different layout.
        /// </summary>
        /// <param name="Piece"></param>
        /// <param name="index"></param>
        protected virtual void PositionPiece(InteractivePieceBase Piece, int index){
            Point tempRel = GetPiecePosition(Piece);
            Canvas.SetLeft(Piece, tempRel.X);
            Canvas.SetTop(Piece, tempRel.Y);
        }
        
        /// <summary>
        /// Runs code after the piece is created but before it is ever displayed.
        /// </summary>
        /// <param name="Piece"></param>
        protected virtual void CreatePiece(InteractivePieceBase Piece){
            
        }
        
        protected Point GetPiecePosition(InteractivePieceBase Piece){
            // Pieces step by their size minus the overlap, so neighbouring pieces cover each
            // other's overlap.
            return new Point(PuzzlePieceOffset.X + (Piece.Visuals[0].col * (PuzzleFactory.PieceWidth - PuzzleFactory.PieceHorizontalOverlap)),
                                PuzzlePieceOffset.Y + (Piece.Visuals[0].row * (PuzzleFactory.PieceHeight - PuzzleFactory.PieceVerticalOverlap)));
        }

        bool isSizeSet;
        void Me_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Must be set before Draw, which does nothing until a size is known.
            this.isSizeSet = true;

            //these redraws should be pretty infrequent, so that the performance loss shouldn't be too bad
            Draw(false);
            
            // A size change after drawing only rescales the existing canvas instead of rebuilding
            // it.
            if(this.scaler != null){
                double AssembledZoom = OptimalAssembledZoom;
                this.scaler.ScaleX = AssembledZoom;
                this.scaler.ScaleY = AssembledZoom;
            }
        }
        
        private Canvas canvas;
        private ScaleTransform scaler;
    }
}
