/*
 * Relays the dialog's button clicks and its child image control's events to outside listeners
 * through the Close, StartPuzzle and SharePuzzle events. The Go button is enabled by the
 * image-loaded handler, and choosing Go raises StartPuzzle and then Close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Player
{
    public partial class CustomImageDialog : UserControl
    {
        public CustomImageDialog()
        {
            InitializeComponent();
        }

        public event EventHandler Close;
        public event EventHandler StartPuzzle;

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null)
            {
                Close(this, EventArgs.Empty);
            }
        }

        private void ButtonGo_Click(object sender, RoutedEventArgs e)
        {
            if (StartPuzzle != null)
            {
                StartPuzzle(this, EventArgs.Empty);
            }
            // Reusing the cancel handler raises Close after StartPuzzle, so listeners see the
            // puzzle start before the dialog is dismissed.
            ButtonCancel_Click(sender, e);
        }

        private void CustomImage_ImageLoaded(object sender, EventArgs e)
        {
            // Nothing here disables Go again.
            ButtonGo.IsEnabled = true;
        }

        public event EventHandler<SharePuzzleEventArgs> SharePuzzle;

        private void CustomImage_SharePuzzle(object sender, SharePuzzleEventArgs e)
        {
            if (SharePuzzle != null)
            {
                SharePuzzle(this, e);
            }
        }
    }
}
