/*
 * Interactive puzzle piece whose default style is looked up by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace PuzzleEngine
{
    public class SmallPiece : InteractivePieceBase
    {
        public SmallPiece()
        {
            this.DefaultStyleKey = this.GetType();
        }
    }
}
