/*
 * Shows a puzzle built from its bitmap source. Each accepted source change loads into a hidden
 * Image that becomes the content, and once that Image opens, an ImagePuzzleBrush made from it
 * becomes the puzzle brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PuzzleEngine
{
    public class FullPuzzle : FullPuzzleBase
    {
        public FullPuzzle()
        {
        }

        protected override void me_SourceChanged(BitmapSource newValue)
        {
            // IgnoreSourceChange skips exactly one change and is reset here, so the following
            // change loads normally.
            if (!this.IgnoreSourceChange)
            {
                Image image = new Image { Visibility = Visibility.Collapsed, Stretch = Stretch.None };
                image.ImageOpened += new EventHandler<RoutedEventArgs>(this.ImageOpened);
                image.ImageFailed += new EventHandler<ExceptionRoutedEventArgs>(this.ImageFailed);
                this.Content = image;
                // Source is assigned only after both handlers are attached, so an open or failure
                // raised immediately is still handled.
                image.Source = newValue;
            }
            else
            {
                this.IgnoreSourceChange = false;
            }
        }

        private void ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        private void ImageOpened(object sender, RoutedEventArgs e)
        {
            var ib = new ImagePuzzleBrush();
            ib.OpenImage((Image)sender);
            this.PuzzleBrush = ib;
        }

    }
}
