/*
 * Wraps the inner SendEmail form. Its properties pass straight through to that element, and Close
 * is raised both on Cancel and when the form reports a successful send.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ServiceModel;
using PuzzleEngine;
using SimplePlayer;

namespace Player
{
    public partial class SendEmailDialog : UserControl
    {
        public event EventHandler Close;

        public SendEmailDialog()
        {
            InitializeComponent();
        }

        public string PuzzleId
        {
            // SendEmail here is the child element, not the type, since PuzzleId is an instance
            // member.
            get { return SendEmail.PuzzleId; }
            set { SendEmail.PuzzleId = value; }
        }

        public int Count
        {
            get { return SendEmail.Count; }
            set { SendEmail.Count = value; }
        }

        public bool HidePreview
        {
            get { return SendEmail.HidePreview; }
            set { SendEmail.HidePreview = value; }
        }

        public string Url
        {
            get { return SendEmail.Url; }
            set { SendEmail.Url = value; }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null) {
                Close(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The inner form raises Close only after the service reports success, so this dialog
        /// closes on success or cancel alone.
        /// </summary>
        private void SendEmail_Close(object sender, EventArgs e)
        {
            if (Close != null) {
                Close(this, EventArgs.Empty);
            }
        }
    }
}
