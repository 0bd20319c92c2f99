/*
 * Shows a hyperlink whose text and target are set through LinkText and Url, and removes itself
 * from its parent when the close button is pressed. Following the link relabels that button.
 */
namespace Player {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class ExternalLink : UserControl {
        public ExternalLink() {
            InitializeComponent();
        }
        private string _LinkText;
        public string LinkText {
            get {
                return _LinkText;
            }
            set {
                _LinkText = value;
                HyperLink.Content = _LinkText;
            }
        }
        private Uri _Url;
        public Uri Url {
            get {
                return _Url;
            }
            set {
                _Url = value;
                HyperLink.NavigateUri = _Url;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            // The parent must be a Grid, otherwise the cast throws.
            Grid parent = (Grid)this.Parent;
            parent.Children.Remove(this);
        }

        private void HyperLink_Click(object sender, RoutedEventArgs e) {
            ButtonClose.Content = "Close";
        }
    }
}
