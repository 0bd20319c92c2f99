/*
 * Simple dialog whose Text reads and writes the Label's text and whose close button raises Close.
 * Inside namespace Player this type hides System.Windows.MessageBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Player
{
    public partial class MessageBox : UserControl
    {
        public event EventHandler Close;

        public MessageBox()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null) {
                Close(this, EventArgs.Empty);
            }
        }
    }
}
