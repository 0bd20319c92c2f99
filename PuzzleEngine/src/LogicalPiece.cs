/*
 * Builds the outline of one puzzle piece from its four EdgeInstructions, tracing the left, top,
 * right and bottom edges clockwise inside a Width by Height box. Each edge lives in its own strip,
 * whose thickness is the overlap on that axis, and the strip straddles a rectangle inset by half
 * the overlap. EdgeRenderer maps the edge's logical points into that strip. Render chains the
 * edges by writing each edge's start, and the bottom edge's end, from physical points already
 * produced, so consecutive segments meet. The static Draw methods compute the same strips at an
 * absolute offset without that chaining.
 */
using System.Windows;
using System.Windows.Media;
namespace PuzzleEngine
{
    public class LogicalPiece : IPiece, IShape
    {
        public int col { get; set; }
        public int row { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public IPiece[] Neighbors
        {
            get
            {
                return _Neighbors;
            }
            set
            {
                _Neighbors = value;
            }
        }
        public EdgeInstructions EdgeInstructions { get; set; }
        /// <summary>
        /// Starts as four empty slots; the setter replaces the whole array.
        /// </summary>
        IPiece[] _Neighbors = new LogicalPiece[4];
        /// <summary>
        /// The amount of overlapping that will occur on the horizontal axis
        /// </summary>
        public double HorizontalOverlap
        {
            get { return XOffset * 2; }
            set { XOffset = value / 2; }
        }
        /// <summary>
        /// Half of HorizontalOverlap; the inner outline sits this far in from the left and right
        /// sides.
        /// </summary>
        double XOffset;
        /// <summary>
        ///  The amount of overlapping that will occur on the vertical axis
        /// </summary>
        public double VerticalOverlap
        {
            get { return YOffset * 2; }
            set { YOffset = value / 2; }
        }
        /// <summary>
        /// Half of VerticalOverlap; the inner outline sits this far in from the top and bottom.
        /// </summary>
        double YOffset;

        /// <summary>
        /// Example: Width 100, Height 80, HorizontalOverlap 20 and VerticalOverlap 16 give XOffset
        /// 10 and YOffset 8. The left strip then covers x 0 to 20 and y 8 to 72, the top x 10 to 90
        /// and y 0 to 16, the right x 80 to 100 and y 8 to 72, and the bottom x 10 to 90 and y 64
        /// to 80. Calling Render changes FirstPoint and LastPoint stored in EdgeInstructions.
        /// </summary>
        public RenderResult Render()
        {
            RenderResult Result = new RenderResult();

            // The left edge runs upward from the bottom of its strip, so the path starts at
            // StartingPoint mapped with StartPosition.Bottom.
            Result.Points[0] = EdgeRenderer.GetPoint(EdgeInstructions.StartingPoint,
                0,
                YOffset,
                XOffset * 2,
                Height - YOffset * 2,
                EdgeRenderer.StartPosition.Bottom);

            Result.Segments[0] = EdgeRenderer.GetEdge(EdgeInstructions.LeftEdge,
                0,
                YOffset,
                XOffset * 2,
                Height - YOffset * 2,
                EdgeRenderer.StartPosition.Bottom);

            Result.Points[1] = GetLastPoint(Result.Segments[0]);


            // Converting the left edge's physical end into the top strip's logical space makes the
            // top edge begin where the left one ended, although the strips differ in size and
            // orientation.
            EdgeInstructions.TopEdge.FirstPoint = EdgeRenderer.GetLogicalPoint(Result.Points[1],
                XOffset,
                0,
                Width - XOffset * 2,
                YOffset * 2,
                EdgeRenderer.StartPosition.Left);

            Result.Segments[1] = EdgeRenderer.GetEdge(EdgeInstructions.TopEdge,
               XOffset,
               0,
               Width - XOffset * 2,
               YOffset * 2,
               EdgeRenderer.StartPosition.Left);

            Result.Points[2] = GetLastPoint(Result.Segments[1]);

            EdgeInstructions.RightEdge.FirstPoint = EdgeRenderer.GetLogicalPoint(Result.Points[2],
               Width - XOffset * 2,
               YOffset,
               XOffset * 2,
               Height - YOffset * 2,
               EdgeRenderer.StartPosition.Top);

            Result.Segments[2] = EdgeRenderer.GetEdge(EdgeInstructions.RightEdge,
               Width - XOffset * 2,
               YOffset,
               XOffset * 2,
               Height - YOffset * 2,
               EdgeRenderer.StartPosition.Top);

            Result.Points[3] = GetLastPoint(Result.Segments[2]);

            EdgeInstructions.BottomEdge.FirstPoint = EdgeRenderer.GetLogicalPoint(Result.Points[3],
              XOffset,
              Height - YOffset * 2,
              Width - XOffset * 2,
              YOffset * 2,
              EdgeRenderer.StartPosition.Right);
            // Pinning the bottom edge's end to the path's start closes the outline at Points[0].
            EdgeInstructions.BottomEdge.LastPoint = EdgeRenderer.GetLogicalPoint(Result.Points[0],
              XOffset,
              Height - YOffset * 2,
              Width - XOffset * 2,
              YOffset * 2,
              EdgeRenderer.StartPosition.Right);

            Result.Segments[3] = EdgeRenderer.GetEdge(EdgeInstructions.BottomEdge,
              XOffset,
              Height - YOffset * 2,
              Width - XOffset * 2,
              YOffset * 2,
              EdgeRenderer.StartPosition.Right);

            return Result;

        }

        /// <summary>
        /// Same mapping as the start of Render, shifted by AbsoluteXOffset and AbsoluteYOffset; the
        /// parameter order puts Height before Width.
        /// </summary>
        public static Point GetStartingPoint(EdgeInstructions EdgeInstructions,
            double XOffset,
            double YOffset,
            double Height,
            double Width,
            double AbsoluteXOffset,
            double AbsoluteYOffset)
        {
            return EdgeRenderer.GetPoint(EdgeInstructions.StartingPoint,
               AbsoluteXOffset,
               AbsoluteYOffset + YOffset,
               XOffset * 2,
               Height - YOffset * 2,
               EdgeRenderer.StartPosition.Bottom);
        }

        /// <summary>
        /// The Draw methods reproduce Render's four strips at an absolute offset but leave
        /// FirstPoint and LastPoint untouched.
        /// </summary>
        public static PathSegment DrawLeftEdge(EdgeInstructions EdgeInstructions,
            double XOffset,
            double YOffset,
            double Height,
            double Width,
            double AbsoluteXOffset,
            double AbsoluteYOffset)
        {
            return EdgeRenderer.GetEdge(EdgeInstructions.LeftEdge,
               AbsoluteXOffset,
               AbsoluteYOffset + YOffset,
               XOffset * 2,
               Height - YOffset * 2,
               EdgeRenderer.StartPosition.Bottom);
        }

        public static PathSegment DrawTopEdge(EdgeInstructions EdgeInstructions,
            double XOffset,
            double YOffset,
            double Height,
            double Width,
            double AbsoluteXOffset,
            double AbsoluteYOffset)
        {
            return EdgeRenderer.GetEdge(EdgeInstructions.TopEdge,
               AbsoluteXOffset + XOffset,
               AbsoluteYOffset,
               Width - XOffset * 2,
               YOffset * 2,
               EdgeRenderer.StartPosition.Left);
        }
        public static PathSegment DrawRightEdge(EdgeInstructions EdgeInstructions,
            double XOffset,
            double YOffset,
            double Height,
            double Width,
            double AbsoluteXOffset,
            double AbsoluteYOffset)
        {
            // The right strip starts 2 * XOffset in from the right side, matching Render's Width -
            // XOffset * 2.
            return EdgeRenderer.GetEdge(EdgeInstructions.RightEdge,
              AbsoluteXOffset + Width - XOffset * 2,
              AbsoluteYOffset + YOffset,
              XOffset * 2,
              Height - YOffset * 2,
              EdgeRenderer.StartPosition.Top);
        }

        public static PathSegment DrawBottomEdge(EdgeInstructions EdgeInstructions,
            double XOffset,
            double YOffset,
            double Height,
            double Width,
            double AbsoluteXOffset,
            double AbsoluteYOffset)
        {
            return EdgeRenderer.GetEdge(EdgeInstructions.BottomEdge,
               AbsoluteXOffset + XOffset,
               AbsoluteYOffset + Height - YOffset * 2,
               Width - XOffset * 2,
               YOffset * 2,
               EdgeRenderer.StartPosition.Right);
        }


        /// <summary>
        /// A curve's end is read at CurveEdgeInstruction.LastIndex - 1 because GetCurve drops the
        /// first instruction point, shifting later indices down by one; a segment that is neither a
        /// LineSegment nor a PolyBezierSegment leaves Poly null and throws.
        /// </summary>
        public static Point GetLastPoint(PathSegment seg)
        {
            if (seg is LineSegment)
            {
                return (seg as LineSegment).Point;
            }
            else
            {
                var Poly = (seg as PolyBezierSegment);
                return Poly.Points[CurveEdgeInstruction.LastIndex - 1];
            }
        }

    }

}
