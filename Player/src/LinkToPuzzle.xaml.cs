namespace Player {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class LinkToPuzzle : UserControl {
        public LinkToPuzzle() {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewUrl is the image source of the embed code. Url must be absolute or the Uri
        /// constructor throws.
        /// </summary>
        public void Init(string Url, string PreviewUrl) {
            TextUrl.Text = Url;
            LinkUrl.NavigateUri = new Uri(Url);
            TextHtml.Text = GetHtml(Url, PreviewUrl);
        }

        /// <summary>
        /// Values are concatenated without escaping, so a quote in either URL would break the
        /// markup.
        /// </summary>
        public static string GetHtml(string Url, string PreviewUrl) {
            return "<a href=\"" + Url + "\">" +
                   "<img src=\"" + PreviewUrl + "\" border=\"0\" alt=\"Online Jigsaw Puzzles\" />" +
                   "</a>";
        }
    }
}
