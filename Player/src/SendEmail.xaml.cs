/*
 * Email form that sends a puzzle link through the PuzzleStoreClient service. A click puts a
 * progress panel on the root grid and starts the asynchronous call. The completion handler removes
 * that panel and then either raises Close or shows an error. PuzzleId, Count and HidePreview are
 * read when the send starts, so they must be set before the click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using JallaRia.Proxy.PuzzleServices;
using SimplePlayer;

namespace Player
{
    public partial class SendEmail : UserControl
    {
        public event EventHandler Close;
        /// <summary>
        /// Holds the panel shown during a send so the completion handler can remove that same
        /// instance.
        /// </summary>
        ProgressPanel ProgressPanel;

        public SendEmail()
        {
            InitializeComponent();
        }

        public string PuzzleId;
        public int Count;

        private void SendEmail_Click(object sender, RoutedEventArgs e)
        {
            Grid content = (Grid)Application.Current.RootVisual;
            ProgressPanel = new ProgressPanel("Sending Email...", true);
            content.Children.Add(ProgressPanel);

            PuzzleStoreClient service = new PuzzleStoreClient();
            // A new client is made per click, and the handler is attached before the async call
            // starts so completion is not missed.
            service.EmailPuzzleCompleted += new EventHandler<EmailPuzzleCompletedEventArgs>(Service_EmailPuzzleCompleted);
            service.EmailPuzzleAsync(PuzzleId, Count, TextName.Text, TextEmails.Text, HidePreview);
        }

        /// <summary>
        /// Always removes the progress panel first. On success Close is raised; on a false result
        /// or a failed call the dialog stays open so the user can correct the addresses or retry.
        /// </summary>
        private void Service_EmailPuzzleCompleted(object sender, EmailPuzzleCompletedEventArgs e)
        {
            Grid content = (Grid)Application.Current.RootVisual;
            content.Children.Remove(ProgressPanel);
            ProgressPanel = null;

            if (e.Error == null && e.Result) 
            {
                if (Close != null) {
                    Close(this, EventArgs.Empty);
                }
            }
            else {
                // Fully qualified because, inside namespace Player, the plain name MessageBox
                // means the Player control.
                System.Windows.MessageBox.Show("Unable to send email. Please make sure you've entered a valid email address and try again.", "JallaRia", MessageBoxButton.OK);
            }
        }

        private string _Url;
        public string Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                // The address is only displayed in TextUrl; it is not among the values sent to the
                // service.
                TextUrl.Text = _Url;
            }
        }

        public bool HidePreview;
    }
}
