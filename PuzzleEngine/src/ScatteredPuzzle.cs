/*
 * Builds the puzzle brush when the Source property changes. A writable bitmap is used directly;
 * any other bitmap is first loaded into a hidden Image control, and the brush is built from that
 * control when its ImageOpened event fires. Setting PuzzleBrush then rebuilds the board.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
namespace PuzzleEngine
{
    public class ScatteredPuzzle : ScatteredPuzzleBase
    {
        protected override void me_SourceChanged(System.Windows.Media.Imaging.BitmapSource newValue)
        {
            // IgnoreSourceChange skips exactly one change and is then cleared.
            if (!IgnoreSourceChange)
            {
                if (newValue is System.Windows.Media.Imaging.WriteableBitmap)
                {
                    var pb = new ImagePuzzleBrush();
                    pb.OpenImage(newValue as System.Windows.Media.Imaging.WriteableBitmap);
                    PuzzleBrush = pb;
                }
                else
                {
                    var NewImage = new System.Windows.Controls.Image() { Visibility = System.Windows.Visibility.Collapsed, Stretch = System.Windows.Media.Stretch.None };
                    NewImage.ImageOpened += ImageOpened;
                    NewImage.ImageFailed += ImageFailed;
                    // The hidden Image stays as Content until Refresh replaces it with the board
                    // canvas.
                    this.Content = NewImage;
                    NewImage.Source = newValue;
                }
            }
            else
            {
                IgnoreSourceChange = false;
            }
        }

        /// <summary>
        /// A failed load leaves the hidden Image as Content and the brush unchanged.
        /// </summary>
        private void ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        private void ImageOpened(object sender, RoutedEventArgs e)
        {
            LoadFromImage((System.Windows.Controls.Image)sender);
        }
        public void LoadFromImage(System.Windows.Controls.Image Img)
        {
            var pb = new ImagePuzzleBrush();
            pb.OpenImage(Img);
            PuzzleBrush = pb;
        }
    }
}
