/*
 * An overlay that shows terms text read from an embedded resource when it is built. The close
 * button raises Close, and the owner removes the overlay. The background clip follows the
 * control's size, so the content stays inside the border's rounded corners.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Reflection;
using System.IO;

namespace Player
{
    public partial class TermsAndConditions : UserControl
    {
        public TermsAndConditions()
        {
            InitializeComponent();
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Player.Terms.txt"))
            {
                // GetManifestResourceStream gives null when the name is not found.
                TextBoxTerms.Text = new StreamReader(s).ReadToEnd();
            }
        }

        public event RoutedEventHandler Close;

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null) Close(this, e);
        }

        private void bg_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip spans from the origin to the new size and takes its radii from the top-left
            // and bottom-right corners of the border.
            bg.Clip = new RectangleGeometry
            {
                RadiusX = this.MainBorder.CornerRadius.TopLeft,
                RadiusY = this.MainBorder.CornerRadius.BottomRight,
                Rect = new Rect(new Point(), e.NewSize)
            };
        }

    }
}
