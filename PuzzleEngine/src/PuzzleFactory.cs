using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// Cuts a brush into a grid of HorizontalCount by VerticalCount pieces of PieceWidth by
    /// PieceHeight. Each piece reaches into its neighbours by the Overlap share of its cell, which
    /// is the band its tabs and hollows are drawn in.
    /// </summary>
    public class PuzzleFactory
    {
        public PuzzleFactory()
        {
            Overlap = 0.25;
        }

        /// <summary>
        /// Gets or sets whether the tabs get random shapes; otherwise every tab has the default
        /// shape and they alternate in and out.
        /// </summary>
        public bool Randomize { get; set; }
        public int HorizontalCount { get; set; }
        public int VerticalCount { get; set; }

        /// <summary>
        /// Size of a piece including its overlap, in the units the pieces are shown in.
        /// </summary>
        public double PieceWidth { get; set; }
        public double PieceHeight { get; set; }

        /// <summary>
        /// Share of a cell that a piece adds for its overlap; a piece is its cell times
        /// (1 + Overlap).
        /// </summary>
        public double Overlap { get; set; }

        /// <summary>
        /// The overlap within PieceWidth, so a piece steps PieceWidth - PieceHorizontalOverlap from
        /// its left neighbour: a width of 300 with Overlap 0.25 gives 60.
        /// </summary>
        public double PieceHorizontalOverlap
        {
            get { return PieceWidth - PieceWidth / (1 + Overlap); }
        }
        public double PieceVerticalOverlap
        {
            get { return PieceHeight - PieceHeight / (1 + Overlap); }
        }

        public int TotalPieces
        {
            get { return HorizontalCount * VerticalCount; }
        }

        public IPuzzleBrush PuzzleBrush { get; set; }

        /// <summary>
        /// Creates the control each visual piece is placed in.
        /// </summary>
        public Func<InteractivePieceBase> GetInteractivePiece { get; set; }

        EdgeInstructions[] Edges;
        VisualPiece[] Visuals;
        int NextPiece;
        int NextEdge;
        // Brush pixels per piece unit.
        double BrushScaleX;
        double BrushScaleY;

        public void InitPuzzle()
        {
            InitPuzzle(null, true);
        }

        /// <summary>
        /// Prepares the edges and the pieces; Edges (one per piece, row by row) reuses the shapes
        /// of an earlier puzzle, and null makes new ones.
        /// </summary>
        public void InitPuzzle(EdgeInstructions[] Edges, bool ShowBevels)
        {
            // The brush is spread over the whole grid of cells.
            BrushScaleX = PuzzleBrush.Width / (HorizontalCount * (PieceWidth - PieceHorizontalOverlap));
            BrushScaleY = PuzzleBrush.Height / (VerticalCount * (PieceHeight - PieceVerticalOverlap));
            CreatePieces(Edges, ShowBevels);
        }

        /// <summary>
        /// Prepares a grid of pieces over the brush at one brush pixel per piece unit, so a
        /// single piece of the given size can be taken from any spot with GetPiece.
        /// </summary>
        public void InitPuzzleForSinglePiece(EdgeInstructions[] Edges, double Overlap)
        {
            this.Overlap = Overlap;
            HorizontalCount = Math.Max(1, (int)Math.Ceiling(PuzzleBrush.Width / (PieceWidth - PieceHorizontalOverlap)));
            VerticalCount = Math.Max(1, (int)Math.Ceiling(PuzzleBrush.Height / (PieceHeight - PieceVerticalOverlap)));
            BrushScaleX = 1;
            BrushScaleY = 1;
            CreatePieces(Edges, true);
        }

        void CreatePieces(EdgeInstructions[] Edges, bool ShowBevels)
        {
            this.Edges = Edges ?? CreateEdges();
            Visuals = new VisualPiece[TotalPieces];
            NextPiece = 0;
            NextEdge = 0;
            for (int i = 0; i < TotalPieces; i++)
            {
                Visuals[i] = new VisualPiece
                {
                    col = i % HorizontalCount,
                    row = i / HorizontalCount,
                    Width = PieceWidth,
                    Height = PieceHeight,
                    HorizontalOverlap = PieceHorizontalOverlap,
                    VerticalOverlap = PieceVerticalOverlap,
                    EdgeInstructions = this.Edges[i],
                    ShowBevels = ShowBevels
                };
            }
            // Neighbours in the order 0 left, 1 top, 2 right, 3 bottom; null on the border.
            foreach (var visual in Visuals)
            {
                visual.Neighbors = new VisualPiece[]
                {
                    visual.col > 0 ? Visuals[visual.row * HorizontalCount + visual.col - 1] : null,
                    visual.row > 0 ? Visuals[(visual.row - 1) * HorizontalCount + visual.col] : null,
                    visual.col < HorizontalCount - 1 ? Visuals[visual.row * HorizontalCount + visual.col + 1] : null,
                    visual.row < VerticalCount - 1 ? Visuals[(visual.row + 1) * HorizontalCount + visual.col] : null
                };
            }
        }

        /// <summary>
        /// Border edges are flat. Each inner edge is made once, as the right or bottom edge of a
        /// piece, and its neighbour gets the reverse of it, so tab and hollow are one shape.
        /// </summary>
        EdgeInstructions[] CreateEdges()
        {
            var result = new EdgeInstructions[TotalPieces];
            for (int row = 0; row < VerticalCount; row++)
            {
                for (int col = 0; col < HorizontalCount; col++)
                {
                    var edges = new EdgeInstructions();
                    edges.StartingPoint = EdgeInstructionBase.CreateStartPoint();
                    edges.LeftEdge = col == 0
                        ? (EdgeInstructionBase)FlatEdgeInstruction.CreateEdge(null, null)
                        : CurveEdgeInstruction.CreateReverse((CurveEdgeInstruction)result[row * HorizontalCount + col - 1].RightEdge);
                    edges.TopEdge = row == 0
                        ? (EdgeInstructionBase)FlatEdgeInstruction.CreateEdge(null, null)
                        : CurveEdgeInstruction.CreateReverse((CurveEdgeInstruction)result[(row - 1) * HorizontalCount + col].BottomEdge);
                    edges.RightEdge = col == HorizontalCount - 1
                        ? (EdgeInstructionBase)FlatEdgeInstruction.CreateEdge(null, null)
                        : CreateCurve((row + col) % 2 == 0);
                    edges.BottomEdge = row == VerticalCount - 1
                        ? (EdgeInstructionBase)FlatEdgeInstruction.CreateEdge(null, null)
                        : CreateCurve((row + col) % 2 == 1);
                    result[row * HorizontalCount + col] = edges;
                }
            }
            return result;
        }

        CurveEdgeInstruction CreateCurve(bool Inny)
        {
            // A random shape also gets a random side.
            return CurveEdgeInstruction.CreateEdge(EdgeInstructionBase.CreateStartPoint(), EdgeInstructionBase.CreateEndPoint(),
                Randomize, Randomize ? (bool?)null : Inny);
        }

        /// <summary>
        /// Gives the next piece, row by row, and null after the last.
        /// </summary>
        public InteractivePieceBase CreateNextPiece()
        {
            if (NextPiece >= Visuals.Length)
            {
                return null;
            }
            return CreatePiece(Visuals[NextPiece++]);
        }

        /// <summary>
        /// Gives the edges of the next piece, row by row, and null after the last.
        /// </summary>
        public EdgeInstructions CreateNextEdge()
        {
            if (NextEdge >= Edges.Length)
            {
                return null;
            }
            return Edges[NextEdge++];
        }

        /// <summary>
        /// Gives the piece whose cell holds the point, which is in brush coordinates.
        /// </summary>
        public InteractivePieceBase GetPiece(Point Position, bool ShowBevels)
        {
            int col = (int)Math.Floor(Position.X / ((PieceWidth - PieceHorizontalOverlap) * BrushScaleX));
            int row = (int)Math.Floor(Position.Y / ((PieceHeight - PieceVerticalOverlap) * BrushScaleY));
            col = Math.Max(0, Math.Min(HorizontalCount - 1, col));
            row = Math.Max(0, Math.Min(VerticalCount - 1, row));
            VisualPiece visual = Visuals[row * HorizontalCount + col];
            visual.ShowBevels = ShowBevels;
            return CreatePiece(visual);
        }

        /// <summary>
        /// Fills the visual with its part of the brush, overlap included, renders its outline and
        /// puts it in a new interactive piece.
        /// </summary>
        InteractivePieceBase CreatePiece(VisualPiece Visual)
        {
            double x = (Visual.col * (PieceWidth - PieceHorizontalOverlap) - PieceHorizontalOverlap / 2) * BrushScaleX;
            double y = (Visual.row * (PieceHeight - PieceVerticalOverlap) - PieceVerticalOverlap / 2) * BrushScaleY;
            double width = PieceWidth * BrushScaleX;
            double height = PieceHeight * BrushScaleY;
            CroppedBrush cropped = PuzzleBrush.GetBrush((int)Math.Round(x), (int)Math.Round(y),
                Math.Max(1, (int)Math.Round(width)), Math.Max(1, (int)Math.Round(height)));
            if (cropped.NeedsTransform)
            {
                // The brush shows the whole picture over the piece, so it is scaled up and moved
                // until only the piece's part covers it.
                var group = new TransformGroup();
                group.Children.Add(new ScaleTransform { ScaleX = PuzzleBrush.Width / width, ScaleY = PuzzleBrush.Height / height });
                group.Children.Add(new TranslateTransform { X = -x / BrushScaleX, Y = -y / BrushScaleY });
                cropped.Brush.Transform = group;
            }
            Visual.Brush = cropped.Brush;
            Visual.Render();

            InteractivePieceBase piece = GetInteractivePiece();
            piece.Width = PieceWidth;
            piece.Height = PieceHeight;
            piece.AddVisual(Visual);
            return piece;
        }

        /// <summary>
        /// The whole picture with every cut line, sized like the grid of pieces with their overlap.
        /// </summary>
        public EntirePuzzle GetEntirePuzzle(IPuzzleBrush PuzzleBrush, EdgeInstructions[] Edges)
        {
            double stepX = PieceWidth - PieceHorizontalOverlap;
            double stepY = PieceHeight - PieceVerticalOverlap;
            double xOffset = PieceHorizontalOverlap / 2;
            double yOffset = PieceVerticalOverlap / 2;

            EntirePuzzle entirePuzzle = new EntirePuzzle();
            entirePuzzle.Width = HorizontalCount * stepX + PieceHorizontalOverlap;
            entirePuzzle.Height = VerticalCount * stepY + PieceVerticalOverlap;
            entirePuzzle.PuzzleCanvas.Margin = new Thickness(xOffset, yOffset, xOffset, yOffset);
            entirePuzzle.Brush = PuzzleBrush.GetBrush();

            for (int i = 0; i < Edges.Length; i++)
            {
                int col = i % HorizontalCount;
                int row = i / HorizontalCount;
                double absX = col * stepX;
                double absY = row * stepY;

                // Each piece draws its left and top edges; the last column and row also draw their
                // right and bottom edges.
                PathSegment left = LogicalPiece.DrawLeftEdge(Edges[i], xOffset, yOffset, PieceHeight, PieceWidth, absX, absY);
                PathSegment top = LogicalPiece.DrawTopEdge(Edges[i], xOffset, yOffset, PieceHeight, PieceWidth, absX, absY);
                PathFigure figure = new PathFigure { StartPoint = LogicalPiece.GetStartingPoint(Edges[i], xOffset, yOffset, PieceHeight, PieceWidth, absX, absY) };
                figure.Segments.Add(left);
                figure.Segments.Add(top);
                entirePuzzle.LineContainer.Figures.Add(figure);

                PathSegment right = LogicalPiece.DrawRightEdge(Edges[i], xOffset, yOffset, PieceHeight, PieceWidth, absX, absY);
                if (col == HorizontalCount - 1)
                {
                    figure = new PathFigure { StartPoint = LogicalPiece.GetLastPoint(top) };
                    figure.Segments.Add(right);
                    entirePuzzle.LineContainer.Figures.Add(figure);
                }
                if (row == VerticalCount - 1)
                {
                    figure = new PathFigure { StartPoint = LogicalPiece.GetLastPoint(right) };
                    figure.Segments.Add(LogicalPiece.DrawBottomEdge(Edges[i], xOffset, yOffset, PieceHeight, PieceWidth, absX, absY));
                    entirePuzzle.LineContainer.Figures.Add(figure);
                }
            }
            return entirePuzzle;
        }
    }
}
