using System.IO;
using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// Represents a brush which can be used to fill the inside of the puzzle piece.
    /// </summary>
    public interface IPuzzleBrush
    {
        /// <summary>
        /// Fills the whole puzzle area, with no cropping.
        /// </summary>
        Brush GetBrush();

        /// <summary>
        /// Returns the part of the fill at the given offset and size, so each piece shows its own
        /// section.
        /// </summary>
        CroppedBrush GetBrush(int offsetX, int offsetY, int width, int height);

        /// <summary>
        /// Width of the entire puzzle
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Height of the entire puzzle
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Gets the original stream used to initialize the puzzle brush. Can be null.
        /// </summary>
        /// <returns>Null if no stream was used, otherwise the original stream.</returns>
        Stream GetOriginalStream();
    }
}
