/*
 * Share panel that re-raises each of its four button clicks as a public event with itself as
 * sender, and pushes assigned share addresses into its link elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Player
{
    public partial class InnerSharePuzzle : UserControl
    {
        public event RoutedEventHandler Facebook;
        public event RoutedEventHandler Twitter;
        public event RoutedEventHandler Email;
        public event RoutedEventHandler Link;

        public InnerSharePuzzle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raising only when a handler is attached avoids a NullReferenceException; the incoming
        /// RoutedEventArgs are passed on unchanged.
        /// </summary>
        private void EmailThis_Click(object sender, RoutedEventArgs e)
        {
            if (Email != null) {
                Email(this, e);
            }
        }

        private void LinkThis_Click(object sender, RoutedEventArgs e)
        {
            if (Link != null) {
                Link(this, e);
            }
        }

        private void FacebookThis_Click(object sender, RoutedEventArgs e)
        {
            if (Facebook != null) {
                Facebook(this, e);
            }
        }

        private void TweetThis_Click(object sender, RoutedEventArgs e)
        {
            if (Twitter != null) {
                Twitter(this, e);
            }
        }

        private System.Uri _FacebookUrl;
        public System.Uri FacebookUrl
        {
            get { return _FacebookUrl; }
            // The same Uri goes to both FacebookThis and FacebookThis2, so the two elements always
            // point at one address; TweetUrl does the same for its pair.
            set { 
                _FacebookUrl = value;
                FacebookThis.NavigateUri = _FacebookUrl;
                FacebookThis2.NavigateUri = _FacebookUrl;
            }
        }

        private System.Uri _TweetUrl;
        public System.Uri TweetUrl
        {
            get { return _TweetUrl; }
            set {
                _TweetUrl = value;
                TweetThis.NavigateUri = _TweetUrl;
                TweetThis2.NavigateUri = _TweetUrl;
            }
        }

        private System.Uri _PreviewUrl;
        public System.Uri PreviewUrl
        {
            get { return _PreviewUrl; }
            set {
                // Only the single LinkUrl element receives the preview address.
                _PreviewUrl = value;
                LinkUrl.NavigateUri = _PreviewUrl;
            }
        }
    }
}
