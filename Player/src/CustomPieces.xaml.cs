/*
 * Reads a piece count from a text box and reports it through Apply, or abandons the entry through
 * Cancel. The Go button is enabled only for whole numbers above one, and counts above 2000 need
 * confirmation.
 */
namespace Player
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    public partial class CustomPieces : UserControl
    {
        public CustomPieces() {
            InitializeComponent();
        }

        public event EventHandler<CustomPiecesEventArgs> Apply;
        public event EventHandler Cancel;

        private void ButtonGo_Click(object sender, RoutedEventArgs e) {
            // Parse can succeed here because Go is enabled only after TryParse passed, and Enter
            // is checked against the same flag.
            int count = int.Parse(Pieces.Text);
            // Above 2000 the user must confirm with OK, and above 10000 the count is refused
            // anyway. So 5000 plus OK goes on, while 12000 plus OK shows a refusal and raises
            // nothing.
            if (count > 2000) {
                if (System.Windows.MessageBox.Show("Are you insane?", "Insanity Detected", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) {
                    return;
                }
                if (count > 10000) {
                    System.Windows.MessageBox.Show("Sorry, but it's for your own good.", "Insanity Confirmed", MessageBoxButton.OK);
                    return;
                }
            }
            if (Apply != null) {
                Apply(this, new CustomPiecesEventArgs { Count = count, });
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
            if (Cancel != null) {
                Cancel(this, EventArgs.Empty);
            }
        }

        private void Pieces_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter && ButtonGo.IsEnabled) {
                ButtonGo_Click(sender, e);
            } else if (e.Key == Key.Escape) {
                ButtonCancel_Click(sender, e);
            }
        }

        private void Pieces_TextChanged(object sender, TextChangedEventArgs e) {
            int count = 0;
            // Rejects non-numbers, zero, one and negatives; "2" is the smallest accepted count.
            ButtonGo.IsEnabled = (int.TryParse(Pieces.Text, out count) && count > 1);
        }

        private void CustomPieces_Loaded(object sender, RoutedEventArgs e) {
            Pieces.Focus();
        }
    }

    public class CustomPiecesEventArgs : RoutedEventArgs {
        public int Count;
    }
}
