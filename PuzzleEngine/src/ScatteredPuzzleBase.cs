/*
 * Content control that turns a picture into a board of interactive puzzle pieces. Setting Source,
 * PuzzleBrush or Count leads to Refresh, which picks column and row counts from Count and the
 * image's aspect ratio. Refresh sizes the pieces to fit 65 percent of the control, asks a
 * PuzzleFactory for pieces and places them on a new Canvas that becomes the Content. Pieces are
 * either scattered at cached fractional positions and angles that persist across refreshes, or
 * laid out as the assembled grid with earlier pieces stacked on top. SuspendLayout holds back
 * Refresh until ResumeLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
namespace PuzzleEngine
{
    public class ScatteredPuzzleBase : ContentControl
    {
        /// <summary>
        /// Random source for angles and positions once the cached lists run out.
        /// </summary>
        protected Random rnd = new Random();
        protected IPuzzleBrush _PuzzleBrush;
        /// <summary>
        /// Requested number of pieces; the actual grid is a rounded approximation, see Refresh.
        /// </summary>
        int _Count = 4;

        /// <summary>
        /// Checked by ScatteredPuzzle, which skips one Source change while it is set and then
        /// clears it.
        /// </summary>
        protected bool IgnoreSourceChange;


        public ScatteredPuzzleBase()
        {
            this.SizeChanged += new SizeChangedEventHandler(Me_SizeChanged);
            Scattered = true;
        }

        // This function takes a relative point from the top,left and transforms it into
        // a absolute point based on the control currently.
        Point GetPhysicalPoint(Point RelativePosition)
        {
            return GetPhysicalPoint(RelativePosition.X, RelativePosition.Y);
        }

        /// <summary>
        /// Maps a fraction from 0 to 1 onto the space left after one piece's size, so 1 places the
        /// piece flush with the right or bottom side: ActualWidth 800, PieceWidth 100 and X 0.25
        /// give 175.
        /// </summary>
        Point GetPhysicalPoint(double RelativePositionX, double RelativePositionY)
        {
            var X = (ActualWidth - PuzzleFactory.PieceWidth) * (RelativePositionX);
            var Y = (ActualHeight - PuzzleFactory.PieceHeight) * (RelativePositionY);
            return new Point(X, Y);
        }

        /// <summary>
        /// Indexed by piece order and kept across refreshes, so a piece index gets the same angle
        /// and position each time the board is rebuilt.
        /// </summary>
        List<double> ScatteredAngles = new List<double>();
        List<Point> ScatteredPositions = new List<Point>();

        /// <summary>
        /// Appends fixed fractions and angles; they apply to the first four pieces only if the
        /// lists are still empty.
        /// </summary>
        public void InitDefaultScatteredPositions()
        {
            ScatteredPositions.Add(new Point(0.9, 0));
            ScatteredPositions.Add(new Point(0.25, 0));
            ScatteredPositions.Add(new Point(0.1, 1));
            ScatteredPositions.Add(new Point(0.72, 1));

            ScatteredAngles.Add(-15);
            ScatteredAngles.Add(45 + 90);
            ScatteredAngles.Add(10);
            ScatteredAngles.Add(45);
        }

        public IPuzzleBrush PuzzleBrush
        {
            get { return _PuzzleBrush; }
            set
            {
                _PuzzleBrush = value;
                Refresh();
            }
        }

        /// <summary>
        /// The number of visible discrete pieces should be available after the 
        /// Puzzle is created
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
                Refresh();
            }
        }
        public bool RandomShapes{get;set;}
        public bool Scattered { get; set; }
        protected PuzzleFactory PuzzleFactory;
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(System.Windows.Media.Imaging.BitmapSource), typeof(ScatteredPuzzleBase), new System.Windows.PropertyMetadata(new PropertyChangedCallback(SourceChanged)));

        public System.Windows.Media.Imaging.BitmapSource Source
        {
            get { return (System.Windows.Media.Imaging.BitmapSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }


        /// <summary>
        /// Forwards every Source change to the overridable me_SourceChanged.
        /// </summary>
        static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScatteredPuzzleBase)d).me_SourceChanged((System.Windows.Media.Imaging.BitmapSource)e.NewValue);
        }
        /// <summary>
        /// The base version opens the bitmap through ImagePuzzleBrush.OpenImage(ImageSource); a
        /// null Source ends in NotSupportedException there.
        /// </summary>
        protected virtual void me_SourceChanged(System.Windows.Media.Imaging.BitmapSource newValue)
        {
            var pb = new ImagePuzzleBrush();
            pb.OpenImage(newValue);
            PuzzleBrush = pb;
        }

        bool _SuspendLayout;
        public void SuspendLayout()
        {
            _SuspendLayout = true;
        }

        /// <summary>
        /// Refreshes on every call, even if nothing changed while suspended.
        /// </summary>
        public void ResumeLayout()
        {
            _SuspendLayout = false;
            Refresh();
        }
        double PuzzleHeight;
        double PuzzleWidth;
        /// <summary>
        /// Rebuilds the whole board: a new PuzzleFactory, Canvas and Pieces list replace the old
        /// ones, so earlier pieces and their on-screen placement are discarded.
        /// </summary>
        public void Refresh()
        {
            if (_SuspendLayout)
                return;
            if (_PuzzleBrush == null)
            {
                return;
            }

            PuzzleFactory = new PuzzleFactory();
            var ImageRatio = (_PuzzleBrush.Width / _PuzzleBrush.Height);

            // When only one of Height or Width is set, the other is derived from the image ratio,
            // and UpdateLayout refreshes ActualWidth and ActualHeight before they are used below.
            if (!double.IsNaN(Height) && double.IsNaN(Width))
            {
                Width = Height * ImageRatio;
            }
            else if (!double.IsNaN(Width) && double.IsNaN(Height))
            {
                Height = Width / ImageRatio;
            }
            UpdateLayout();

            PuzzleFactory.Randomize = RandomShapes;

            // Columns times rows approximates Count for the image's ratio: Count 12 on a 4:3 image
            // gives sqrt(16) = 4 columns and sqrt(9) = 3 rows, but Count 4 on a 2:1 image gives
            // round(2.83) = 3 by round(1.41) = 1, so only 3 pieces.
            PuzzleFactory.HorizontalCount = Convert.ToInt32(
                Math.Round(
                    Math.Sqrt(_Count * ImageRatio)));
            PuzzleFactory.VerticalCount = Convert.ToInt32(
                 Math.Round(
                     Math.Sqrt(_Count / ImageRatio)));

            PuzzleFactory.GetInteractivePiece = () =>
            {
                return new InteractivePieceBase();
            };


            // If the board is wider than the image, the puzzle fills the board's height, otherwise
            // its width. Example: an 800 by 400 control and a square image give 400 by 400,
            // reduced to 260 by 260 by the 0.65 factor.
            var BoardAspectRatio = ActualWidth / ActualHeight;
            var NotWide = BoardAspectRatio > ImageRatio;

           PuzzleHeight =  NotWide  ?  ActualHeight : ActualWidth / ImageRatio;
           PuzzleWidth = !NotWide  ? ActualWidth :  ActualHeight * ImageRatio;

            PuzzleHeight = PuzzleHeight * 0.65;
            PuzzleWidth = PuzzleWidth * 0.65;
            // Each piece is its grid cell plus the factory's Overlap fraction of that cell, so 2
            // rows over 260 make a piece 130 * (1 + Overlap) high.
            var LogicalHeight = PuzzleHeight / PuzzleFactory.VerticalCount;
            var TotalOverlap = LogicalHeight *(PuzzleFactory.Overlap);
            PuzzleFactory.PieceHeight = LogicalHeight + TotalOverlap;



            var LogicalWidth = PuzzleWidth / PuzzleFactory.HorizontalCount;
            TotalOverlap = LogicalWidth * (PuzzleFactory.Overlap);
            PuzzleFactory.PieceWidth = LogicalWidth + TotalOverlap;

            PuzzleFactory.PuzzleBrush = _PuzzleBrush;

            PuzzleFactory.InitPuzzle();

            var MainCanvas = new Canvas();
            MainCanvas.Background = Background;


            MainCanvas.Width = ActualWidth;
            MainCanvas.Height = ActualHeight;
            Content = MainCanvas;
            Pieces = new List<InteractivePieceBase>();


            // Scattered pieces get indices from 0 upward, matching the cached angle and position
            // lists.
            if (Scattered)
            {
                var PieceIndex = 0;
                while (true)
                {
                    var Piece = PuzzleFactory.CreateNextPiece();
                    if (Piece == null)
                    {
                        break;
                    }
                    Pieces.Add(Piece);
                    MainCanvas.Children.Add(Piece);

                    CreatePiece(Piece);
                    PositionPiece(Piece, PieceIndex);

                    PieceIndex++;
                }
                return;
            }

            // In the assembled layout the Z index counts down from TotalPieces, so earlier pieces
            // sit above later ones; PositionPiece ignores the index in this mode.
            var StackIndex = PuzzleFactory.TotalPieces;
            while (true)
            {
                var Piece = PuzzleFactory.CreateNextPiece();
                if (Piece == null)
                {
                    break;
                }
                Pieces.Add(Piece);
                MainCanvas.Children.Add(Piece);
                Canvas.SetZIndex(Piece, StackIndex);

                CreatePiece(Piece);
                PositionPiece(Piece, StackIndex);
                StackIndex--;
            }
        }

        public System.Collections.Generic.List<InteractivePieceBase> Pieces;

        /// <summary>
        /// Only the scattered branch sets Piece.Angle; the grid branch leaves it as it is.
        /// </summary>
        protected virtual void PositionPiece(InteractivePieceBase Piece, int index)
        {
            Point NewPosition;
            if (Scattered)
            {
                Piece.Angle = GetScatteredPieceAngle(Piece, index);
                NewPosition = GetScatteredPiecePosition(Piece, index);
            }
            else
            {
                NewPosition = GetPiecePosition(Piece);
            }
            Canvas.SetLeft(Piece, NewPosition.X);
            Canvas.SetTop(Piece, NewPosition.Y);
        }

        /// <summary>
        /// Called for each piece after it joins the canvas and before it is positioned; the base
        /// version does nothing.
        /// </summary>
        protected virtual void CreatePiece(InteractivePieceBase Piece)
        {

        }


        /// <summary>
        /// Returns the cached angle for Index or appends a random one from 0 to 359; appending
        /// keeps indices aligned only when they arrive in order, as Refresh supplies them.
        /// </summary>
        protected double GetScatteredPieceAngle(InteractivePieceBase Piece, int Index)
        {
            if (ScatteredAngles.Count > Index)
            {
                return ScatteredAngles[Index];
            }

            var RandomAngle = rnd.Next(0, 360);
            ScatteredAngles.Add(RandomAngle);
            return RandomAngle;
        }

        /// <summary>
        /// Same caching as the angles, with a random fraction pair converted by GetPhysicalPoint on
        /// each call.
        /// </summary>
        protected Point GetScatteredPiecePosition(InteractivePieceBase Piece, int Index)
        {

            if (ScatteredPositions.Count > Index)
            {
                return GetPhysicalPoint(ScatteredPositions[Index]);
            }

            var RandomPosition = new Point(rnd.NextDouble(), rnd.NextDouble());
            ScatteredPositions.Add(RandomPosition);
            return GetPhysicalPoint(RandomPosition);

        }

        /// <summary>
        /// Centres the grid in the control and steps each cell by piece size minus overlap, using
        /// the first visual's col and row; PuzzleWidth and PuzzleHeight must already be set by
        /// Refresh.
        /// </summary>
        protected Point GetPiecePosition(InteractivePieceBase Piece)
        {

            var xOffsetMin = (ActualWidth - PuzzleWidth - PuzzleFactory.PieceHorizontalOverlap) / 2;
            var yOffsetMin = (ActualHeight - PuzzleHeight- PuzzleFactory.PieceVerticalOverlap) / 2;

            return new Point(
                xOffsetMin +(Piece.Visuals[0].col) * (PuzzleFactory.PieceWidth - PuzzleFactory.PieceHorizontalOverlap),
                yOffsetMin + (Piece.Visuals[0].row) * (PuzzleFactory.PieceHeight - PuzzleFactory.PieceVerticalOverlap));
        }


        private void Me_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
