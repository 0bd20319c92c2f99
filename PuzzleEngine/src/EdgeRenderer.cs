/*
 * Maps puzzle-edge instructions, defined in a logical box of EdgeInstructionBase.EdgeWidth by
 * EdgeHeight, into path segments placed in a physical box on one side of a piece. GetPoint scales
 * a logical point to the box. It mirrors the point for edges that start at the Right or Bottom,
 * swaps axes for edges that start at the Top or Bottom, and then adds the box offset.
 * GetLogicalPoint undoes those steps in reverse order. GetEdge picks a straight line or a Bézier
 * chain by the instruction's type and passes each point through GetPoint.
 */
using System.Windows;
using System.Windows.Media;
namespace PuzzleEngine
{
    public class EdgeRenderer
    {
        /// <summary>
        /// Names where an edge is drawn from: Left runs left to right, Top runs downward, Right
        /// runs right to left and Bottom runs upward, which together trace a piece clockwise.
        /// </summary>
        public enum StartPosition
        {
            Left,
            Top,
            Right,
            Bottom
        }
        /// <summary>
        /// Any instruction that is not a FlatEdgeInstruction is cast to CurveEdgeInstruction, so
        /// any other subtype throws InvalidCastException.
        /// </summary>
        public static PathSegment GetEdge(
            EdgeInstructionBase EdgeInstruction,
            double WidthOffset, double HeightOffset, double Width, double Height, StartPosition StartPosition)
        {
            if (EdgeInstruction is FlatEdgeInstruction)
                return GetLine((FlatEdgeInstruction)EdgeInstruction, WidthOffset, HeightOffset, Width, Height, StartPosition);
            return GetCurve((CurveEdgeInstruction)EdgeInstruction, WidthOffset, HeightOffset, Width, Height, StartPosition);
        }

        /// <summary>
        /// A flat edge needs only its end point, because the path is already at the edge's start.
        /// </summary>
        private static LineSegment GetLine(FlatEdgeInstruction EdgeInstruction,
            double WidthOffset, double HeightOffset, double Width, double Height, StartPosition StartPosition)
        {
            return new LineSegment() { Point = GetPoint(EdgeInstruction.LastPoint, WidthOffset, HeightOffset, Width, Height, StartPosition) };
        }

        /// <summary>
        /// Builds one PolyBezierSegment from every instruction point except the first, which is the
        /// start already reached by the previous segment; LogicalPiece.GetLastPoint reads the end
        /// with an index shifted down by one for that reason.
        /// </summary>
        private static PolyBezierSegment GetCurve(CurveEdgeInstruction EdgeInstruction,
            double WidthOffset, double HeightOffset, double Width, double Height, StartPosition StartPosition)
        {
            var Result = new PolyBezierSegment();
            int i = 0;
            foreach (var p in EdgeInstruction.GetPoints())
            {
                if (i != 0)
                {
                    Result.Points.Add(GetPoint(p,
                        WidthOffset,
                        HeightOffset,
                        Width,
                        Height, StartPosition));
                }
                i++;
            }
            return Result;
        }
        /// <summary>
        /// Turns a logical edge point into a physical one. Example: logical (0,0) with
        /// StartPosition.Right, box Width 80 and offsets (10,5) scales to (0,0), mirrors to (80,0)
        /// and ends at (90,5), the box's top-right corner.
        /// </summary>
        public static Point GetPoint(Point p, double HorizontalOffset,
            double VerticalOffset, double Width, double Height, StartPosition StartPosition)
        {

            if (IsVertical(StartPosition))
            {
                // Vertical edges run along the box's height, so the logical X axis is scaled by
                // Height and the Y axis by Width before the swap below.
                p = GetRelativePoint(p, Height, Width);
                if (IsReverse(StartPosition))
                {
                    p = new Point(Height - p.X, p.Y);
                }
                // Swapping turns the along-edge coordinate into Y and the bump depth into X.
                p = new Point(p.Y, p.X);

            }
            else
            {
                p = GetRelativePoint(p, Width, Height);
                if (IsReverse(StartPosition))
                {
                    p = new Point(Width - p.X, p.Y);
                }
            }

            return GetAbsolutePoint(p, HorizontalOffset, VerticalOffset);

        }
        /// <summary>
        /// Inverse of GetPoint for the same box and start position: it removes the offset, swaps
        /// back, un-mirrors and rescales to logical units, so GetPoint applied to the result gives
        /// back p apart from rounding.
        /// </summary>
        public static Point GetLogicalPoint(Point p, double HorizontalOffset,
            double VerticalOffset, double Width, double Height, StartPosition StartPosition)
        {

            p = new Point(p.X - HorizontalOffset, p.Y - VerticalOffset);

            if (IsVertical(StartPosition))
            {
                p = new Point(p.Y, p.X);
                if (IsReverse(StartPosition))
                {
                    p = new Point(Height - p.X, p.Y);
                }
                p = GetReverseRelativePoint(p, Height, Width);

            }
            else
            {
                if (IsReverse(StartPosition))
                {
                    p = new Point(Width - p.X, p.Y);
                }
                p = GetReverseRelativePoint(p, Width, Height);
            }
            return p;

        }

        /// <summary>
        /// Divides out the box size; a zero Width or Height yields an infinite or NaN coordinate.
        /// </summary>
        public static Point GetReverseRelativePoint(Point p, double Width, double Height)
        {
            var X = EdgeInstructionBase.EdgeWidth / Width * p.X;
            var Y = EdgeInstructionBase.EdgeHeight / Height * p.Y;

            return new Point(X, Y);
        }

        /// <summary>
        /// Right and Bottom starts run against the axis direction, so their along-edge coordinate
        /// is mirrored.
        /// </summary>
        private static bool IsReverse(StartPosition StartPosition)
        {
            return StartPosition == StartPosition.Bottom || StartPosition == StartPosition.Right;

        }

        private static bool IsVertical(StartPosition StartPosition)
        {
            return StartPosition == StartPosition.Top || StartPosition == StartPosition.Bottom;
        }

        /// <summary>
        /// Scales from the logical EdgeWidth by EdgeHeight box to a box of the given size; a point
        /// at half of EdgeWidth lands at half of Width.
        /// </summary>
        public static Point GetRelativePoint(Point p, double Width, double Height)
        {
            var X = Width / EdgeInstructionBase.EdgeWidth * p.X;
            var Y = Height / EdgeInstructionBase.EdgeHeight * p.Y;

            return new Point(X, Y);
        }
        public static Point GetAbsolutePoint(Point p, double HorizontalOffset, double VerticalOffset)
        {
            return new Point(HorizontalOffset + p.X, VerticalOffset + p.Y);
        }
    }
}
