/*
 * Turns a URI into an IPuzzleBrush and hands it to a callback along one of five paths. Absolute
 * single-file URIs on the accepted host use a WebClient download. Static video uses a hidden
 * MediaElement, and manifests use the loader returned by LoadSmoothStreaming. Other absolute URIs
 * load into a hidden Image backed by a BitmapImage, and relative ones are read synchronously as
 * resources. FinishDownload fires when a load succeeds or fails, and on success always before the
 * callback. The element paths keep the element and callback in fields that hold one pending load
 * at a time, while the WebClient path carries the filename and callback in its request state.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PuzzleEngine
{
    /// <summary>
    /// This is a class loading the puzzle brush, either from an image stream,
    /// a Uri to an image, or a Uri to a video.
    /// It does support images retrieved from a Uri. However, it cannot load
    /// them synchronously, so there is an event(DownloadProgress) registered to
    /// notify when it is finished.
    /// </summary>
    public class PuzzleBrushLoader
    {
        public event EventHandler StartDownload;
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> DownloadProgress;
        public event EventHandler<FinishDownloadEventArgs> FinishDownload;

        /// <summary>
        /// Called once per manifest load and must be set before a manifest reaches LoadPuzzleBrush.
        /// The object it returns is added to the root panel as a UIElement.
        /// </summary>
        public Func<IMediaElementLoader> LoadSmoothStreaming { get; set; }

        

        /// <summary>
        /// A bare "Manifest" name maps to ".ism". Otherwise the path extension is lowercased, so
        /// "Photo.JPG" gives ".jpg". The checks below rely on the leading dot and on lowercase.
        /// </summary>
        public static string GetExtension(string Filename)
        {
            if (Filename == "Manifest")
                return ".ism";
            else
                return Path.GetExtension(Filename).ToLower();

        }

        /// <summary>
        /// False for any extension that starts with ".ism", such as ".isml", and for a file named
        /// "Manifest". Such URIs never take the WebClient path.
        /// </summary>
        private static bool IsSingleFile(string Filename)
        {
            return !GetExtension(Filename).StartsWith(".ism");
        }

        /// <summary>
        /// Relative URIs always pass. Absolute URIs pass only when their lowercased host equals the
        /// single fixed host. LoadPuzzleBrush tests IsAbsoluteUri first, so only the host test
        /// matters there.
        /// </summary>
        private static bool AreBytesAccessable(Uri myUri)
        {
            return !myUri.IsAbsoluteUri || myUri.Host.ToLower() == "puzzle-media.example";
        }


        /// <summary>
        /// Determines whether a file extension is supported as a media URL for the VideoPuzzleBrush.
        /// </summary>
        /// <param name="Ext">File extension, starting with the dot</param>
        /// <returns>True if the extension is supported by MediaElement, false if not.</returns>
        public static bool IsStaticVideo (string Ext)
        {
            // The match is exact and case-sensitive, so callers pass the lowercased result of
            // GetExtension.
            return (Ext == ".wmv" || Ext == ".mp4" || Ext == ".mpg" || Ext == ".avi");
        }

        public static bool IsSmoothStreamingVideo(string Ext)
        {
            // A prefix match, so both ".ism" and ".isml" count as smooth streaming.
            return Ext.StartsWith(".ism");
        }

        /// <summary>
        /// When Filename is null, the last segment of the URI's original string supplies it, e.g.
        /// "media/clip.wmv" gives "clip.wmv". Filename is used only for its extension. The method
        /// returns before the brush exists except on the relative-resource path, where
        /// FinishDownload and the callback both run before it returns.
        /// </summary>
        public void LoadPuzzleBrush(Uri ImageUri, string Filename, Action<IPuzzleBrush> Callback)
        {
            if (StartDownload != null)
                StartDownload(this, EventArgs.Empty);

            if (Filename == null)
                Filename = Path.GetFileName(ImageUri.OriginalString);

            // Only non-manifest URIs on the accepted host have their bytes read directly. The
            // filename and callback travel in the request's user state, so the completion handler
            // reads no shared fields.
            if (ImageUri.IsAbsoluteUri && AreBytesAccessable(ImageUri) && IsSingleFile(Filename))
            {
                
                PuzzleDownloader = new WebClient();
                PuzzleDownloader.OpenReadCompleted +=PuzzleDownloader_OpenReadCompleted;
                PuzzleDownloader.DownloadProgressChanged += PuzzleDownloader_DownloadProgressChanged;
                PuzzleDownloader.OpenReadAsync(ImageUri, new object[]{Filename, Callback});
            }
            else
            {
                string ext = GetExtension(Filename);
                // Every element path attaches its hidden element to the root visual, which must be
                // a Panel.
                Panel panel = Application.Current.RootVisual as Panel;

                // Static video is tested before absoluteness, so a relative ".mp4" URI also loads
                // through a MediaElement rather than as a resource.
                if (IsStaticVideo(ext))
                {
                        VideoSource = new MediaElement { Visibility = Visibility.Collapsed, Stretch = Stretch.None };
                        VideoSource.MediaOpened += VideoSource_MediaOpened;
                        VideoSource.MediaFailed += VideoSource_MediaFailed;
                        panel.Children.Add(VideoSource);
                        // The callback is stored before Source is assigned, for the same reason
                        // given in the image branch below.
                        this.Callback = Callback;

                    VideoSource.Source = ImageUri;
                }
                else
                    if (IsSmoothStreamingVideo(ext))
                    {
                        // VideoSource stays null until the loader raises MediaElementChanged, and
                        // VideoSource_MediaOpened reads it, so that change has to come before
                        // MediaOpened.
                        VideoLoader = LoadSmoothStreaming();
                        UIElement loader = VideoLoader as UIElement;
                        VideoLoader.MediaOpened += VideoSource_MediaOpened;
                        VideoLoader.MediaFailed += VideoSource_MediaFailed;
                        panel.Children.Add(loader);
                        this.Callback = Callback;
                        // This handler is attached before LoadMedia runs, so a change raised
                        // during loading is still seen.
                        VideoLoader.MediaElementChanged += VideoLoader_MediaElementChanged;
                        VideoLoader.LoadMedia(ImageUri, false, Stretch.None);
                        
                    }
                    else
                 if (ImageUri.IsAbsoluteUri)
                 {
                     // Absolute non-video URIs off the accepted host reach this branch and are
                     // fetched by the BitmapImage rather than read as bytes.
                     ImageSource = new Image { Visibility = Visibility.Collapsed, Stretch = Stretch.None };
                     ImageSource.ImageFailed += ImageSource_ImageFailed;
                     ImageSource.ImageOpened += ImageSource_ImageOpened;
                     panel.Children.Add(ImageSource);
                     BitmapImage bmi = new BitmapImage();
                     // The progress handler is attached before UriSource is set, so early progress
                     // reports reach DownloadProgress.
                     bmi.DownloadProgress += BitmapImage_DownloadProgress;
                     ImageSource.Source = bmi;
                     this.Callback = Callback;
                     // Set last: if the image is cached, the opened handler may be called
                     // right away and the callback must already be set.
                     bmi.UriSource = ImageUri;
                 }
                 else
                {
                    // Relative non-video URIs are read from the application's resources. The
                    // stream is disposed only after the callback returns.
                    using (Stream stream = Application.GetResourceStream(ImageUri).Stream)
                    {
                        ImagePuzzleBrush thisBrush = new ImagePuzzleBrush();
                        thisBrush.OpenImage(stream);
                        if (FinishDownload != null)
                            FinishDownload(this, new FinishDownloadEventArgs());
                        Callback(thisBrush);
                    }
                }
                
                
            }



        }

        /// <summary>
        /// Runs once because it unsubscribes itself. It stores the loader's MediaElement in
        /// VideoSource for VideoSource_MediaOpened and hides the loader.
        /// </summary>
        private void VideoLoader_MediaElementChanged(object sender, EventArgs e)
        {
            IMediaElementLoader loader = sender as IMediaElementLoader;
            loader.MediaElementChanged -= VideoLoader_MediaElementChanged;
            VideoSource = loader.MediaElement;
            ((UIElement)loader).Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Replaced on each WebClient request and cleared on success.
        /// </summary>
        WebClient PuzzleDownloader;
        /// <summary>
        /// Handlers are removed first so the WebClient that completed (the sender, which an
        /// overlapping call may have replaced in the field) raises nothing further; the field is
        /// cleared only on success.
        /// </summary>
        private void PuzzleDownloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            ((WebClient)sender).OpenReadCompleted -= PuzzleDownloader_OpenReadCompleted;
            ((WebClient)sender).DownloadProgressChanged -= PuzzleDownloader_DownloadProgressChanged;
            // On failure the error reaches only FinishDownload, and the callback in the state is
            // never invoked.
            if (e.Error == null)
            {
                PuzzleDownloader = null;
                object[] state = e.UserState as object[];

                // The extension decides between a video and an image brush.
                string ext = Path.GetExtension((string)state[0]).ToLower();

                // The extension comes from the filename in the user state, not from the URI. A
                // video brush then reads the stream asynchronously and finishes in
                // VideoPuzzleBrush_OpenVideoCompleted, with the callback passed along as user
                // state.
                if (IsStaticVideo(ext) || IsSmoothStreamingVideo(ext))
                {
                    VideoPuzzleBrush brush = new VideoPuzzleBrush();
                    brush.OpenVideoCompleted += VideoPuzzleBrush_OpenVideoCompleted;
                    brush.OpenVideoAsync(e.Result, state[1]);
                }
                else
                {
                    ImagePuzzleBrush brush = new ImagePuzzleBrush();
                    // Kept whole and seekable, as Silverlight's WebClient hands it over, so the original bytes can be read again.
                    MemoryStream bytes = new MemoryStream(); using (Stream result = e.Result) result.CopyTo(bytes); bytes.Position = 0;
                    brush.OpenImage(bytes);
                    // The callback is unboxed from the second slot of the state array that
                    // LoadPuzzleBrush built.
                    FinishLoadingPuzzle(brush, (Action<IPuzzleBrush>)state[1]);
                }

            }
            else
            {
                if (FinishDownload != null)
                    FinishDownload(this, new FinishDownloadEventArgs(e.Error));
            }
        }


        /// <summary>
        /// Common success tail: FinishDownload with a null Error first, then the callback.
        /// </summary>
        private void FinishLoadingPuzzle(IPuzzleBrush PuzzleBrush, Action<IPuzzleBrush> Callback)
        {
            if (FinishDownload != null)
                FinishDownload(this, new FinishDownloadEventArgs());
            Callback(PuzzleBrush);
        }

        private void VideoPuzzleBrush_OpenVideoCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            VideoPuzzleBrush brush = sender as VideoPuzzleBrush;
            // The brush is detached before either outcome is reported.
            brush.OpenVideoCompleted -= VideoPuzzleBrush_OpenVideoCompleted;
            if (e.Error == null)
            {
                // We ignore the callback and use e.UserState instead
                FinishLoadingPuzzle(brush, (Action<IPuzzleBrush>)e.UserState);
            }
            else
            {
                if (FinishDownload != null)
                    FinishDownload(this, new FinishDownloadEventArgs(e.Error));
            }
            
        }

        private void PuzzleDownloader_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            if (DownloadProgress != null)
            {
                // The WebClient percentage is forwarded unchanged, with no user state.
                DownloadProgress(this, new System.ComponentModel.ProgressChangedEventArgs(e.ProgressPercentage, null));
            }
        }

        private void BitmapImage_DownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            if (DownloadProgress != null)
            {
                // BitmapImage reports an integer from 0 to 100, forwarded the same way as the
                // WebClient percentage.
                DownloadProgress(this, new System.ComponentModel.ProgressChangedEventArgs(e.Progress, null));
            }
        }

        private void ImageSource_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // ImageSource still holds the failed Image at this point and is cleared only at the
            // end. The callback is never called on failure.
            BitmapImage bmi = (BitmapImage)ImageSource.Source;
            bmi.DownloadProgress -= BitmapImage_DownloadProgress;

            Panel panel = (Panel)Application.Current.RootVisual;
            panel.Children.Remove(ImageSource);
            if (FinishDownload != null)
                FinishDownload(this, new FinishDownloadEventArgs(e.ErrorException));
            ImageSource.ImageFailed -= ImageSource_ImageFailed;
            ImageSource.ImageOpened -= ImageSource_ImageOpened;
            ImageSource = null;
        }

        private void ImageSource_ImageOpened(object sender, RoutedEventArgs e)
        {
            BitmapImage bmi = (BitmapImage)ImageSource.Source;
            bmi.DownloadProgress -= BitmapImage_DownloadProgress;
            var ib = new ImagePuzzleBrush();
            // The brush reads the opened Image before that Image leaves the panel. ImageSource is
            // cleared before the callback runs.
            ib.OpenImage(ImageSource);
            Panel panel = (Panel)Application.Current.RootVisual;
            panel.Children.Remove(ImageSource);
            if (FinishDownload != null)
                FinishDownload(this, new FinishDownloadEventArgs());
            ImageSource.ImageFailed -= ImageSource_ImageFailed;
            ImageSource.ImageOpened -= ImageSource_ImageOpened;
            ImageSource = null;
            Callback(ib);
        }

        

        

        /// <summary>
        /// State shared by the element paths. The open and fail handlers read it, and the cleanup
        /// methods clear it.
        /// </summary>
        MediaElement VideoSource;
        IMediaElementLoader VideoLoader;
        System.Windows.Controls.Image ImageSource;
        Action<IPuzzleBrush> Callback;

        private void VideoSource_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Panel panel = (Panel)Application.Current.RootVisual;
            // The element added to the panel: the MediaElement itself, or the streaming loader.
            panel.Children.Remove((UIElement)sender);
            // The error reaches only FinishDownload. Cleanup depends on whether the sender is the
            // plain MediaElement or the streaming loader.
            if (FinishDownload != null)
                FinishDownload(this, new FinishDownloadEventArgs(e.ErrorException));
            if (sender == VideoSource)
                CleanupVideoSource();
            else
                CleanupVideoLoader();

        }

        private void VideoSource_MediaOpened(object sender, RoutedEventArgs e)
        {
            var vb = new VideoPuzzleBrush();
            // In both video paths VideoSource is the MediaElement: either the one created directly
            // or the loader's element taken from MediaElementChanged. The sender goes to the brush
            // as the UIElement, and unlike the failure path, nothing is removed from the root
            // panel.
            vb.OpenMediaElement(VideoSource, sender as UIElement);
            if (FinishDownload != null)
                FinishDownload(this, new FinishDownloadEventArgs());
            if (sender == VideoSource)
                CleanupVideoSource();
            else CleanupVideoLoader();
            Callback(vb);
        }

        private void CleanupVideoSource()
        {
            VideoSource.MediaFailed -= VideoSource_MediaFailed;
            VideoSource.MediaOpened -= VideoSource_MediaOpened;
            VideoSource = null;
        }

        /// <summary>
        /// Also clears VideoSource, which held the loader's MediaElement.
        /// </summary>
        private void CleanupVideoLoader()
        {
            VideoLoader.MediaFailed -= VideoSource_MediaFailed;
            VideoLoader.MediaOpened -= VideoSource_MediaOpened;
            VideoLoader = null;
            VideoSource = null;
        }

    }
}
