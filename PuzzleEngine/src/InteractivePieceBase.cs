/*
 * Defines a templated control that groups VisualPiece elements on a canvas from its template,
 * rotates the whole group through a RotateTransform, and lets new pieces join beside a neighbour
 * already in the group. Pieces added before the template is applied wait in a queue that
 * OnApplyTemplate moves onto the canvas; it then reapplies the current angle. Connect and
 * Reconnect place pieces and then call ResetBasePosition, which moves the group's top-left to the
 * canvas origin and shifts the control on its parent canvas to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PuzzleEngine
{
    public class InteractivePieceBase : Control
    {
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle",
                typeof(double),
                typeof(InteractivePieceBase),
                new PropertyMetadata(0.0, (sender, e) =>
                {
                    ((InteractivePieceBase)sender).OnAnglePropertyChanged((double)e.NewValue);
                }));

        public InteractivePieceBase()
        {
            // Using the runtime type makes each derived class look up its own default style.
            DefaultStyleKey = GetType();
        }

        protected Canvas VisualCanvas;
        protected RotateTransform Rotator;
        protected UIElement LayoutRoot;
        public List<VisualPiece> Visuals = new List<VisualPiece>();
        /// <summary>
        /// Holds pieces added before the template supplies VisualCanvas; OnApplyTemplate moves them
        /// onto the canvas and clears the list.
        /// </summary>
        List<VisualPiece> VisualsToAdd = new List<VisualPiece>();
        
        bool showShadows = true;
        public bool ShowShadows
        {
            get { return showShadows; }
            // Setting false removes the effect at once, but setting true does not restore it.
            set
            {
                showShadows = value;
                if (LayoutRoot != null && !showShadows)
                    LayoutRoot.Effect = null;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            LayoutRoot = GetTemplateChild("LayoutRoot") as UIElement;
            if (LayoutRoot != null && !showShadows)
                LayoutRoot.Effect = null;

            VisualCanvas = (Canvas)GetTemplateChild("VisualCanvas");
            Rotator = (RotateTransform)GetTemplateChild("Rotator");
            foreach (var visual in VisualsToAdd)
            {
                VisualCanvas.Children.Add(visual);
            }
            VisualsToAdd.Clear();
            // Any Angle set before the template existed had no visible effect, so it is applied
            // here.
            SetAngle(Angle);
        }

        void SetAngle(double NewAngle)
        {
            // Without the template there is no canvas or RotateTransform, so the call does
            // nothing.
            if (VisualCanvas != null)
            {
                Rotator.Angle = Angle;
                double angleInRadiants = GetAngleInRadians(Angle);
                // Each piece gets the angle in radians, so 90 degrees becomes about 1.5708.
                foreach (var visual in Visuals)
                {
                    visual.SetAngleEffect(angleInRadiants);
                }
            }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        protected virtual void OnAnglePropertyChanged(double value)
        {
            SetAngle(value);
        }

        /// <summary>
        /// Indexes 0 to 3 of VisualNeighbors are checked against the group's Visuals list.
        /// </summary>
        protected bool IsConnectedOnLeft(VisualPiece Visual)
        {
            return Visuals.Contains(Visual.VisualNeighbors[0]);
        }
        protected bool IsConnectedOnTop(VisualPiece Visual)
        {
            return Visuals.Contains(Visual.VisualNeighbors[1]);
        }
        protected bool IsConnectedOnRight(VisualPiece Visual)
        {
            return Visuals.Contains(Visual.VisualNeighbors[2]);
        }
        protected bool IsConnectedOnBottom(VisualPiece Visual)
        {
            return Visuals.Contains(Visual.VisualNeighbors[3]);
        }

        public bool IsConnected(VisualPiece Visual)
        {
            return Visuals.Contains(Visual);
        }

        public void Connect(IList<VisualPiece> NewVisuals)
        {
            // Each pass adds every piece that has a neighbour in the group. Visuals grows during
            // the pass, so a piece can attach to one placed earlier in the same pass. The loop
            // empties the caller's list, and ToArray lets it remove items while iterating.
            while (NewVisuals.Count > 0)
            {
                foreach (var visual in NewVisuals.ToArray())
                {
                    var parent = Visuals.FirstOrDefault(o => o.VisualNeighbors.Contains(visual));
                    if (parent != null)
                    {
                        AddAndPosition(visual, parent);
                        NewVisuals.Remove(visual);
                    }
                }
            }

            ResetBasePosition();
        }

        public void ResetBasePosition()
        {
            // Visuals must not be empty, or Min throws InvalidOperationException.
            var x = Visuals.Min(o => Canvas.GetLeft(o));
            var y = Visuals.Min(o => Canvas.GetTop(o));
            // Stores where the group's top-left corner currently appears inside the control,
            // before the pieces are moved.
            var shift = VisualCanvas.TransformToVisual(this).Transform(new Point(x, y));
            foreach (var visual in Visuals)
            {
                Canvas.SetLeft(visual, Canvas.GetLeft(visual) - x);
                Canvas.SetTop(visual, Canvas.GetTop(visual) - y);
            }
            Width = Visuals.Max(o => Canvas.GetLeft(o) + o.Width);
            Height = Visuals.Max(o => Canvas.GetTop(o) + o.Height);
            // Forces layout, so the second transform reflects the new Width and Height.
            UpdateLayout();

            var point = VisualCanvas.TransformToVisual(this).Transform(new Point(0, 0));
            // Moves the control by the difference between the old and new corner positions. For
            // example, if the corner was at 10 and the canvas origin is now at 30, Left drops by
            // 20, and the pieces stay in place on screen.
            Canvas.SetLeft(this, Canvas.GetLeft(this) + (shift.X - point.X));
            Canvas.SetTop(this, Canvas.GetTop(this) + (shift.Y - point.Y));
        }

        public void Reconnect(VisualPiece Visual)
        {
            // With no reference piece, the visual goes to the canvas origin before the group is
            // renormalised.
            AddAndPosition(Visual, null);
            ResetBasePosition();
        }

        static double GetDistance(double x, double y)
        {
            // Returns the length of the vector (x, y); for (3, 4) this is 5.
            return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
        }

        public void RemoveVisual(VisualPiece Visual)
        {
            // Only the canvas child is removed; the piece stays in Visuals, so IsConnected still
            // returns true for it.
            VisualCanvas.Children.Remove(Visual);
        }

        public void RemoveVisuals()
        {
            VisualCanvas.Children.Clear();
        }

        public void AddVisual(VisualPiece Visual)
        {
            Visuals.Add(Visual);
            if (VisualCanvas == null)
            {
                VisualsToAdd.Add(Visual);
            }
            else
                VisualCanvas.Children.Add(Visual);
        }

        /// <summary>
        /// The template must already be applied, because this method uses VisualCanvas directly.
        /// </summary>
        protected virtual void AddAndPosition(VisualPiece Visual, VisualPiece ExistingVisual)
        {
            Visuals.Add(Visual);
            VisualCanvas.Children.Add(Visual);
            var position = ExistingVisual == null ? new Point() : GetIdealPosition(Visual, ExistingVisual);
            Canvas.SetLeft(Visual, position.X);
            Canvas.SetTop(Visual, position.Y);
        }

        private Point GetIdealPosition(VisualPiece Piece, VisualPiece RefPiece)
        {
            double angle = 0;
            double distance = 0;
            // The matching neighbour index picks a direction. Index 0 gives 0 degrees, which
            // places the piece to the right of RefPiece; index 1 places it below, index 2 to the
            // left, and index 3 above. If no neighbour matches, the distance stays 0, and the
            // piece lands on RefPiece.
            if (Piece.Neighbors[0] == RefPiece)
            {
                angle = 0;
                distance = RefPiece.Width - RefPiece.HorizontalOverlap;
            }
            else if (Piece.Neighbors[1] == RefPiece)
            {
                angle = 270;
                distance = RefPiece.Height - RefPiece.VerticalOverlap;
            }
            else if (Piece.Neighbors[2] == RefPiece)
            {
                angle = 180;
                distance = RefPiece.Width - RefPiece.HorizontalOverlap;
            }
            else if (Piece.Neighbors[3] == RefPiece)
            {
                angle = 90;
                distance = RefPiece.Height - RefPiece.VerticalOverlap;
            }

            angle += 360;
            var angleRadiants = GetAngleInRadians(angle);
            var x = Canvas.GetLeft(RefPiece) + Math.Cos(angleRadiants) * distance;
            // Y is subtracted because canvas Y grows downward. Example: for RefPiece at (100, 50),
            // with Width 80 and HorizontalOverlap 20, index 0 gives (160, 50).
            var y = Canvas.GetTop(RefPiece) - Math.Sin(angleRadiants) * distance;
            return new Point(x, y);
        }

        static double GetAngleInRadians(double Angle)
        {
            return Math.PI * Angle / 180;
        }
    }
}
