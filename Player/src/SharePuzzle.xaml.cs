/*
 * User control that wraps the inner invite control InnerSendInvite. Its properties pass straight
 * through to that control, its Go button asks it to send a custom puzzle, and its PuzzleReady
 * event is raised again with this control as sender. The Go button's enabled state follows the
 * inner control's CanProceed, and Cancel only raises Close for the host to act on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PuzzleClient;
using PuzzleEngine;


namespace Player
{
    public partial class SharePuzzle : UserControl
    {
        public event EventHandler<InnerSendInvite.PuzzleReadyEventArgs> PuzzleReady;

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Raising Close with no subscribers would throw, so the null check makes Cancel do
            // nothing when nobody listens.
            if (Close != null)
                Close(this, EventArgs.Empty);
        }

        public event EventHandler Close;

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            InnerSendInvite.SendCustomPuzzle();
        }
        
        public SharePuzzle()
        {
            InitializeComponent();
        }
        public SharePuzzle( PuzzleEngine.IPuzzleBrush PuzzleBrush)
        {
            InitializeComponent();
            // The brush is set after InitializeComponent because the inner control only exists
            // once the markup is loaded.
            InnerSendInvite.PuzzleBrush = PuzzleBrush;

        }

        public string Filename
        {
            get { return InnerSendInvite.Filename; }
            set { InnerSendInvite.Filename = value; }
        }

        public PuzzleEngine.IPuzzleBrush PuzzleBrush
        {
            get { return InnerSendInvite.PuzzleBrush; }
            set { InnerSendInvite.PuzzleBrush = value; }
        }

        public Uri ImageUri
        {
            get { return InnerSendInvite.ImageUri; }
            set { InnerSendInvite.ImageUri = value; }
        }

        public string PuzzleId
        {
            get { return InnerSendInvite.PuzzleId; }
            set { InnerSendInvite.PuzzleId = value; }
        }

        public int TotalPieces
        {
            get { return InnerSendInvite.TotalPieces; }
            set { InnerSendInvite.TotalPieces = value; }
        }

        private void InnerSendInvite_PuzzleReady(object sender, InnerSendInvite.PuzzleReadyEventArgs e)
        {
            if (PuzzleReady != null)
                PuzzleReady(this, e);
        }

        private void InnerSendInvite_CanProceedChanged(object sender, EventArgs e)
        {
            ButtonGo.IsEnabled = InnerSendInvite.CanProceed;
        }
    }
}
