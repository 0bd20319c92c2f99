using System.Windows;

namespace SimplePlayer
{
    /// <summary>
    /// How one piece of the picture lies on the table, as saved with a game: the angle of the piece
    /// it is part of, where its top-left corner is on the table, and its place in the grid, row by
    /// row.
    /// </summary>
    public class PieceState
    {
        public double Angle;
        public Point Position;
        public int Index;
    }
}
