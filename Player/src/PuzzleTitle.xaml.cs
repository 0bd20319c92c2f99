/*
 * Runs a title and description entry form that shows bracketed placeholder text in each empty box
 * and reports the OK and Cancel buttons through the Go and Cancel events. The focus handlers
 * remove the placeholder when a box is entered and put it back when a box is left empty. The Title
 * and Description properties hide the placeholder by returning an empty string, so listeners read
 * them after Go fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Player
{
    public partial class PuzzleTitle : UserControl
    {
        private const string DefaultTitle = "[Enter a title for your puzzle here]";
        private const string DefaultDescription = "[Enter a description of your puzzle here]";

        public event EventHandler Cancel;
        public event EventHandler Go;

        public PuzzleTitle()
        {
            InitializeComponent();
            TextTitle.Text = DefaultTitle;
            TextDescription.Text = DefaultDescription;
        }

        /// <summary>
        /// Only an exact placeholder match is cleared, so text the user already typed survives
        /// refocusing.
        /// </summary>
        private void TextTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            if (TextTitle.Text == DefaultTitle)
            {
                TextTitle.Text = "";
            }
        }

        private void TextDescription_GotFocus(object sender, RoutedEventArgs e)
        {
            if (TextDescription.Text == DefaultDescription)
            {
                TextDescription.Text = "";
            }
        }

        /// <summary>
        /// Go carries no data; listeners read Title and Description, either of which may be an
        /// empty string.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (Go != null)
            {
                Go(this, EventArgs.Empty);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }
        }

        public string Title
        {
            get
            {
                // Text typed to match the placeholder exactly is also reported as an empty string.
                if (TextTitle.Text == PuzzleTitle.DefaultTitle)
                {
                    return "";
                }
                else
                {
                    return TextTitle.Text;
                }
            }
        }

        public string Description
        {
            get
            {
                if (TextDescription.Text == PuzzleTitle.DefaultDescription)
                {
                    return "";
                }
                else
                {
                    return TextDescription.Text;
                }
            }
        }

        private void TextTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only a fully empty box gets the placeholder back; whitespace-only text is kept as
            // entered text.
            if (TextTitle.Text == "")
            {
                TextTitle.Text = DefaultTitle;
            }
        }

        private void TextDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            if (TextDescription.Text == "")
            {
                TextDescription.Text = DefaultDescription;
            }
        }
    }
}
