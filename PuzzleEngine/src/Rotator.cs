using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// The handle a piece is turned by: a ring over the piece with a grabber on it, and a hint
    /// shown while the pointer is on the grabber or the piece is being turned. It turns with its
    /// RenderTransform, a RotateTransform about its centre.
    /// </summary>
    public class Rotator : Control
    {
        public event EventHandler Grabber_MouseEnter;
        public event EventHandler Grabber_MouseLeave;

        UIElement Grabber;
        UIElement Hint;
        bool HintShown;

        public Rotator()
        {
            DefaultStyleKey = GetType();
            RenderTransform = new RotateTransform();
            RenderTransformOrigin = new Point(0.5, 0.5);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Grabber = GetTemplateChild("Grabber") as UIElement;
            Hint = GetTemplateChild("Hint") as UIElement;
            Grabber.MouseEnter += Grabber_MouseEnterHandler;
            Grabber.MouseLeave += Grabber_MouseLeaveHandler;
            UpdateHint();
        }

        void Grabber_MouseEnterHandler(object sender, MouseEventArgs e)
        {
            if (Grabber_MouseEnter != null)
                Grabber_MouseEnter(this, EventArgs.Empty);
        }

        void Grabber_MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            if (Grabber_MouseLeave != null)
                Grabber_MouseLeave(this, EventArgs.Empty);
        }

        public void ShowHint()
        {
            HintShown = true;
            UpdateHint();
        }

        public void HideHint()
        {
            HintShown = false;
            UpdateHint();
        }

        void UpdateHint()
        {
            if (Hint != null)
                Hint.Visibility = HintShown ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
