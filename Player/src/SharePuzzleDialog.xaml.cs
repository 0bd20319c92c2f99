/*
 * A share dialog control that turns each of its click handlers into a public event for the hosting
 * code, and exposes three URLs that it passes straight through to the nested InnerSharePuzzle
 * element. Cancel raises Close with empty arguments, while the four share handlers forward the
 * original routed arguments with the dialog as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace Player
{
    public partial class SharePuzzleDialog : UserControl
    {
        public SharePuzzleDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each raise is guarded by a null check because invoking an event with no subscribers
        /// would throw NullReferenceException.
        /// </summary>
        public event EventHandler Close;
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null)
                Close(this, EventArgs.Empty);
        }

        public event RoutedEventHandler Facebook;
        public event RoutedEventHandler Twitter;
        public event RoutedEventHandler Email;

        public event RoutedEventHandler Link;

        private void EmailThis_Click(object sender, RoutedEventArgs e)
        {
            if (Email != null)
                Email(this, e);
        }

        private void LinkThis_Click(object sender, RoutedEventArgs e)
        {
            if (Link != null)
                Link(this, e);
        }

        private void FacebookThis_Click(object sender, RoutedEventArgs e)
        {
            if (Facebook != null)
                Facebook(this, e);
        }

        private void TweetThis_Click(object sender, RoutedEventArgs e)
        {
            if (Twitter != null)
                Twitter(this, e);
        }

        /// <summary>
        /// These properties keep no value of their own; reads and writes go straight to
        /// InnerSharePuzzle, so its values are the dialog's values.
        /// </summary>
        public Uri FacebookUrl
        {
            get
            {
                return InnerSharePuzzle.FacebookUrl;
            }
            set
            {
                InnerSharePuzzle.FacebookUrl =  value;
            }
        }

        public Uri TweetUrl
        {
            get
            {
                return InnerSharePuzzle.TweetUrl;
            }
            set
            {
                InnerSharePuzzle.TweetUrl =  value;
            }
        }

        public Uri PreviewUrl 
        {
            get
            {
                return InnerSharePuzzle.PreviewUrl;
            }
            set 
            {
                InnerSharePuzzle.PreviewUrl =  value;
            }
            }

    }
}
