namespace PuzzleEngine
{
    /// <summary>
    ///   Represents a piece of a puzzle, which the <see cref="IPuzzleBrush" />
    ///   can be clipped to.
    /// </summary>
    /// <remarks>
    /// This interface does not have render the piece, but inherits from
    /// <see cref="IShape" />, which can be used to render the piece.
    /// </remarks>
    public interface IPiece : IShape
    {
        /// <summary>
        /// Zero-based or not is left to the implementation; col and row place the piece in the
        /// grid.
        /// </summary>
        int col { get; set; }

        int row { get; set; }

        /// <summary>
        /// Order of pieces is the same as EdgeInstructions: Right, Top, Left, Bottom
        /// </summary>
        IPiece[] Neighbors { get; set; }
    }
}
