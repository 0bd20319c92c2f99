/*
 * Fills puzzle pieces with a looping video. A brush either wraps an existing MediaElement and
 * display element, or loads a stream into a hidden MediaElement that it adds to the application's
 * root panel and reports the result through OpenVideoCompleted, passing the caller's userState
 * along in the element's Tag. Width and Height hold the natural video size, and every piece gets a
 * VideoBrush over the same MediaElement. Dispose takes the display element out of the root panel
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.IO;
using System.Threading;

namespace PuzzleEngine
{
    public class VideoPuzzleBrush : IPuzzleBrush,IDisposable
    {
        System.IO.Stream OriginalStream;
        MediaElement VideoSource;
        UIElement VideoElement;
        public VideoPuzzleBrush()
        {

        }

        public VideoPuzzleBrush(MediaElement VideoSource,UIElement VideoElement)
        {
            this.OpenMediaElement(VideoSource,VideoElement);
        }

        public void OpenMediaElement(MediaElement VideoSource,UIElement VideoElement)
        {
            this.VideoElement = VideoElement;
            this.VideoSource = VideoSource;
            this.OriginalStream = null;
            VideoSource.IsHitTestVisible = false;
            // The size is read as it stands at this call; no MediaOpened handler is attached on
            // this path to refresh it.
            Height = VideoSource.NaturalVideoHeight;
            Width = VideoSource.NaturalVideoWidth;
            VideoSource.MediaEnded += new RoutedEventHandler(VideoSource_MediaEnded);
        }
        public double Height { get; set; }

        public double Width { get; set; }

        AsyncCompletedEventHandler openVideoCompleted;

        /// <summary>
        /// Each accessor reads the delegate, builds the combined or reduced list, and swaps it in
        /// only if the field still holds what was read; otherwise it retries with the newer value,
        /// so concurrent subscribers are not lost.
        /// </summary>
        public event AsyncCompletedEventHandler OpenVideoCompleted
        {
            add
            {
                AsyncCompletedEventHandler original;
                AsyncCompletedEventHandler current = this.openVideoCompleted;
                do
                {
                    original = current;
                    AsyncCompletedEventHandler combined = (AsyncCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<AsyncCompletedEventHandler>(ref this.openVideoCompleted, combined, original);
                }
                while (current != original);
            }
            remove
            {
                AsyncCompletedEventHandler original;
                AsyncCompletedEventHandler current = this.openVideoCompleted;
                do
                {
                    original = current;
                    AsyncCompletedEventHandler remaining = (AsyncCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<AsyncCompletedEventHandler>(ref this.openVideoCompleted, remaining, original);
                }
                while (current != original);
            }
        }

        public void OpenVideoAsync(Stream stream, Object userState)
        {
            this.OriginalStream = stream;
            VideoSource = new MediaElement();
            VideoSource.Opacity = 0;
            VideoSource.Stretch = Stretch.None;
            VideoSource.IsHitTestVisible = false;
            // The Tag holds userState until MediaOpened or MediaFailed passes it to the event and
            // clears it.
            VideoSource.Tag = userState;
            // RootVisual must be a Panel, or this cast throws. Opacity 0 keeps the element in the
            // visual tree but unseen.
            Panel root = (Panel)Application.Current.RootVisual;
            root.Children.Add(VideoSource);
            this.VideoElement = VideoSource;
            VideoSource.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(VideoSource_MediaFailed);
            VideoSource.MediaOpened += new RoutedEventHandler(VideoSource_MediaOpened);
            // Failure and open handlers are attached before SetSource starts loading.
            VideoSource.SetSource(stream);
            VideoSource.MediaEnded += new RoutedEventHandler(VideoSource_MediaEnded);
        }

        /// <summary>
        /// Both handlers are detached so only one outcome is reported; the element leaves the root
        /// panel and the error goes to subscribers with cancelled set to false.
        /// </summary>
        void VideoSource_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // A fresh delegate removes the earlier one because delegates compare equal by target
            // and method.
            VideoSource.MediaOpened -= new RoutedEventHandler(VideoSource_MediaOpened);
            VideoSource.MediaFailed -= new EventHandler<ExceptionRoutedEventArgs>(VideoSource_MediaFailed);
            Panel root = (Panel)Application.Current.RootVisual;
            root.Children.Remove(VideoSource);
            Object userState = VideoSource.Tag;
            VideoSource.Tag = null;
            // With no subscribers the outcome is dropped.
            if (openVideoCompleted != null)
            {
                openVideoCompleted(this, new AsyncCompletedEventArgs(e.ErrorException, false, userState));
            }
        }

        void VideoSource_MediaOpened(object sender, RoutedEventArgs e)
        {
            VideoSource.MediaFailed -= new EventHandler<ExceptionRoutedEventArgs>(VideoSource_MediaFailed);
            VideoSource.MediaOpened -= new RoutedEventHandler(VideoSource_MediaOpened);
            // The natural size is taken now that the media is open.
            Height = VideoSource.NaturalVideoHeight;
            Width = VideoSource.NaturalVideoWidth;

            Object userState = VideoSource.Tag;
            VideoSource.Tag = null;
            if (openVideoCompleted != null)
            {
                openVideoCompleted(this, new AsyncCompletedEventArgs(null, false, userState));
            }
        }

        /// <summary>
        /// Looping: the sender is rewound to zero and played again, so this works for whichever
        /// element raised it.
        /// </summary>
        void VideoSource_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            media.Position = TimeSpan.FromSeconds(0);
            media.Play();
        }

        public Brush GetBrush()
        {
            VideoBrush brush = new VideoBrush();
            brush.SetSource(VideoSource);
            return brush;
        }

        #region IPuzzleBrush Members

        /// <summary>
        /// The offsets and size are not used; every piece gets the whole video brush, flagged with
        /// NeedsTransform rather than cropped here.
        /// </summary>
        public CroppedBrush GetBrush(int offsetX, int offsetY, int width, int height)
        {
            CroppedBrush cropped = new CroppedBrush();
            // The cast holds because GetBrush always returns a VideoBrush.
            cropped.Brush = (TileBrush)GetBrush();
            cropped.NeedsTransform = true;
            return cropped;
        }

        double IPuzzleBrush.Width
        {
            get { return Width; }
        }

        double IPuzzleBrush.Height
        {
            get { return Height; }
        }

        /// <summary>
        /// Null when the brush was set up through OpenMediaElement.
        /// </summary>
        System.IO.Stream IPuzzleBrush.GetOriginalStream()
        {
            return OriginalStream;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Panel root = (Panel)Application.Current.RootVisual;
            root.Children.Remove(VideoElement);
        }

        #endregion
    }
}
