using System.Windows;
using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// The outline of a rendered piece: Points[0..3] are the corners and Segments[0..3] the left,
    /// top, right and bottom edges, each starting at the corner with the same index.
    /// </summary>
    public class RenderResult
    {
        public Point[] Points = new Point[4];
        public PathSegment[] Segments = new PathSegment[4];
    }
}
