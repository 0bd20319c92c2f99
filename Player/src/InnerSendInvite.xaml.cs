/*
 * A control for setting up a puzzle invite: the user picks a piece count, sees a preview piece,
 * agrees to terms and then sends. SendCustomPuzzle only opens a title dialog. Its Go handler takes
 * one of three paths: resend an existing PuzzleId, send a stock image by Filename, or POST the
 * image bytes plus a JPEG of the preview to an upload handler. Every success path ends in
 * FinishPuzzleReady, which raises PuzzleReady; failures end in FailPuzzleReady. Overlays are added
 * to and removed from the root Grid, and the ProgressPanel field is shared by the preview and send
 * flows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using FaceBook;
using PuzzleEngine;
using JallaRia.Proxy.PuzzleServices;
using SimplePlayer;

namespace Player
{
    public partial class InnerSendInvite : UserControl
    {
        /// <summary>
        /// Starts at 12, the first list entry. The TotalPieces setter, a list selection or the
        /// custom-count dialog changes it.
        /// </summary>
        int _TotalPieces = 12;

        public InnerSendInvite()
        {
            InitializeComponent();
            // Each entry is a KeyValuePair of count and label; TotalPieces and
            // PieceCount_SelectionChanged cast the items back to that type.
            foreach (int count in new[] { 12, 24, 48, 96, 150 })
            {
                PieceCount.Items.Add(new KeyValuePair<int, string>(count, count + " pieces"));
            }
            // Key 0 marks the custom entry. Any key that is not above 0 opens the CustomPieces
            // dialog, and the TotalPieces setter selects this last entry for counts that are not
            // in the list.
            PieceCount.Items.Add(new KeyValuePair<int, string>(0, "Custom..."));
        }

        /// <summary>
        /// Payload of PuzzleReady, filled in by FinishPuzzleReady.
        /// </summary>
        public class PuzzleReadyEventArgs : RoutedEventArgs
        {
            public IPuzzleBrush PuzzleBrush;
            public string PuzzleId;
            public bool HidePreview;
            public int Count;
        }

        public event EventHandler<PuzzleReadyEventArgs> PuzzleReady;
        public event EventHandler CanProceedChanged;

        /// <summary>
        /// Holds only the panel most recently shown; UpdatePreview and the Go handler each assign a
        /// new one, and each completion handler removes whatever panel the field holds at that
        /// moment.
        /// </summary>
        ProgressPanel ProgressPanel;

        IPuzzleBrush _PuzzleBrush;
        public IPuzzleBrush PuzzleBrush
        {
            get { return _PuzzleBrush; }
            // Setting the brush starts an asynchronous rebuild of the preview piece at once.
            set
            {
                _PuzzleBrush = value;
                UpdatePreview();
            }
        }

        private void UpdatePreview()
        {
            // Expects the application root to be a Grid, because every overlay in this control is
            // added as its child.
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            ProgressPanel = new ProgressPanel("Creating Puzzle...", true) { };
            rootVisual.Children.Add(ProgressPanel);
            FacePicker facePicker = new FacePicker();
            facePicker.GetFacePieceCompleted += new FacePicker.GetFacePieceCompletedEventHandler(facePicker_GetFacePieceCompleted);
            facePicker.GetFacePieceAsync(_PuzzleBrush, null);
        }

        /// <summary>
        /// Detaches itself from the one-off FacePicker, removes the progress panel and replaces the
        /// preview with the returned piece.
        /// </summary>
        void facePicker_GetFacePieceCompleted(object sender, FacePicker.GetFacePieceCompletedEventArgs e)
        {
            ((FacePicker)sender).GetFacePieceCompleted -= new FacePicker.GetFacePieceCompletedEventHandler(facePicker_GetFacePieceCompleted);
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(ProgressPanel);
            ProgressPanel = null;

            PictureBox.Children.Clear();
            InteractivePieceBase p=e.Result;
            // The piece is tilted by -15 degrees; the negative top and bottom margins let it
            // overlap the box edges.
            p.Angle = -15;
            p.Margin = new Thickness(8, -16, 8, -16);
            PictureBox.Children.Add(p);
            // Forces layout now, so the new piece has its size and position before GetPreview or
            // the save button renders PictureBox.
            PictureBox.UpdateLayout();
        }

        public void Reset()
        {
            AgreeToTerms.IsChecked = false;
        }

        int OriginalPieceCount;
        public int TotalPieces 
        {
            get { return _TotalPieces; }
            set
            {
                // The item lookup compares boxed KeyValuePair keys, so FirstOrDefault gives null
                // when no entry matches.
                OriginalPieceCount = value;
                _TotalPieces = value;
                object item = PieceCount.Items.FirstOrDefault(o => ((KeyValuePair<int, string>)o).Key == value);
                // The handler is detached so this programmatic selection neither overwrites
                // _TotalPieces nor opens the dialog. For example, a value of 30 selects
                // "Custom..." while _TotalPieces stays 30; 48 selects "48 pieces".
                PieceCount.SelectionChanged -= new SelectionChangedEventHandler(PieceCount_SelectionChanged);
                if (item != null)
                {
                    PieceCount.SelectedItem = item;
                }
                else
                {
                    PieceCount.SelectedIndex = PieceCount.Items.Count - 1;
                }
                PieceCount.SelectionChanged += new SelectionChangedEventHandler(PieceCount_SelectionChanged);
            }
        }

        ImageSource _Photo;
        public ImageSource Photo
        {
            get { return _Photo; }
            set { _Photo = value; }
        }

        /// <summary>
        /// Settings of the last upload. The Go handler compares them with the current ones to skip
        /// a repeat upload, and FailPuzzleReady clears the stream so the next attempt uploads
        /// again.
        /// </summary>
        string CachedPuzzleId;
        int CachedPieces;
        Stream CachedImageStream;
        bool CachedHidePreview;
        bool CachedPublic;
        string CachedTitle;
        string CachedDescription;

        public event EventHandler SendCustomPuzzleStarted;

        /// <summary>
        /// The caller sets these to choose the send path: PuzzleId wins, then ImageUri, and
        /// otherwise the brush image is uploaded. Filename is sent on the stock and upload paths.
        /// </summary>
        public string Filename;
        public Uri ImageUri;
        public string PuzzleId;
        PuzzleStoreClient Service;
        public void SendCustomPuzzle()
        {
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            PuzzleTitle dlg = new PuzzleTitle();
            dlg.Cancel += new EventHandler(PuzzleTitleDialog_Cancel);
            dlg.Go += new EventHandler(PuzzleTitleDialog_Go);
            rootVisual.Children.Add(dlg);
        }

        void PuzzleTitleDialog_Go(object sender, EventArgs e)
        {
            // Detaches both handlers and removes the dialog before anything is sent; the title and
            // description are read from it further down.
            PuzzleTitle PuzzleTitleDialog = sender as PuzzleTitle;
            PuzzleTitleDialog.Go -= new EventHandler(PuzzleTitleDialog_Go);
            PuzzleTitleDialog.Cancel -= new EventHandler(PuzzleTitleDialog_Cancel);
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(PuzzleTitleDialog);
            // Raised before any network work starts.
            if (SendCustomPuzzleStarted != null) SendCustomPuzzleStarted(this, EventArgs.Empty);
            ProgressPanel = new ProgressPanel("Uploading Image...", true);
            rootVisual.Children.Add(ProgressPanel);
            if (PuzzleId != null)
            {
                Service = new PuzzleStoreClient();
                Service.ReSendPuzzleCompleted += new EventHandler<ReSendPuzzleCompletedEventArgs>(Service_ReSendPuzzleCompleted);
                // The service takes a show-preview flag, so the checkbox value is inverted.
                Service.ReSendPuzzleAsync(PuzzleId, TotalPieces, !HidePreview.IsChecked.Value);
            }
            else if (ImageUri != null)
            {
                Service = new PuzzleStoreClient();
                Service.SendStockPuzzleCompleted += new EventHandler<SendStockPuzzleCompletedEventArgs>(Service_SendStockPuzzleCompleted);
                // ImageUri only selects this path; the service receives Filename.
                Service.SendStockPuzzleAsync(Filename, TotalPieces, !HidePreview.IsChecked.Value);
            }
            else
            {
                // The cache test compares stream references, so it only matches while the brush
                // returns the same stream object.
                Stream s = _PuzzleBrush.GetOriginalStream();
                if (CachedImageStream == s && CachedPieces == TotalPieces && CachedHidePreview == HidePreview.IsChecked && CachedPublic == PublicPuzzle.IsChecked && CachedTitle == PuzzleTitleDialog.Title && CachedDescription == PuzzleTitleDialog.Description)
                {
                    // Nothing goes over the network here; FinishPuzzleReady still removes the
                    // panel that was just shown and reuses the earlier id.
                    FinishPuzzleReady(CachedPuzzleId);
                }
                else
                {
                    // The settings are recorded before the upload starts.
                    CachedImageStream = s;
                    CachedPieces = TotalPieces;
                    CachedHidePreview = HidePreview.IsChecked.Value;
                    CachedPublic = PublicPuzzle.IsChecked.Value;
                    CachedTitle = PuzzleTitleDialog.Title;
                    CachedDescription = PuzzleTitleDialog.Description;

                    s.Position = 0;
                    // The length minus 1 plus 1 gives a buffer of exactly s.Length bytes.
                    // Convert.ToInt32 throws for a stream longer than int.MaxValue.
                    Byte[] sBytes = new byte[Convert.ToInt32(s.Length - 1) + 1];
                    s.Read(sBytes, 0, Convert.ToInt32(s.Length));
                    // Runs here, on the UI thread, because it renders PictureBox.
                    byte[] PreviewBytes = GetPreview();
                    // previewOffset tells the server where the image ends. For example, a
                    // 200000-byte image plus a 15000-byte preview gives a 215000-byte body in
                    // which the preview starts at offset 200000.
                    long ImageSize = s.Length;
                    // Booleans are sent as 0 or 1, and the free text is URL-encoded.
                    Uri uri = new Uri("http://puzzles.example/UploadPuzzle.ashx/?filename=" + 
                        HttpUtility.UrlEncode(Filename) + "&pieces=" + TotalPieces + 
                        "&showpreview=" + Convert.ToInt32(!HidePreview.IsChecked.Value) +
                        "&previewOffset=" + ImageSize +
                        "&public=" + Convert.ToInt32(PublicPuzzle.IsChecked.Value) +
                        "&title=" + HttpUtility.UrlEncode(PuzzleTitleDialog.Title) +
                        "&description=" + HttpUtility.UrlEncode(PuzzleTitleDialog.Description));

                    HttpWebRequest _HttpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                    _HttpWebRequest.Method = "POST";

                    // The body is the original image bytes followed at once by the JPEG preview,
                    // with no separator.
                    byte[] content = new byte[sBytes.Length + PreviewBytes.Length];
                    Array.Copy(sBytes, content, sBytes.Length);
                    Array.Copy(PreviewBytes, 0, content, sBytes.Length, PreviewBytes.Length);

                    // Continues in WriteCallback on a background thread; the request and the body
                    // travel together as an object array.
                    _HttpWebRequest.BeginGetRequestStream(new AsyncCallback(WriteCallback), new object[] { _HttpWebRequest, content });
                }
            }
            // Tracked on all three paths when the send starts, not when it finishes; the label is
            // the count and the hide flag, for example "48, 1".
            Tracker.Current.Track("SendInvite", "Send", TotalPieces.ToString() + ", " + Convert.ToInt32(HidePreview.IsChecked.Value).ToString());
        }

        /// <summary>
        /// Cancel only tears the dialog down; nothing is sent and SendCustomPuzzleStarted is not
        /// raised.
        /// </summary>
        void PuzzleTitleDialog_Cancel(object sender, EventArgs e)
        {
            PuzzleTitle PuzzleTitleDialog = sender as PuzzleTitle;
            PuzzleTitleDialog.Go -= new EventHandler(PuzzleTitleDialog_Go);
            PuzzleTitleDialog.Cancel -= new EventHandler(PuzzleTitleDialog_Cancel);
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(PuzzleTitleDialog);
        }

        private byte[] GetPreview()
        {
            // JPEG has no transparency, so a white background goes behind the piece for the
            // capture. Afterwards it is set to Transparent, not back to the previous brush.
            PictureBox.Background = new SolidColorBrush(Colors.White);
            WriteableBitmap exportBitmap = new WriteableBitmap(PictureBox, new TranslateTransform());
            PictureBox.Background = new SolidColorBrush(Colors.Transparent);

            // Encoding writableBitmap object to a JPEG stream. 
            using (Stream sPreview = JpgEncoder.Encode(exportBitmap))
            {
                sPreview.Flush();
                // The encoder leaves the position at the end; without the rewind, Read would
                // return no bytes.
                sPreview.Position = 0; // IMPORTANT
                Int32 iLen = Convert.ToInt32(sPreview.Length);
                byte[] bPreview = new byte[iLen];
                sPreview.Read(bPreview, 0, iLen);
                return bPreview;
            }
        }

        /// <summary>
        /// Runs off the UI thread. It writes the whole body, and closing the request stream
        /// completes it before the response is requested.
        /// </summary>
        private void WriteCallback(IAsyncResult asynchronousResult)
        {
            object[] state = (object[])asynchronousResult.AsyncState;
            HttpWebRequest _HttpWebRequest = (HttpWebRequest)state[0];
            byte[] content = (byte[])state[1];
            Stream postStream = _HttpWebRequest.EndGetRequestStream(asynchronousResult);

            postStream.Write(content, 0, content.Length);

            postStream.Flush();
            postStream.Close();

            _HttpWebRequest.BeginGetResponse(new AsyncCallback(ReadCallback), _HttpWebRequest);
        }

        /// <summary>
        /// The whole response body is taken as the new puzzle id. Both outcomes are sent to the UI
        /// thread through the Dispatcher, because they touch visual elements.
        /// </summary>
        private void ReadCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest _HttpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            HttpWebResponse _HttpWebResponse;
            try
            {
                _HttpWebResponse = (HttpWebResponse)_HttpWebRequest.EndGetResponse(asynchronousResult);
            }
            catch (WebException)
            {
                // EndGetResponse throws WebException for network errors and error statuses; these
                // end the send without an id.
                this.Dispatcher.BeginInvoke(new Action(FailPuzzleReady));
                return;
            }

            string PuzzleID;
            using (StreamReader httpWebStreamReader = new StreamReader(_HttpWebResponse.GetResponseStream()))
            {
                PuzzleID = httpWebStreamReader.ReadToEnd();
            }
            this.Dispatcher.BeginInvoke(new Action<string>(FinishPuzzleReady), PuzzleID);
        }

        void Service_ReSendPuzzleCompleted(object sender, ReSendPuzzleCompletedEventArgs e)
        {
            // A failed call has no result to read.
            if (e.Error != null) { FailPuzzleReady(); return; }
            // Only reached when the call succeeded, so e.Result can be read.
            FinishPuzzleReady (e.Result);
        }

        void Service_SendStockPuzzleCompleted(object sender, SendStockPuzzleCompletedEventArgs e)
        {
            // Same rule as the resend handler: an error goes to FailPuzzleReady before e.Result is
            // read.
            if (e.Error != null) { FailPuzzleReady(); return; }
            FinishPuzzleReady(e.Result);
        }

        /// <summary>
        /// End point of a send that failed: the upload is not reused, the progress panel is cleared
        /// and the user is told, so the invite stays open to try again.
        /// </summary>
        private void FailPuzzleReady()
        {
            // A null stream never equals a brush stream, so the next Go handler cannot take the
            // cache shortcut.
            CachedImageStream = null;
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(ProgressPanel);
            ProgressPanel = null;
            System.Windows.MessageBox.Show("Unable to send the puzzle. Please try again.", "JallaRia", MessageBoxButton.OK);
        }

        private void FinishPuzzleReady(string Id)
        {
            // The id is kept for the cache shortcut. This runs on every success path, including
            // the shortcut itself, which stores the same id again.
            CachedPuzzleId = Id;
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(ProgressPanel);
            ProgressPanel = null;
            // Count comes from _TotalPieces, so a custom count from CustomPieces is reported as
            // entered.
            if (PuzzleReady != null) PuzzleReady(this, new PuzzleReadyEventArgs() { PuzzleId = Id, HidePreview=HidePreview.IsChecked.Value, PuzzleBrush=this.PuzzleBrush, Count=_TotalPieces });
        }

        private void ButtonTerms_Click(object sender, RoutedEventArgs e)
        {
            Tracker.Current.Track("SendInvite", "Terms", "");
            // The field keeps the overlay so Terms_Close can remove it and detach the handler.
            Terms = new TermsAndConditions();
            Terms.Close += new RoutedEventHandler(Terms_Close);
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(Terms);
        }

        void Terms_Close(object sender, RoutedEventArgs e)
        {
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(Terms);
            Terms.Close -= new RoutedEventHandler(Terms_Close);
            Terms = null;
        }

        TermsAndConditions Terms;


        public bool CanProceed
        {
            // True only while the box is checked; CanProceedChanged listeners read this again
            // after each change.
            get { return AgreeToTerms.IsChecked.Value; }
        }

        private void AgreeToTerms_Checked(object sender, RoutedEventArgs e)
        {
            if (CanProceedChanged != null) CanProceedChanged(this, EventArgs.Empty);
        }

        private void AgreeToTerms_Unchecked(object sender, RoutedEventArgs e)
        {
            if (CanProceedChanged != null) CanProceedChanged(this, EventArgs.Empty);
        }

        private void CustomPieces_Apply(object sender, CustomPiecesEventArgs e)
        {
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(CustomPieces);
            CustomPieces.Apply -= new EventHandler<CustomPiecesEventArgs>(CustomPieces_Apply);
            CustomPieces.Cancel -= new EventHandler(CustomPieces_Cancel);
            CustomPieces = null;
            // The list keeps showing "Custom..." while _TotalPieces holds the entered count.
            _TotalPieces = e.Count;
        }

        private void CustomPieces_Cancel(object sender, EventArgs e)
        {
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(CustomPieces);
            CustomPieces = null;
            PieceCount.SelectionChanged -= new SelectionChangedEventHandler(PieceCount_SelectionChanged);
            // The handler is detached so that restoring the earlier entry does not run the
            // selection logic again. LastCount is null when the custom entry was the first
            // selection.
            PieceCount.SelectedItem = LastCount;
            PieceCount.SelectionChanged += new SelectionChangedEventHandler(PieceCount_SelectionChanged);
        }

        object LastCount;
        CustomPieces CustomPieces;

        /// <summary>
        /// A count from the list is taken at once; the custom item opens CustomPieces over the app
        /// and keeps the choice before it in LastCount for Cancel.
        /// </summary>
        private void PieceCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            KeyValuePair<int, string> item = (KeyValuePair<int, string>)PieceCount.SelectedItem;
            // For example, choosing "96 pieces" sets _TotalPieces to 96 and opens nothing.
            if (item.Key > 0)
            {
                _TotalPieces = item.Key;
                return;
            }
            // RemovedItems holds the previous entry and is empty on the first selection.
            LastCount = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            CustomPieces = new CustomPieces();
            CustomPieces.Apply += new EventHandler<CustomPiecesEventArgs>(CustomPieces_Apply);
            CustomPieces.Cancel += new EventHandler(CustomPieces_Cancel);
            Grid rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(CustomPieces);
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Requests a new face piece, which replaces the current preview when it arrives.
            UpdatePreview();
        }

        /// <summary>
        /// Uses the same white-background capture as GetPreview but writes it to a file the user
        /// picks; whatever filter is chosen, the bytes written are JpgEncoder output.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "JPEG Image (*.jpg)|*.jpg|PNG Image (*.png)|*.png|All Files (*.*)|*.*";
            sfd.DefaultExt = "jpg";
            // ShowDialog returns a nullable bool, so comparing with true treats both null and
            // false as cancelled.
            if (true == sfd.ShowDialog())
            {
                using (Stream s = sfd.OpenFile())
                {
                    PictureBox.Background = new SolidColorBrush(Colors.White);
                    WriteableBitmap exportBitmap = new WriteableBitmap(PictureBox, new TranslateTransform());
                    PictureBox.Background = new SolidColorBrush(Colors.Transparent);

                    // Encoding writableBitmap object to a JPEG stream. 
                    using (Stream sPreview = JpgEncoder.Encode(exportBitmap))
                    {
                        sPreview.Flush();
                        sPreview.Position = 0; // IMPORTANT
                        Int32 iLen = Convert.ToInt32(sPreview.Length);
                        byte[] bPreview = new byte[iLen];
                        sPreview.Read(bPreview, 0, iLen);
                        s.Write(bPreview, 0, bPreview.Length);
                        s.Flush();
                    }
                }
            }
        }
    }
}
