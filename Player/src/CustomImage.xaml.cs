/*
 * Lets the user pick a local image or video, wraps it in a puzzle brush, hands that brush to
 * CustomPuzzle and can then open a send-to-friends overlay. LoadImage copies the chosen file into
 * memory. Images open synchronously, while videos finish in VideoPuzzleBrush_OpenVideoCompleted.
 * Both paths end by assigning CustomPuzzle.PuzzleBrush, raising ImageLoaded and calling SendPuzzle
 * if SendInviteAfterLoad is set. _PuzzleBrush is the latest chosen brush and runs ahead of
 * CustomPuzzle.PuzzleBrush while a video opens. The send overlay is added to the application's
 * root Grid and removed again by SendInvite_Close.
 */
namespace Player {
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using PuzzleEngine;


    public partial class CustomImage : UserControl {
        public event EventHandler ImageLoaded;
        public string Filename;

        public CustomImage() {
            InitializeComponent();
        }

        bool _AllowInlineSend = false;
        public bool AllowInlineSend {
            get {
                return _AllowInlineSend;
            }
            set {
                _AllowInlineSend = value;
                SendToFriendsNote.Visibility = (_AllowInlineSend)?(Visibility.Visible):(Visibility.Collapsed);
                // Places Description's left edge at minus half its width so it is centred on the
                // canvas origin; a width of 200 gives a left of -100. ActualWidth is the width
                // from the last layout pass.
                Canvas.SetLeft(Description, -Description.ActualWidth / 2);
            }
        }

        private void ButtonLoadImage_Click(object sender, RoutedEventArgs e) {
            LoadImage();
            Tracker.Current.Track("CustomImage", "Open", "");
        }
        /// <summary>
        /// Most recently chosen brush. A video brush is assigned here before its open completes,
        /// and the completion handler copies the older brush back from CustomPuzzle.PuzzleBrush on
        /// error.
        /// </summary>
        public IPuzzleBrush _PuzzleBrush;
        /// <summary>
        /// Returns true only when an image was opened synchronously. A cancelled dialog, an
        /// unreadable file, a failed image and every video return false; a video's outcome arrives
        /// later through OpenVideoCompleted.
        /// </summary>
        public bool LoadImage() {
            var fd = new OpenFileDialog();
            fd.Filter = "All Images and Videos (*.jpg, *.png, *.wmv, *.mp4)|*.jpg;*.jpeg;*.png;*.wmv;*.mp4" +
                       "|Image Files (*.jpg, *.png)|*.jpg;*.jpeg;*.png" +
                       "|Video Files (*.wmv, *.mp4)|*.wmv;*.mp4";
            // Stays null when ShowDialog throws, so the check below treats that like a cancelled
            // dialog.
            bool? result = null;
            try {
                result = fd.ShowDialog();
            }
            catch (ArgumentException) {
                System.Windows.MessageBox.Show("The path is not valid. Please try opening a different file.", "JallaRia", MessageBoxButton.OK);
            }
            catch (System.Security.SecurityException) {
                System.Windows.MessageBox.Show("You do not have access to read this file. Please try opening a different file.", "JallaRia", MessageBoxButton.OK);
            }

            if (result ?? false) {
                Stream stream = null;
                try {
                    stream = fd.File.OpenRead();
                }
                catch (DirectoryNotFoundException) {
                    System.Windows.MessageBox.Show("The path is not valid. Please try opening a different file.", "JallaRia", MessageBoxButton.OK);
                }
                if (stream != null) {
                    MemoryStream ms;
                    // The file is copied into a MemoryStream so the file stream can be closed here
                    // while the brush reads from memory.
                    using (stream) {
                        ms = new MemoryStream();
                        Helper.CopyStream(stream, ms);
                        ms.Flush();
                    }
                    // Rewinds after the copy; without it the brush would start reading at the end
                    // and find no data.
                    ms.Position = 0;
                    Filename = fd.File.Name;
                    // Only the lower-cased extension picks the brush. ".MP4" and ".mp4" both take
                    // the video path, as do .mpg, .avi and any extension starting with .ism;
                    // everything else is treated as an image.
                    string extension = System.IO.Path.GetExtension(Filename).ToLower();
                    if (extension == ".wmv" || extension == ".mp4" ||
                        extension == ".mpg" || extension == ".avi" || extension.StartsWith(".ism")) {
                        
                        VideoPuzzleBrush vpb = new VideoPuzzleBrush();
                        vpb.OpenVideoCompleted += new AsyncCompletedEventHandler(VideoPuzzleBrush_OpenVideoCompleted);
                        vpb.OpenVideoAsync(ms, null);
                        _PuzzleBrush = vpb;
                    } else {
                        ImagePuzzleBrush ipb = new ImagePuzzleBrush();
                        try {
                            ipb.OpenImage(ms);
                        }
                        catch (Exception) {
                            ipb = null;
                            System.Windows.MessageBox.Show("The image cannot be opened. Please try opening a different image file.", "JallaRia", MessageBoxButton.OK);
                        }
                        if (ipb != null) {
                            _PuzzleBrush = ipb;
                            // The brush is committed to CustomPuzzle before ImageLoaded fires, so
                            // subscribers reading PuzzleBrush see the new one.
                            CustomPuzzle.PuzzleBrush = _PuzzleBrush;
                            if (ImageLoaded != null) {
                                ImageLoaded(this, EventArgs.Empty);
                            }
                            if (SendInviteAfterLoad) {
                                SendPuzzle();
                            }
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Unhooks itself so a reused brush cannot raise the load event twice. A video that fails
        /// to open gives back the earlier brush, as a failed image does, and cancels a deferred send.
        /// </summary>
        private void VideoPuzzleBrush_OpenVideoCompleted(object sender, AsyncCompletedEventArgs e) {
            (sender as VideoPuzzleBrush).OpenVideoCompleted -= new AsyncCompletedEventHandler(VideoPuzzleBrush_OpenVideoCompleted);
            if (e.Error != null) {
                _PuzzleBrush = CustomPuzzle.PuzzleBrush;
                SendInviteAfterLoad = false;
                System.Windows.MessageBox.Show("The video cannot be opened. Please try opening a different file.", "JallaRia", MessageBoxButton.OK);
                return;
            }
            CustomPuzzle.PuzzleBrush = _PuzzleBrush;
            if (ImageLoaded != null) {
                ImageLoaded(this, EventArgs.Empty);
            }
            if (SendInviteAfterLoad) {
                SendPuzzle();
            }
        }



        public IPuzzleBrush PuzzleBrush {
            get {
                return CustomPuzzle.PuzzleBrush;
            }
        }
        /// <summary>
        /// True as soon as a brush has been assigned, including a video that is still opening.
        /// </summary>
        public bool IsImageLoaded { get { return _PuzzleBrush != null; } }

        /// <summary>
        /// With nothing loaded, it asks for a file first and flags the send to happen after
        /// loading; the flag is cleared if the load fails or is cancelled, and kept while a video
        /// is still opening.
        /// </summary>
        private void ButtonSendToFriend_Click(object sender, RoutedEventArgs e) {
            if (!IsImageLoaded) {
                SendInviteAfterLoad = true;
                if (!LoadImage() && !IsImageLoaded) {
                    SendInviteAfterLoad = false;
                    return;
                }
            }
            else {
                SendPuzzle();
            }
        }
        /// <summary>
        /// Clears SendInviteAfterLoad first so a later load does not open a second overlay. It then
        /// builds the overlay from _PuzzleBrush and adds it to the root visual, which must be a
        /// Grid or the cast throws.
        /// </summary>
        private void SendPuzzle() {
            Tracker.Current.Track("CustomImage", "Send", "");
            SendInviteAfterLoad = false;
            SendInvite = new SendInvite(_PuzzleBrush);
            SendInvite.Filename = Filename;
            SendInvite.Close += new EventHandler(SendInvite_Close);
            SendInvite.SharePuzzle += new EventHandler<InnerSendInvite.PuzzleReadyEventArgs>(SendInvite_SharePuzzle);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(SendInvite);
        }
        bool SendInviteAfterLoad = false;
        SendInvite SendInvite;

        public event EventHandler<SharePuzzleEventArgs> SharePuzzle;
        /// <summary>
        /// Forwards the id, count and preview flag with this control as sender, then tears the
        /// overlay down the same way a close does.
        /// </summary>
        private void SendInvite_SharePuzzle(object sender, InnerSendInvite.PuzzleReadyEventArgs e) {
            if (SharePuzzle != null) {
                SharePuzzle(this, new SharePuzzleEventArgs { PuzzleId = e.PuzzleId, Count = e.Count, HidePreview = e.HidePreview });
            }
            SendInvite_Close(sender, EventArgs.Empty);
        }
        /// <summary>
        /// Unsubscribes both handlers before removing the overlay and dropping the reference.
        /// Removing with a new delegate works because delegates to the same method and target
        /// compare equal.
        /// </summary>
        private void SendInvite_Close(object sender, EventArgs e) {
            SendInvite.SharePuzzle -= new EventHandler<InnerSendInvite.PuzzleReadyEventArgs>(SendInvite_SharePuzzle);
            SendInvite.Close -= new EventHandler(SendInvite_Close);

            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(SendInvite);
            SendInvite = null;
        }
    }
}
