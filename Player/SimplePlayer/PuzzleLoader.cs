using System;
using System.Windows;
using System.Windows.Controls;
using PuzzleEngine;

namespace SimplePlayer
{
    /// <summary>
    /// Loads a puzzle's picture or video into a brush and hands it to the player. The player is
    /// taken from PuzzlePlayerFactory on first use and put on the root Grid, which RootVisual must
    /// be.
    /// </summary>
    public class PuzzleLoader
    {
        /// <summary>
        /// Handed on to PuzzleBrushLoader, which calls it for smooth-streaming manifests.
        /// </summary>
        public Func<IMediaElementLoader> LoadSmoothStreaming { get; set; }
        public IPuzzlePlayerFactory PuzzlePlayerFactory { get; set; }

        IPuzzlePlayer PuzzlePlayer;

        /// <summary>
        /// A relative Source is a packaged resource; an absolute one is downloaded. The player gets
        /// the puzzle once the brush has arrived.
        /// </summary>
        public void LoadPuzzle(string Source, string Filename, int Count, bool ShowPreview, string PuzzleId)
        {
            Uri ImageUri = new Uri(Source, UriKind.RelativeOrAbsolute);
            DownloadPuzzle(ImageUri, Filename, (PuzzleBrush) => LoadPuzzle(PuzzleBrush, ImageUri, Filename, Count, ShowPreview, PuzzleId));
        }

        /// <summary>
        /// For a brush already at hand, such as the player's own photo, which has no ImageUri.
        /// </summary>
        public void LoadPuzzle(IPuzzleBrush PuzzleBrush, Uri ImageUri, string Filename, int Count, bool ShowPreview, string PuzzleId)
        {
            GetPuzzlePlayer().CreatePuzzle(PuzzleBrush, ImageUri, Filename, Count, ShowPreview, PuzzleId);
        }

        /// <summary>
        /// Loads the brush while a ProgressPanel covers the page, then calls Callback with it. The
        /// panel goes away when the download finishes; after a failed one Callback is never
        /// called.
        /// </summary>
        public void DownloadPuzzle(Uri ImageUri, string Filename, Action<IPuzzleBrush> Callback)
        {
            // The player goes on the root Grid first, so the panel lies over it.
            GetPuzzlePlayer();

            Grid RootGrid = (Grid)Application.Current.RootVisual;
            ProgressPanel ProgressPanel = new ProgressPanel("Loading Puzzle...", false);
            RootGrid.Children.Add(ProgressPanel);

            PuzzleBrushLoader Loader = new PuzzleBrushLoader();
            Loader.LoadSmoothStreaming = LoadSmoothStreaming;
            Loader.DownloadProgress += (sender, e) => ProgressPanel.Value = e.ProgressPercentage;
            Loader.FinishDownload += (sender, e) => RootGrid.Children.Remove(ProgressPanel);
            Loader.LoadPuzzleBrush(ImageUri, Filename, Callback);
        }

        public IPuzzlePlayer GetPuzzlePlayer()
        {
            if (PuzzlePlayer == null)
            {
                PuzzlePlayer = PuzzlePlayerFactory.GetPuzzlePlayer(this);
                Grid RootGrid = (Grid)Application.Current.RootVisual;
                RootGrid.Children.Add((UIElement)PuzzlePlayer);
            }
            return PuzzlePlayer;
        }
    }
}
