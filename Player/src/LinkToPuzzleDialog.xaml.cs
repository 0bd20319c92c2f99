using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Player
{
    public partial class LinkToPuzzleDialog : UserControl
    {
        /// <summary>
        /// Passes the URL and preview URL straight on to the embedded LinkToPuzzle control.
        /// </summary>
        public void Init (string Url, string PreviewUrl)
        {
            LinkToPuzzle.Init(Url, PreviewUrl);
        }

        public LinkToPuzzleDialog()
        {
            InitializeComponent();
        }
        public event EventHandler Close;

        /// <summary>
        /// The dialog does not remove itself; the owner handles Close.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close!=null) Close(this, EventArgs.Empty);
        }
    }
}
