using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace PuzzleEngine
{
    /// <summary>
    /// Base of the full-size puzzle that shows the CroppedBrushes from the PuzzlePieceControl in one giant puzzle.
    /// </summary>
    public class FullPuzzleBase : ContentControl
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(BitmapSource), typeof(FullPuzzleBase), new PropertyMetadata(new PropertyChangedCallback(SourceChanged)));
        
        protected IPuzzleBrush _PuzzleBrush;
        protected bool IgnoreSourceChange;
        private int _Count = 6;

        public FullPuzzleBase()
        {
            StrokeThickness = 2.5;
            // Dark grey outline with an alpha of 192 out of 255.
            Stroke = new SolidColorBrush(Color.FromArgb(192, 16, 16, 16));
            SizeChanged += new SizeChangedEventHandler(Me_SizeChanged);

            //else the puzzle part won't fit exactly within this container; we always want the center of the photo on the center of the puzzle container
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// Gets or sets the IPuzzleBrush to be used in the puzzle.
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
                // Set but never read within this class.
                IgnoreSourceChange = true;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the count of pieces to be shown in the puzzle.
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

        /// <summary>
        /// Gets or sets whether the shapes should be random or predetermined.
        /// </summary>
        public bool RandomShapes { get; set; }

        /// <summary>
        /// Gets the metadata of the source value for the main image of the puzzle.
        /// </summary>
        public BitmapSource Source
        {
            get { return (BitmapSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Loads in a new background image.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FullPuzzleBase)d).me_SourceChanged(((BitmapSource)e.NewValue));
        }

        protected virtual void me_SourceChanged(BitmapSource newValue)
        {
            // Each new bitmap replaces the brush, and the setter rebuilds the puzzle; a cleared
            // source clears the brush.
            PuzzleBrush = newValue == null ? null : new ImagePuzzleBrush(newValue);
        }
        
        /// <summary>
        /// Refreshes the puzzle.
        /// </summary>
        public void Refresh()
        {
            // With no brush nothing is drawn; after a brush is set, each resize rebuilds the
            // puzzle.
            if (_PuzzleBrush != null)
            {
                //we want to create a puzzle that has pieces that are the same aspect ratio as the background image
                //so that we don't have too much distortion. we also want the puzzle aspect ratio to be the same as the image aspect ratio.
                PuzzleFactory PuzzleFactory = new PuzzleFactory();
                double PotentialAspectRatio = _PuzzleBrush.Width / _PuzzleBrush.Height;
                
                PuzzleFactory.Randomize = RandomShapes;
                PuzzleFactory.HorizontalCount = Convert.ToInt32(Math.Round(Math.Sqrt(_Count * PotentialAspectRatio)));
                PuzzleFactory.VerticalCount = Convert.ToInt32(Math.Round(Math.Sqrt(_Count / PotentialAspectRatio)));

                //check to see if the photo is wider (which means that we would need to determine the height of the puzzle given a predefined max height) 
                //or not (determine width given a possible puzzle height).
                bool NotWide = (ActualWidth / ActualHeight) > PotentialAspectRatio;
                double NormalPuzzleHeight = NotWide ? ActualHeight : ActualWidth / PotentialAspectRatio;
                double NormalPuzzleWidth = !NotWide ? ActualWidth : ActualHeight * PotentialAspectRatio;
                
                //this is the height of each piece without overlap
                double NormalPieceHeight = NormalPuzzleHeight/PuzzleFactory.VerticalCount;
                double PieceVerticalOverlap = NormalPieceHeight * PuzzleFactory.Overlap;

                double FakePieceHeight = NormalPieceHeight + (NormalPieceHeight * PuzzleFactory.Overlap);
                PuzzleFactory.PieceHeight = FakePieceHeight;

                //this is the relative height of each piece compared to the width of each piece, and incorporates the excess width needed to allow for piece overlap
                double WidthUnitValue = NormalPuzzleWidth/PuzzleFactory.HorizontalCount;
                
                //this is the overlap value that needs to be accounted for in the widths of the pieces
                double PieceHorizontalOverlap = WidthUnitValue * PuzzleFactory.Overlap;
                
                //this is the width of each piece including the overlap
                double FakePieceWidth = WidthUnitValue + (WidthUnitValue * PuzzleFactory.Overlap);
                PuzzleFactory.PieceWidth = FakePieceWidth;
                
                PuzzleFactory.PuzzleBrush = _PuzzleBrush;

                //get all the edge instructions we need to push into the puzzle
                //this is done outside here so we can push the instructions into the edges more than once if we need to
                PuzzleFactory.InitPuzzle(null, true);

                List<EdgeInstructions> allEdges = new List<EdgeInstructions>();
                while(true){
                    EdgeInstructions tempEdge = PuzzleFactory.CreateNextEdge();
                    if(tempEdge == null){
                        break;
                    }
                    allEdges.Add(tempEdge);
                }

                EntirePuzzle entirePuzzleControl = PuzzleFactory.GetEntirePuzzle(_PuzzleBrush, allEdges.ToArray());

                entirePuzzleControl.Line.StrokeThickness = StrokeThickness;
                entirePuzzleControl.Line.Stroke = Stroke;
                
                //this scales the control down so that it fits as it should, and makes sure that the photo is lined up with the puzzle itself.
                entirePuzzleControl.Margin = new Thickness(-PieceHorizontalOverlap/2, -PieceVerticalOverlap/2, -PieceHorizontalOverlap/2, -PieceVerticalOverlap/2);
                
                Content = entirePuzzleControl;
                
                //make the shadow a bit more prominent
                DropShadowEffect shadow = new DropShadowEffect();
                shadow.BlurRadius = 10;
                shadow.Opacity = 0.5;
                shadow.Direction = 150;
                shadow.ShadowDepth = 3;
                entirePuzzleControl.Effect = shadow;
            }
        }

        /// <summary>
        /// Gets or sets the brush to stroke lines with.
        /// </summary>
        public System.Windows.Media.Brush Stroke { get; set; }
        
        /// <summary>
        /// Gets or sets the stroke thickness of the lines, in pixels (for the physical puzzle).
        /// </summary>
        public double StrokeThickness { get; set; }

        void Me_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Refresh();
        }
    }
}
