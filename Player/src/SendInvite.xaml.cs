/*
 * Frame around an InnerSendInvite element that forwards its settings to it and enables the Go
 * button from the inner control's CanProceed state. The puzzle-ready result is re-raised as
 * SharePuzzle. Go only starts SendCustomPuzzle, and the result arrives later through PuzzleReady.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using SimplePlayer;

namespace Player
{
    public partial class SendInvite : UserControl
    {
        public SendInvite()
        {
            InitializeComponent();
        }

        public SendInvite(PuzzleEngine.IPuzzleBrush PuzzleBrush)
        {
            // The brush is set after InitializeComponent because the InnerSendInvite element
            // exists only then.
            InitializeComponent();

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

        public ImageSource Photo
        {
            get { return InnerSendInvite.Photo; }
            set { InnerSendInvite.Photo = value; }
        }

        public event EventHandler Close;

        /// <summary>
        /// InnerSendInvite.PuzzleReadyEventArgs names a type nested in the InnerSendInvite class,
        /// not a member of the element field.
        /// </summary>
        public event EventHandler<InnerSendInvite.PuzzleReadyEventArgs> SharePuzzle;

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null) {
                Close(this, EventArgs.Empty);
            }
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            InnerSendInvite.SendCustomPuzzle();
        }

        private void InnerSendInvite_CanProceedChanged(object sender, EventArgs e)
        {
            // Re-read on every change notification, so the button follows CanProceed rather than
            // keeping its own state.
            ButtonGo.IsEnabled = InnerSendInvite.CanProceed;
        }

        private void InnerSendInvite_PuzzleReady(object sender, InnerSendInvite.PuzzleReadyEventArgs e)
        {
            if (SharePuzzle != null) {
                // The same event args are passed on; only the sender changes to this wrapper.
                SharePuzzle(this, e);
            }
        }
    }
}
