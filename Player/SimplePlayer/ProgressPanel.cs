using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SimplePlayer
{
    /// <summary>
    /// Overlay laid over the whole root Grid while something loads: a dimmed background with a
    /// caption and a progress bar. An indeterminate bar only shows that work goes on; otherwise
    /// Value moves it from 0 to 100.
    /// </summary>
    public class ProgressPanel : UserControl
    {
        ProgressBar ProgressBar;

        public ProgressPanel(string Text, bool IsIndeterminate)
        {
            Grid LayoutRoot = new Grid();
            // Black at about 60% opacity, so the page stays visible but cannot be used.
            LayoutRoot.Background = new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0));

            StackPanel Panel = new StackPanel();
            Panel.HorizontalAlignment = HorizontalAlignment.Center;
            Panel.VerticalAlignment = VerticalAlignment.Center;
            Panel.Children.Add(new TextBlock { Text = Text, Foreground = new SolidColorBrush(Colors.White), HorizontalAlignment = HorizontalAlignment.Center });
            ProgressBar = new ProgressBar { IsIndeterminate = IsIndeterminate, Minimum = 0, Maximum = 100, Width = 200, Height = 16 };
            Panel.Children.Add(ProgressBar);

            LayoutRoot.Children.Add(Panel);
            Content = LayoutRoot;
        }

        public double Value
        {
            get { return ProgressBar.Value; }
            set { ProgressBar.Value = value; }
        }
    }
}
