/*
 * Holds a puzzle's id, piece count and preview flag, derives its share URL and drives the sharing
 * dialogs. A package built with the parameterless constructor has no URL. ReadyPuzzleAsync then
 * shows a SharePuzzle overlay: its PuzzleReady fills in the id, count, flag and URL before
 * PuzzleReady is raised here, while its Close raises PuzzleNotReady instead. Once a URL exists,
 * ShowShareDialog or PopulateSharePuzzle wire email, link, Facebook and Twitter actions. Each
 * action is tracked, and the email and link actions open their own dialog on the root Grid, which
 * that dialog's Close handler removes again.
 */
namespace Player {
    using System;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Media.Animation;

    public class SharePackage {
        private bool _HidePreview = false;
        private int _Count;
        private string _PuzzleId;
        private string _PuzzleUrl;
        /// <summary>
        /// Leaves every string field null, so IsReadyToShare is false and the URL-based methods
        /// would throw until ReadyPuzzleAsync succeeds.
        /// </summary>
        public SharePackage() {
            
        }
        public SharePackage(string PuzzleId, int Count, bool HidePreview) {
            _Count = Count;
            _HidePreview = HidePreview;
            _PuzzleId = PuzzleId;
            // Only five-character ids put the count in the URL, and only when it differs from 12.
            // A five-character id with count 24 adds a count parameter, but with count 12 it does
            // not; ids of other lengths never carry one. A null PuzzleId throws here.
            if (PuzzleId.Length == 5) {
                if (Count == 12) {
                    _PuzzleUrl = GetPuzzleUrl(PuzzleId, null);
                } else {
                    _PuzzleUrl = GetPuzzleUrl(PuzzleId, Count);
                }
            } else {
                _PuzzleUrl = GetPuzzleUrl(PuzzleId, null);
            }
        }
        public string PuzzleId { get { return _PuzzleId; } }
        public string PuzzleUrl { get { return _PuzzleUrl; } }
        /// <summary>
        /// True once a URL has been derived, either by the full constructor or after PuzzleReady.
        /// </summary>
        public bool IsReadyToShare() {
            return (PuzzleUrl != null);
        }
        public string GetPreviewUrl() {
            // The id length picks the storage host, five characters for one host and any other
            // length for the other, and the id becomes the file name.
            return "http://" + ((_PuzzleId.Length == 5) ? "stockpuzzles" : "custompuzzles") +
                   ".storage.example/preview/" + _PuzzleId + ".jpg";
        }
        private static string GetPuzzleUrl(string PuzzleId, int? Count) {
            string url = "http://puzzles.example/?puzzle=" + PuzzleId;
            // A null count leaves the query with only the puzzle id; a value is appended in
            // decimal.
            if (Count != null) {
                url += "&count=" + Count;
            }
            return url;
        }
        public event EventHandler PuzzleNotReady;
        public event EventHandler PuzzleReady;

        /// <summary>
        /// Shows the overlay that prepares the puzzle; the outcome arrives through
        /// SharePuzzle_PuzzleReady or SharePuzzle_Close. _PuzzleId is still null here when the
        /// parameterless constructor was used.
        /// </summary>
        public void ReadyPuzzleAsync(PuzzleEngine.IPuzzleBrush PuzzleBrush, int Count, string Filename) {
            SharePuzzle = new SharePuzzle(PuzzleBrush);
            SharePuzzle.Close += new EventHandler(SharePuzzle_Close);
            SharePuzzle.PuzzleReady += new EventHandler<InnerSendInvite.PuzzleReadyEventArgs>(SharePuzzle_PuzzleReady);
            SharePuzzle.Filename = Filename;
            SharePuzzle.TotalPieces = Count;
            SharePuzzle.PuzzleId = _PuzzleId;
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(SharePuzzle);
            _Count = Count;
        }

        /// <summary>
        /// Detaches and removes the overlay before taking its results, so a second event from it
        /// cannot reach this package. The URL is built without a count whatever e.Count is, unlike
        /// the five-character rule in the constructor.
        /// </summary>
        private void SharePuzzle_PuzzleReady(object sender, InnerSendInvite.PuzzleReadyEventArgs e) {
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(SharePuzzle);
            SharePuzzle.PuzzleReady -= new EventHandler<InnerSendInvite.PuzzleReadyEventArgs>(SharePuzzle_PuzzleReady);
            SharePuzzle.Close -= new EventHandler(SharePuzzle_Close);
            SharePuzzle = null;
            _Count = e.Count;
            _HidePreview = e.HidePreview;
            _PuzzleId = e.PuzzleId;
            _PuzzleUrl = GetPuzzleUrl(_PuzzleId, null);
            if (PuzzleReady != null) {
                PuzzleReady(this, EventArgs.Empty);
            }
        }

        SharePuzzle SharePuzzle;
        /// <summary>
        /// Cleans up like the ready path but changes no state, so IsReadyToShare keeps its earlier
        /// value and listeners learn the outcome from PuzzleNotReady.
        /// </summary>
        private void SharePuzzle_Close(object sender, EventArgs e) {
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(SharePuzzle);
            SharePuzzle.PuzzleReady -= new EventHandler<InnerSendInvite.PuzzleReadyEventArgs>(SharePuzzle_PuzzleReady);
            SharePuzzle.Close -= new EventHandler(SharePuzzle_Close);
            SharePuzzle = null;
            if (PuzzleNotReady != null) {
                PuzzleNotReady(this, EventArgs.Empty);
            }
        }

        public Uri GetTwitterUrl() {
            // The whole status text, URL included, is percent-encoded as one query value.
            return new Uri("http://twitter.com/home?status=" +
                                 Helper.URLEncode("Here is a cool puzzle on @JallaRia! " + PuzzleUrl));
        }

        public Uri GetFacebookUrl() {
            // Only the URL is encoded; the title is appended as written.
            return new Uri("http://www.facebook.com/share.php?u=" +
                                 Helper.URLEncode(PuzzleUrl) + "&t=" +
                                 "Here is a cool puzzle!");
        }

        /// <summary>
        /// Wires an embedded share panel with the same tracking and dialog actions as
        /// ShowShareDialog. PuzzleUrl must be set first, since new Uri with null throws.
        /// </summary>
        public void PopulateSharePuzzle(InnerSharePuzzle SharePuzzle) {
            SharePuzzle.Email += new RoutedEventHandler(SharePuzzle_Email);
            SharePuzzle.Link += new RoutedEventHandler(SharePuzzle_Link);
            SharePuzzle.Facebook += new RoutedEventHandler(SharePuzzleDialog_Facebook);
            SharePuzzle.Twitter += new RoutedEventHandler(SharePuzzleDialog_Twitter);
            SharePuzzle.FacebookUrl = GetFacebookUrl();
            SharePuzzle.TweetUrl = GetTwitterUrl();
            SharePuzzle.PreviewUrl = new Uri(PuzzleUrl);
        }

        /// <summary>
        /// Each call creates a fresh dialog; SharePuzzleDialog_Close removes it along with every
        /// handler added here.
        /// </summary>
        public void ShowShareDialog() {
            SharePuzzleDialog sharePuzzleDialog = new SharePuzzleDialog();
            sharePuzzleDialog.Close += new EventHandler(SharePuzzleDialog_Close);
            sharePuzzleDialog.Email += new RoutedEventHandler(SharePuzzleDialog_Email);
            sharePuzzleDialog.Link += new RoutedEventHandler(SharePuzzleDialog_Link);
            sharePuzzleDialog.Facebook += new RoutedEventHandler(SharePuzzleDialog_Facebook);
            sharePuzzleDialog.Twitter += new RoutedEventHandler(SharePuzzleDialog_Twitter);
            sharePuzzleDialog.FacebookUrl = GetFacebookUrl();
            sharePuzzleDialog.TweetUrl = GetTwitterUrl();
            sharePuzzleDialog.PreviewUrl = new Uri(PuzzleUrl);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(sharePuzzleDialog);
        }

        private void SharePuzzleDialog_Twitter(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Twitter", "");
        }

        private void SharePuzzleDialog_Facebook(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Facebook", "");
        }

        private void SharePuzzle_Email(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Email", "");
            EmailThisGo();
        }

        private void SharePuzzleDialog_Email(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Email", "");
            EmailThisGo();
        }
        
        /// <summary>
        /// Passes the package's current URL, id, count and preview flag to the dialog.
        /// </summary>
        public void EmailThisGo() {
            SendEmailDialog sendEmailDialog = new SendEmailDialog();
            sendEmailDialog.Url = PuzzleUrl;
            sendEmailDialog.PuzzleId = PuzzleId;
            sendEmailDialog.Count = _Count;
            sendEmailDialog.HidePreview = _HidePreview;
            sendEmailDialog.Close += new EventHandler(EmailDialog_Close);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(sendEmailDialog);
        }

        private void EmailDialog_Close(object sender, 
                                       EventArgs e) {
            // Uses the sender rather than a field, so several email dialogs can be open at once
            // and each removes only itself.
            var emailDialog = (SendEmailDialog)sender;
            emailDialog.Close -= new EventHandler(EmailDialog_Close);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(emailDialog);
        }

        public void LinkThisGo() {
            LinkToPuzzleDialog linkToPuzzleDialog = new LinkToPuzzleDialog();
            // The link dialog receives both the share URL and the preview image URL.
            linkToPuzzleDialog.Init(PuzzleUrl, GetPreviewUrl());
            linkToPuzzleDialog.Close += new EventHandler(LinkDialog_Close);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Add(linkToPuzzleDialog);
        }
        private void LinkDialog_Close(object sender,
                                      EventArgs e) {
            var linkToPuzzleDialog = (LinkToPuzzleDialog)sender;
            linkToPuzzleDialog.Close -= new EventHandler(LinkDialog_Close);
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(linkToPuzzleDialog);
        }

        private void SharePuzzle_Link(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Link", "");
            LinkThisGo();
        }

        private void SharePuzzleDialog_Link(object sender, RoutedEventArgs e) {
            Tracker.Current.Track("ShareOptions", "Link", "");
            LinkThisGo();
        }

        /// <summary>
        /// Removes the dialog from the root Grid and unsubscribes all five handlers that
        /// ShowShareDialog attached.
        /// </summary>
        private void SharePuzzleDialog_Close(object sender, System.EventArgs e) {
            SharePuzzleDialog sharePuzzleDialog = (SharePuzzleDialog)sender;
            var rootVisual = (Grid)Application.Current.RootVisual;
            rootVisual.Children.Remove(sharePuzzleDialog);
            sharePuzzleDialog.Facebook -= new RoutedEventHandler(SharePuzzleDialog_Facebook);
            sharePuzzleDialog.Twitter -= new RoutedEventHandler(SharePuzzleDialog_Twitter);
            sharePuzzleDialog.Email -= new RoutedEventHandler(SharePuzzleDialog_Email);
            sharePuzzleDialog.Link -= new RoutedEventHandler(SharePuzzleDialog_Link);
            sharePuzzleDialog.Close -= new EventHandler(SharePuzzleDialog_Close);
            sharePuzzleDialog = null;
        }
    }
}
