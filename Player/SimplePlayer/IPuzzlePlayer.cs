using System;
using PuzzleEngine;

namespace SimplePlayer
{
    /// <summary>
    /// The page a puzzle is played on. PuzzleLoader puts it on the root Grid, so it must be a
    /// UIElement, and hands it each puzzle once the brush is loaded.
    /// </summary>
    public interface IPuzzlePlayer
    {
        void CreatePuzzle(IPuzzleBrush PuzzleBrush, Uri ImageUri, string Filename, int Count, bool ShowPreview, string PuzzleId);
    }

    /// <summary>
    /// Makes the player, either for a loader that already exists or around a new one.
    /// </summary>
    public interface IPuzzlePlayerFactory
    {
        IPuzzlePlayer GetPuzzlePlayer(Func<IMediaElementLoader> LoadSmoothStreaming);
        IPuzzlePlayer GetPuzzlePlayer(PuzzleLoader PuzzleLoader);
    }
}
