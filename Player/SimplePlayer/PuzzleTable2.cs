using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using PuzzleEngine;
using TouchManipulation;

namespace SimplePlayer
{
    /// <summary>
    /// The table a puzzle is played on. The pieces lie on a canvas that can be zoomed and moved;
    /// they are dragged with the mouse or with fingers, turned by their handle or with two fingers,
    /// and a piece dropped where it belongs beside a neighbour, at the same angle, joins it. The
    /// puzzle is solved when every piece has joined into one.
    /// </summary>
    public class PuzzleTable2 : UserControl, IDisposable
    {
        const double MinZoom = 0.25;
        const double MaxZoom = 4;
        const double ZoomStep = 1.25;
        // Share of the table the assembled puzzle takes, leaving room around it.
        const double PuzzleShare = 0.65;
        const double HintOpacity = 0.3;
        // How far two angles may differ, in degrees, and still count as the same.
        const double AngleTolerance = 10;
        static readonly TimeSpan PieceInterval = TimeSpan.FromMilliseconds(100);

        Grid LayoutRoot;
        Canvas Table;
        ScaleTransform Scaler;
        TranslateTransform Mover;
        Rectangle Picture;
        EntirePuzzle EntirePuzzle;
        MediaElement ClickSound;
        TouchEngine TouchEngine;
        DispatcherTimer Timer;
        bool HintOn;
        Random rnd = new Random();

        PuzzleFactory PuzzleFactory;
        IPuzzleBrush PuzzleBrush;
        Action<PuzzleFactory> ShowPiece;
        List<InteractivePiece> Pieces = new List<InteractivePiece>();
        List<InteractivePiece> PiecesToAssemble;
        int PiecesCreated;
        int TopZIndex;
        double PuzzleWidth;
        double PuzzleHeight;
        // Where the top-left piece lies when the puzzle is assembled.
        Point PuzzleOffset;

        InteractivePiece SelectedPiece;
        InteractivePiece DragPiece;
        Point DragOffset;
        bool IsMovingTable;
        Point MoveTableOffset;

        public event EventHandler AfterFinishCreatingPuzzle;
        public event EventHandler IsPlayingChanged;
        public event EventHandler AfterSolve;
        public event EventHandler AfterWin;
        public event EventHandler IsAssemblingPuzzleChanged;
        public event EventHandler ZoomChanged;
        public event EventHandler FinishLoadingState;
        /// <summary>
        /// Raised once for each piece put on the table.
        /// </summary>
        public event EventHandler CountPiece;
        /// <summary>
        /// Raised, in place of going on, when assembling or rewarding has stopped for ExitASAP.
        /// </summary>
        public event EventHandler AfterExit;

        public PuzzleTable2()
        {
            LayoutRoot = new Grid();
            // A transparent background lets the empty table be grabbed and moved.
            LayoutRoot.Background = new SolidColorBrush(Colors.Transparent);
            LayoutRoot.MouseLeftButtonDown += LayoutRoot_MouseLeftButtonDown;
            LayoutRoot.MouseMove += LayoutRoot_MouseMove;
            LayoutRoot.MouseLeftButtonUp += LayoutRoot_MouseLeftButtonUp;
            LayoutRoot.MouseWheel += LayoutRoot_MouseWheel;

            // Zoomed about the table's centre, then moved.
            Scaler = new ScaleTransform();
            Mover = new TranslateTransform();
            TransformGroup Transforms = new TransformGroup();
            Transforms.Children.Add(Scaler);
            Transforms.Children.Add(Mover);
            Table = new Canvas();
            Table.RenderTransformOrigin = new Point(0.5, 0.5);
            Table.RenderTransform = Transforms;
            LayoutRoot.Children.Add(Table);

            // The picture where the puzzle belongs, under the pieces.
            Picture = new Rectangle();
            Picture.IsHitTestVisible = false;
            Picture.Visibility = Visibility.Collapsed;
            Table.Children.Add(Picture);

            ClickSound = new MediaElement();
            ClickSound.AutoPlay = false;
            LayoutRoot.Children.Add(ClickSound);

            Content = LayoutRoot;
        }

        public Uri ClickSoundUri
        {
            get { return ClickSound.Source; }
            set { ClickSound.Source = value; }
        }

        /// <summary>
        /// Whether the mouse wheel zooms the table.
        /// </summary>
        public bool AllowZoom { get; set; }

        /// <summary>
        /// Whether the table can be moved by dragging it where no piece lies.
        /// </summary>
        public bool ShowControls { get; set; }

        /// <summary>
        /// Pieces to put back as saved when the next puzzle is created with ShowSavedPuzzlePiece;
        /// cleared once they are all out.
        /// </summary>
        public List<PieceState> PiecesToLoad { get; set; }

        public bool Cheated { get; private set; }
        public bool IsRewarding { get; private set; }

        bool _ExitASAP;
        /// <summary>
        /// Set to stop assembling or rewarding as soon as the table can; AfterExit follows and the
        /// flag is cleared. A reward is skipped to its end at once.
        /// </summary>
        public bool ExitASAP
        {
            get { return _ExitASAP; }
            set
            {
                _ExitASAP = value;
                if (_ExitASAP && IsRewarding)
                {
                    EntirePuzzle.FinishWipe();
                }
            }
        }

        /// <summary>
        /// Columns times rows of the grid, which may differ from the count asked for.
        /// </summary>
        public int ActualPieceCount
        {
            get { return PuzzleFactory == null ? 0 : PuzzleFactory.TotalPieces; }
        }

        bool _IsPlaying;
        public bool IsPlaying
        {
            get { return _IsPlaying; }
            private set
            {
                if (_IsPlaying != value)
                {
                    _IsPlaying = value;
                    if (IsPlayingChanged != null)
                        IsPlayingChanged(this, EventArgs.Empty);
                }
            }
        }

        bool _IsAssemblingPuzzle;
        public bool IsAssemblingPuzzle
        {
            get { return _IsAssemblingPuzzle; }
            private set
            {
                if (_IsAssemblingPuzzle != value)
                {
                    _IsAssemblingPuzzle = value;
                    if (IsAssemblingPuzzleChanged != null)
                        IsAssemblingPuzzleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Setting the zoom does not raise ZoomChanged; only the table's own changes do.
        /// </summary>
        public double Zoom
        {
            get { return Scaler.ScaleX; }
            set
            {
                Scaler.ScaleX = value;
                Scaler.ScaleY = value;
            }
        }

        #region Creating
        /// <summary>
        /// Cuts the brush into about Count pieces and puts them on the table one by one, each
        /// through ShowPiece. With ShowImage the picture lies where the puzzle belongs until all
        /// are out. Returns false, and does nothing, while the table is still busy creating or
        /// assembling.
        /// </summary>
        public bool BeginCreatingPuzzle(IPuzzleBrush PuzzleBrush, int Count, bool ShowImage, Action<PuzzleFactory> ShowPiece)
        {
            if (Timer != null)
            {
                return false;
            }
            // A table that was only just added to the page has no size before a layout pass.
            UpdateLayout();

            if (TouchEngine == null)
            {
                TouchEngine = new TouchEngine(Table);
                TouchEngine.GetPositionOfElement += TouchEngine_GetPositionOfElement;
                TouchEngine.GetAngleOfElement += TouchEngine_GetAngleOfElement;
                TouchEngine.SinglePointSelect += TouchEngine_SinglePointSelect;
                TouchEngine.MoveObject += TouchEngine_MoveObject;
                TouchEngine.RotateObject += TouchEngine_RotateObject;
                TouchEngine.SinglePointRelease += TouchEngine_SinglePointRelease;
                TouchEngine.Enable();
            }

            this.PuzzleBrush = PuzzleBrush;
            this.ShowPiece = ShowPiece;
            double ImageRatio = PuzzleBrush.Width / PuzzleBrush.Height;

            PuzzleFactory = new PuzzleFactory();
            PuzzleFactory.Randomize = true;
            // Columns and rows keep the picture's shape: Count 12 on a 4:3 picture gives 4 by 3; there
            // is at least one of each.
            PuzzleFactory.HorizontalCount = Math.Max(1, Convert.ToInt32(Math.Round(Math.Sqrt(Count * ImageRatio))));
            PuzzleFactory.VerticalCount = Math.Max(1, Convert.ToInt32(Math.Round(Math.Sqrt(Count / ImageRatio))));
            PuzzleFactory.GetInteractivePiece = () => new InteractivePiece();

            // The puzzle fits the table's limiting side: on a table wider than the picture, the
            // height decides its size.
            bool Wide = (ActualWidth / ActualHeight) > ImageRatio;
            PuzzleHeight = (Wide ? ActualHeight : ActualWidth / ImageRatio) * PuzzleShare;
            PuzzleWidth = (Wide ? ActualHeight * ImageRatio : ActualWidth) * PuzzleShare;
            // Each piece is its cell plus the overlap its tabs reach into.
            PuzzleFactory.PieceWidth = PuzzleWidth / PuzzleFactory.HorizontalCount * (1 + PuzzleFactory.Overlap);
            PuzzleFactory.PieceHeight = PuzzleHeight / PuzzleFactory.VerticalCount * (1 + PuzzleFactory.Overlap);
            PuzzleFactory.PuzzleBrush = PuzzleBrush;
            PuzzleFactory.InitPuzzle();

            // Centred, less half the overlap, so the outer tabs stay inside the centred area.
            PuzzleOffset = new Point((ActualWidth - PuzzleWidth - PuzzleFactory.PieceHorizontalOverlap) / 2,
                (ActualHeight - PuzzleHeight - PuzzleFactory.PieceVerticalOverlap) / 2);

            Picture.Fill = PuzzleBrush.GetBrush();
            Picture.Width = PuzzleWidth;
            Picture.Height = PuzzleHeight;
            Canvas.SetLeft(Picture, PuzzleOffset.X + PuzzleFactory.PieceHorizontalOverlap / 2);
            Canvas.SetTop(Picture, PuzzleOffset.Y + PuzzleFactory.PieceVerticalOverlap / 2);
            Picture.Opacity = 1;
            Picture.Visibility = ShowImage ? Visibility.Visible : Visibility.Collapsed;

            PiecesCreated = 0;
            Timer = new DispatcherTimer();
            Timer.Interval = PieceInterval;
            Timer.Tick += CreatingTimer_Tick;
            Timer.Start();
            return true;
        }

        void CreatingTimer_Tick(object sender, EventArgs e)
        {
            ShowPiece(PuzzleFactory);
            if (PiecesCreated < PuzzleFactory.TotalPieces)
            {
                return;
            }
            StopTimer();
            if (HintOn) ShowHint(); else Picture.Visibility = Visibility.Collapsed;

            if (AfterFinishCreatingPuzzle != null)
                AfterFinishCreatingPuzzle(this, EventArgs.Empty);
            if (PiecesToLoad != null)
            {
                PiecesToLoad = null;
                if (FinishLoadingState != null)
                    FinishLoadingState(this, EventArgs.Empty);
            }
            IsPlaying = true;
        }

        /// <summary>
        /// Puts the next piece on a random spot of the table that keeps the whole piece on it.
        /// </summary>
        public void ShowPuzzlePiece(PuzzleFactory PuzzleFactory)
        {
            InteractivePiece Piece = AddNextPiece(PuzzleFactory);
            Canvas.SetLeft(Piece, rnd.NextDouble() * (ActualWidth - PuzzleFactory.PieceWidth));
            Canvas.SetTop(Piece, rnd.NextDouble() * (ActualHeight - PuzzleFactory.PieceHeight));
        }

        /// <summary>
        /// Puts the next piece back as PiecesToLoad has it; one saved where it joins a piece
        /// already out joins it again.
        /// </summary>
        public void ShowSavedPuzzlePiece(PuzzleFactory PuzzleFactory)
        {
            InteractivePiece Piece = AddNextPiece(PuzzleFactory);
            VisualPiece Visual = Piece.Visuals[0];
            PieceState State = PiecesToLoad.First(o => o.Index == GetIndex(Visual));
            Piece.Angle = State.Angle;
            MoveVisualTo(Piece, Visual, State.Position);
            JoinNeighbours(Piece);
        }

        InteractivePiece AddNextPiece(PuzzleFactory PuzzleFactory)
        {
            InteractivePiece Piece = (InteractivePiece)PuzzleFactory.CreateNextPiece();
            Piece.MouseLeftButtonDown += Piece_MouseLeftButtonDown;
            Piece.MouseMove += Piece_MouseMove;
            Piece.MouseLeftButtonUp += Piece_MouseLeftButtonUp;
            Pieces.Add(Piece);
            Table.Children.Add(Piece);
            Canvas.SetZIndex(Piece, ++TopZIndex);
            // Its size and template are needed before it can be turned and placed.
            Piece.UpdateLayout();
            PiecesCreated++;
            if (CountPiece != null)
                CountPiece(this, EventArgs.Empty);
            return Piece;
        }
        #endregion

        #region Saving
        /// <summary>
        /// Each piece of the picture as it lies on the table, for ShowSavedPuzzlePiece to put back.
        /// </summary>
        public List<PieceState> GetPiecesState()
        {
            List<PieceState> States = new List<PieceState>();
            foreach (InteractivePiece Piece in Pieces)
            {
                foreach (VisualPiece Visual in Piece.Visuals)
                {
                    PieceState State = new PieceState();
                    State.Angle = Piece.Angle;
                    State.Position = Visual.TransformToVisual(Table).Transform(new Point());
                    State.Index = GetIndex(Visual);
                    States.Add(State);
                }
            }
            return States;
        }
        #endregion

        #region Moving pieces
        void SelectPiece(InteractivePiece Piece)
        {
            if (SelectedPiece != null && SelectedPiece != Piece)
            {
                SelectedPiece.IsSelected = false;
            }
            SelectedPiece = Piece;
            Piece.IsSelected = true;
            Canvas.SetZIndex(Piece, ++TopZIndex);
        }

        void Piece_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            InteractivePiece Piece = (InteractivePiece)sender;
            SelectPiece(Piece);
            DragPiece = Piece;
            Point Position = e.GetPosition(Table);
            DragOffset = new Point(Position.X - Canvas.GetLeft(Piece), Position.Y - Canvas.GetTop(Piece));
            Piece.CaptureMouse();
            // Keeps the press from moving the table.
            e.Handled = true;
        }

        void Piece_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender == DragPiece)
            {
                Point Position = e.GetPosition(Table);
                Canvas.SetLeft(DragPiece, Position.X - DragOffset.X);
                Canvas.SetTop(DragPiece, Position.Y - DragOffset.Y);
            }
        }

        void Piece_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == DragPiece)
            {
                DragPiece = null;
                ((InteractivePiece)sender).ReleaseMouseCapture();
                DropPiece((InteractivePiece)sender);
                e.Handled = true;
            }
        }

        void TouchEngine_GetPositionOfElement(object sender, MovementEventArgs e)
        {
            e.NewPosition = new Point(Canvas.GetLeft(e.Element), Canvas.GetTop(e.Element));
        }

        void TouchEngine_GetAngleOfElement(object sender, TouchManipulation.RotationEventArgs e)
        {
            e.NewAngle = ((InteractivePiece)e.Element).Angle;
        }

        void TouchEngine_SinglePointSelect(object sender, SelectionEventArgs e)
        {
            SelectPiece((InteractivePiece)e.Element);
        }

        void TouchEngine_MoveObject(object sender, MovementEventArgs e)
        {
            Canvas.SetLeft(e.Element, e.NewPosition.X);
            Canvas.SetTop(e.Element, e.NewPosition.Y);
        }

        void TouchEngine_RotateObject(object sender, TouchManipulation.RotationEventArgs e)
        {
            ((InteractivePiece)e.Element).Angle = e.NewAngle;
        }

        void TouchEngine_SinglePointRelease(object sender, SelectionEventArgs e)
        {
            DropPiece((InteractivePiece)e.Element);
        }

        /// <summary>
        /// A dropped piece joins the neighbours it lies beside; when that leaves one piece while
        /// playing, the puzzle is solved.
        /// </summary>
        void DropPiece(InteractivePiece Piece)
        {
            // A finger can still hold a piece that has joined another since.
            if (!Pieces.Contains(Piece))
            {
                return;
            }
            JoinNeighbours(Piece);
            if (IsPlaying && Pieces.Count == 1)
            {
                Solve();
            }
        }

        /// <summary>
        /// Each piece found lying in place takes in the moved one, so the moved one snaps to it;
        /// the search goes on from the joined piece.
        /// </summary>
        void JoinNeighbours(InteractivePiece Piece)
        {
            InteractivePiece Neighbour;
            while ((Neighbour = FindNeighbourInPlace(Piece)) != null)
            {
                List<VisualPiece> Visuals = Piece.Visuals.ToList();
                Piece.RemoveVisuals();
                RemovePiece(Piece);
                Neighbour.Connect(Visuals);
                ClickSound.Stop();
                ClickSound.Play();
                Piece = Neighbour;
            }
        }

        InteractivePiece FindNeighbourInPlace(InteractivePiece Piece)
        {
            foreach (VisualPiece Visual in Piece.Visuals)
            {
                foreach (VisualPiece NeighbourVisual in Visual.VisualNeighbors)
                {
                    if (NeighbourVisual == null || Piece.IsConnected(NeighbourVisual))
                    {
                        continue;
                    }
                    // A neighbour not yet put on the table has no piece.
                    InteractivePiece Neighbour = Pieces.FirstOrDefault(o => o.IsConnected(NeighbourVisual));
                    if (Neighbour != null && IsSameAngle(Piece.Angle, Neighbour.Angle) && IsInPlace(Visual, NeighbourVisual))
                    {
                        return Neighbour;
                    }
                }
            }
            return null;
        }

        static bool IsSameAngle(double Angle1, double Angle2)
        {
            // The difference brought into -180 to 180, so 350 and -5 are 5 apart.
            double Difference = (Angle1 - Angle2) % 360;
            if (Difference > 180) Difference -= 360;
            if (Difference < -180) Difference += 360;
            return Math.Abs(Difference) <= AngleTolerance;
        }

        /// <summary>
        /// Whether Visual's top-left corner lies within a quarter of a cell of where it belongs
        /// beside Neighbour. That spot is taken in Neighbour's own coordinates, one cell step per
        /// column and row apart, so the neighbour's turn is allowed for.
        /// </summary>
        bool IsInPlace(VisualPiece Visual, VisualPiece Neighbour)
        {
            double StepX = Neighbour.Width - Neighbour.HorizontalOverlap;
            double StepY = Neighbour.Height - Neighbour.VerticalOverlap;
            Point Expected = Neighbour.TransformToVisual(Table).Transform(new Point((Visual.col - Neighbour.col) * StepX, (Visual.row - Neighbour.row) * StepY));
            Point Actual = Visual.TransformToVisual(Table).Transform(new Point());
            double Distance = Math.Sqrt(Math.Pow(Actual.X - Expected.X, 2) + Math.Pow(Actual.Y - Expected.Y, 2));
            return Distance <= Math.Min(StepX, StepY) / 4;
        }

        /// <summary>
        /// Moves the piece so that the visual's top-left corner lies at Position on the table.
        /// </summary>
        void MoveVisualTo(InteractivePiece Piece, VisualPiece Visual, Point Position)
        {
            Point Now = Visual.TransformToVisual(Table).Transform(new Point());
            Canvas.SetLeft(Piece, Canvas.GetLeft(Piece) + Position.X - Now.X);
            Canvas.SetTop(Piece, Canvas.GetTop(Piece) + Position.Y - Now.Y);
        }

        void RemovePiece(InteractivePiece Piece)
        {
            Piece.MouseLeftButtonDown -= Piece_MouseLeftButtonDown;
            Piece.MouseMove -= Piece_MouseMove;
            Piece.MouseLeftButtonUp -= Piece_MouseLeftButtonUp;
            Pieces.Remove(Piece);
            Table.Children.Remove(Piece);
            if (SelectedPiece == Piece) SelectedPiece = null;
            if (DragPiece == Piece) DragPiece = null;
        }

        int GetIndex(VisualPiece Visual)
        {
            return Visual.row * PuzzleFactory.HorizontalCount + Visual.col;
        }
        #endregion

        #region Winning
        /// <summary>
        /// Ends play, and any assembling, once every piece has joined into one.
        /// </summary>
        void Solve()
        {
            StopTimer();
            IsAssemblingPuzzle = false;
            IsPlaying = false;
            if (AfterSolve != null)
                AfterSolve(this, EventArgs.Empty);
            Reward();
        }

        /// <summary>
        /// Shows the whole picture with its cut lines where the joined puzzle lies, at its angle,
        /// and wipes the lines away; AfterWin follows unless ExitASAP cut it short.
        /// </summary>
        void Reward()
        {
            IsRewarding = true;
            InteractivePiece Piece = Pieces[0];
            VisualPiece First = Piece.Visuals.First(o => GetIndex(o) == 0);
            Point Position = First.TransformToVisual(Table).Transform(new Point());

            List<EdgeInstructions> Edges = new List<EdgeInstructions>();
            EdgeInstructions Edge;
            while ((Edge = PuzzleFactory.CreateNextEdge()) != null)
            {
                Edges.Add(Edge);
            }
            EntirePuzzle = PuzzleFactory.GetEntirePuzzle(PuzzleBrush, Edges.ToArray());
            EntirePuzzle.RenderTransform = new RotateTransform { Angle = Piece.Angle };
            Canvas.SetLeft(EntirePuzzle, Position.X);
            Canvas.SetTop(EntirePuzzle, Position.Y);
            RemovePiece(Piece);
            Table.Children.Add(EntirePuzzle);
            EntirePuzzle.WipeLinesCompleted += EntirePuzzle_WipeLinesCompleted;
            EntirePuzzle.WipeLines();
        }

        void EntirePuzzle_WipeLinesCompleted(object sender, EventArgs e)
        {
            ((EntirePuzzle)sender).WipeLinesCompleted -= EntirePuzzle_WipeLinesCompleted;
            IsRewarding = false;
            if (ExitASAP)
            {
                Exit();
            }
            else if (AfterWin != null)
            {
                AfterWin(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves the pieces home one by one at angle 0, where they join, and ends like a win;
        /// the game counts as cheated. Does nothing while the table is still creating.
        /// </summary>
        public void AssemblePuzzle()
        {
            if (Timer != null)
            {
                return;
            }
            Cheated = true;
            IsAssemblingPuzzle = true;
            PiecesToAssemble = Pieces.OrderBy(o => o.Visuals.Min(v => GetIndex(v))).ToList();
            Timer = new DispatcherTimer();
            Timer.Interval = PieceInterval;
            Timer.Tick += AssemblingTimer_Tick;
            Timer.Start();
        }

        void AssemblingTimer_Tick(object sender, EventArgs e)
        {
            if (ExitASAP)
            {
                StopTimer();
                IsAssemblingPuzzle = false;
                Exit();
                return;
            }
            // Pieces that have joined another on the way are skipped.
            InteractivePiece Piece = PiecesToAssemble.FirstOrDefault(o => Pieces.Contains(o));
            if (Piece != null)
            {
                PiecesToAssemble.Remove(Piece);
                Piece.Angle = 0;
                VisualPiece Visual = Piece.Visuals[0];
                MoveVisualTo(Piece, Visual, new Point(
                    PuzzleOffset.X + Visual.col * (PuzzleFactory.PieceWidth - PuzzleFactory.PieceHorizontalOverlap),
                    PuzzleOffset.Y + Visual.row * (PuzzleFactory.PieceHeight - PuzzleFactory.PieceVerticalOverlap)));
                JoinNeighbours(Piece);
            }
            if (Pieces.Count == 1)
            {
                Solve();
            }
        }

        void Exit()
        {
            ExitASAP = false;
            if (AfterExit != null)
                AfterExit(this, EventArgs.Empty);
        }
        #endregion

        #region Hint
        /// <summary>
        /// Shows the picture faintly where the puzzle goes, under the pieces; it stays on after
        /// later deals until HideHint.
        /// </summary>
        public void ShowHint()
        {
            HintOn = true;
            Picture.Opacity = HintOpacity;
            Picture.Visibility = Visibility.Visible;
        }

        public void HideHint()
        {
            HintOn = false;
            Picture.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Zoom and position
        public void ZoomIn()
        {
            GoToZoom(Math.Min(MaxZoom, Zoom * ZoomStep), 0);
        }

        public void ZoomOut()
        {
            GoToZoom(Math.Max(MinZoom, Zoom / ZoomStep), 0);
        }

        /// <summary>
        /// Zooms to NewZoom over Seconds, then raises ZoomChanged.
        /// </summary>
        public void GoToZoom(double NewZoom, double Seconds)
        {
            Storyboard Storyboard = new Storyboard();
            foreach (string Property in new string[] { "ScaleX", "ScaleY" })
            {
                DoubleAnimation Animation = new DoubleAnimation();
                Animation.To = NewZoom;
                Animation.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                Storyboard.SetTarget(Animation, Scaler);
                Storyboard.SetTargetProperty(Animation, new PropertyPath(Property));
                Storyboard.Children.Add(Animation);
            }
            Storyboard.Completed += (sender, e) =>
            {
                // The animation lets go of the zoom, so that setting Zoom works again.
                Storyboard.Stop();
                Zoom = NewZoom;
                if (ZoomChanged != null)
                    ZoomChanged(this, EventArgs.Empty);
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// How far the table has been moved from its place.
        /// </summary>
        public Point GetTablePosition()
        {
            return new Point(Mover.X, Mover.Y);
        }

        public void SetTablePosition(Point Position)
        {
            Mover.X = Position.X;
            Mover.Y = Position.Y;
        }

        void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ShowControls)
            {
                Point Position = e.GetPosition(this);
                MoveTableOffset = new Point(Position.X - Mover.X, Position.Y - Mover.Y);
                IsMovingTable = true;
                LayoutRoot.CaptureMouse();
            }
        }

        void LayoutRoot_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMovingTable)
            {
                Point Position = e.GetPosition(this);
                SetTablePosition(new Point(Position.X - MoveTableOffset.X, Position.Y - MoveTableOffset.Y));
            }
        }

        void LayoutRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMovingTable)
            {
                IsMovingTable = false;
                LayoutRoot.ReleaseMouseCapture();
            }
        }

        void LayoutRoot_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (AllowZoom)
            {
                if (e.Delta > 0)
                    ZoomIn();
                else
                    ZoomOut();
                e.Handled = true;
            }
        }
        #endregion

        #region Clearing
        void StopTimer()
        {
            if (Timer != null)
            {
                Timer.Stop();
                Timer = null;
            }
        }

        /// <summary>
        /// Takes every piece and the reward off the table, hides the picture and stops creating or
        /// assembling.
        /// </summary>
        public void Clear()
        {
            StopTimer();
            foreach (InteractivePiece Piece in Pieces.ToList())
            {
                RemovePiece(Piece);
            }
            if (EntirePuzzle != null)
            {
                EntirePuzzle.WipeLinesCompleted -= EntirePuzzle_WipeLinesCompleted;
                Table.Children.Remove(EntirePuzzle);
                EntirePuzzle = null;
            }
            Picture.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Starts the next game fresh: not cheated, nothing to exit, unzoomed and unmoved.
        /// </summary>
        public void NewGame()
        {
            Cheated = false;
            ExitASAP = false;
            IsRewarding = false;
            IsAssemblingPuzzle = false;
            SetTablePosition(new Point());
            GoToZoom(1, 0);
        }

        /// <summary>
        /// Clears the table and lets go of touch input.
        /// </summary>
        public void Dispose()
        {
            Clear();
            if (TouchEngine != null)
            {
                TouchEngine.Dispose();
                TouchEngine = null;
            }
        }
        #endregion
    }
}
