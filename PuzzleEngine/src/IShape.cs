namespace PuzzleEngine
{
    /// <summary>
    ///   Represents a shape that can be renderd by <see cref="Render" />
    /// </summary>
    public interface IShape
    {
        /// <summary>
        ///   height of the shape
        /// </summary>
        double Height { get; set; }

        /// <summary>
        ///   width of the shape
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Size for bottom and right edges to overlap
        /// </summary>
        double HorizontalOverlap { get; set; }

        /// <summary>
        /// size for left and bottom edges to overlap
        /// </summary>
        double VerticalOverlap { get; set; }

        /// <summary>
        /// Describes the shape of each edge, in the same Right, Top, Left, Bottom order as
        /// Neighbors.
        /// </summary>
        EdgeInstructions EdgeInstructions { get; set; }

        /// <summary>
        ///   Renders the shape.
        /// </summary>
        RenderResult Render();
    }
}
