using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// A tile brush that can be cropped to a given size.
    /// </summary>
    public class CroppedBrush
    {
        /// <summary>
        /// Tells whether Brush still needs a transform applied before use.
        /// </summary>
        public bool NeedsTransform;
        
        /// <summary>
        /// The cropped brush.
        /// </summary>
        public TileBrush Brush;
    }
}
