using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using TouchManipulation;


namespace PuzzleEngine
{
    /// <summary>
    /// Provides rotation and selection support in addition to drag/drop functionality
    /// </summary>
    public class SelectableInteractivePiece : InteractivePieceBase, IRotatableObject
    {
        private Rotator RotationHandle;

        private double StartAngle;
        private Point DragOffset;
        private UIElement DragItem;

        /// <summary>
        /// Return type for sender who requests a rotation event
        /// </summary>
        public class RotationEventArgs : EventArgs
        {
            /// <summary>
            /// Create a rotation event instance for a given angle
            /// </summary>
            /// <param name="Angle"></param>
            public RotationEventArgs(double Angle)
            {
                this.Angle = Angle;
            }

            /// <summary>
            /// New angle for the object
            /// </summary>
            public double Angle { get; set; }

            /// <summary>
            /// Tells whether rotator should be hidden or not
            /// </summary>
            public bool HideRotator { get; set; }
        }

        /// <summary>
        /// Event telling which the new position should be
        /// </summary>
        public event EventHandler<RotationEventArgs> Rotate;

        /// <summary>
        /// Create a selectable piece and init default skin ( we need it to find the rotator )
        /// </summary>
        public SelectableInteractivePiece()
        {
            // Uses the runtime type so the template with the "RotationHandle" part is found. That
            // part must be a Rotator whose RenderTransform is a RotateTransform, or the casts
            // below throw.
            this.DefaultStyleKey = this.GetType();
        }

        /// <summary>
        /// Called when DOM has been initialized
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            RotationHandle = (Rotator)this.GetTemplateChild("RotationHandle");

            // Cursor rule: None when the cursor is hidden, otherwise Hand if selectable, else
            // Arrow. The ShowCursor and Selectable setters repeat it.
            VisualCanvas.Cursor = this._ShowCursor ? (this._Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None;
            
            // rotation
            RotationHandle.MouseLeftButtonDown += Handle_MouseDown;
            RotationHandle.MouseMove += Handle_MouseMove;
            RotationHandle.MouseLeftButtonUp += Handle_MouseUp;
            SizeChanged += Handle_SizeChanged;
            RotationHandle.Grabber_MouseEnter += Handle_MouseEnter;
            RotationHandle.Grabber_MouseLeave += Handle_MouseLeave;

            // A selection made before the template existed was stored by SelectedInternal and is
            // applied now.
            if (PendingSelect)
            {
                SelectedInternal(PendingSelect);
                RefreshRotationHandleVisibility();
            }
        }

        /// <summary>
        /// Overriding parent's behaviours
        /// - angle change should update the rotator in case we're displaying it
        /// </summary>
        /// <param name="value"></param>
        protected override void OnAnglePropertyChanged(double value)
        {
            base.OnAnglePropertyChanged(value);
            // While a rotation drag is active, the handle's own transform follows how far the
            // piece has turned since the drag began. ReleaseRotation resets it to 0.
            if (DragItem != null)
            {
                ((RotateTransform)RotationHandle.RenderTransform).Angle = value - StartAngle;
            }
        }

        public void Handle_MouseEnter(object sender, EventArgs e)
        {
            RotationHandle.ShowHint();
        }

        public void Handle_MouseLeave(object sender, EventArgs e)
        {
            // While dragging, the hint stays visible even after the pointer leaves the grabber.
            if (DragItem == null)
            {
                RotationHandle.HideHint();
            }
        }

        private bool _IsSelected = false;

        private bool PendingSelect = false;

        private void Handle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StartRotation(e.GetPosition(this));
            // Capturing the mouse keeps MouseMove and MouseUp coming to the handle when the
            // pointer leaves it mid-drag. Handled stops the press bubbling to parent elements.
            DragItem.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Rotate by the angle the rotator was ( should be called when the rotator was clicked )
        /// </summary>
        /// <param name="p"></param>
        public void StartRotation(Point p)
        {
            DragItem = RotationHandle;
            DragOffset = p;
            StartAngle = this.Angle;
            // Switches to the "Moving" visual state when shadows are shown.
            this.IsMoving = true;
        }

        private void Handle_MouseMove(object sender, MouseEventArgs e)
        {
            UIElement item = (UIElement)sender;
            // Moves are ignored unless a rotation drag began on this sender.
            if (item == DragItem)
            {
                DoRotation(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Tells whether the the mouse position is over the rotation handle
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool IsOverRotationHandle(Point p)
        {
            // The hit test runs against the root visual, so p must be in host coordinates, not
            // piece-local ones.
            return (System.Windows.Media.VisualTreeHelper.FindElementsInHostCoordinates(p, Application.Current.RootVisual)).Contains(RotationHandle);
        }

        /// <summary>
        /// Rotate to new mouse position. It's computing the angle to the current mouse position.
        /// </summary>
        /// <param name="p"></param>
        public void DoRotation(Point p)
        {
            // p is relative to the piece, so subtracting half the size gives the offset from the
            // centre.
            double moveX = p.X - this.ActualWidth / 2;
            double moveY = p.Y - this.ActualHeight / 2;
            // Angle of the point where the handle was first grabbed, measured from the piece
            // centre. Subtracting it later makes the piece turn by how far the pointer has moved,
            // rather than snapping the grab point to 0 degrees.
            double angleFromImage = GetAngleInDegrees(Math.Atan((DragOffset.Y - this.ActualHeight / 2) / (DragOffset.X - this.ActualWidth / 2)));
            double angleFromPosition = GetAngleInDegrees(Math.Atan(moveY / moveX));
            // Math.Atan only returns -90 to 90 degrees, so points left of the centre, the grab
            // point as well as the pointer, get 180 added to reach the other half-circle. For
            // example, an offset of (-10, -10) gives atan(1) = 45, and adding 180 gives 225.
            if (DragOffset.X - this.ActualWidth / 2 < 0)
            {
                angleFromImage += 180;
            }
            if (moveX < 0)
            {
                angleFromPosition += 180;
            }
            // Turn is measured relative to the grab point and added to the angle at drag start.
            // With StartAngle 30, a grab at 45 and the pointer now at 135, the result is 135 - 45
            // + 30 = 120.
            angleFromPosition -= angleFromImage;
            angleFromPosition += StartAngle;
            // The C# remainder keeps the sign, so the result lies between -360 and 360 and a
            // negative angle stays negative.
            angleFromPosition %= 360;
            RotationEventArgs args = new RotationEventArgs(angleFromPosition);
            // The angle is only reported here and Angle is not set. The handler may set
            // HideRotator to end the drag at once.
            Rotate(this, args);
            if (args.HideRotator)
            {
                // Capture is released before ReleaseRotation, because ReleaseRotation sets
                // DragItem to null.
                DragItem.ReleaseMouseCapture();
                ReleaseRotation();
            }
        }

        private void Handle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UIElement item = (UIElement)sender;
            if (item == DragItem)
            {
                DragItem.ReleaseMouseCapture();
                ReleaseRotation();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rotator should always have the same area in the current item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Handle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the handle square, sized to the smaller side of the piece.
            this.RotationHandle.Width = Math.Min(e.NewSize.Height, e.NewSize.Width);
            this.RotationHandle.Height = this.RotationHandle.Width;
        }

        /// <summary>
        /// Tells whether an item, a piece or the whole canvas is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                this._IsSelected = value;
                SelectedInternal(value);
                // Must follow SelectedInternal, which always collapses the handle. This call then
                // reapplies the visibility rule.
                RefreshRotationHandleVisibility();
            }
        }

        private bool _AllowRotation = true;

        /// <summary>
        ///  Tells whether we should display the rotation handler
        /// </summary>
        public bool AllowRotation
        {
            get
            {
                return this._AllowRotation;
            }
            set
            {
                this._AllowRotation = value;
                RefreshRotationHandleVisibility();
            }
        }

        private bool _ShowCursor = true;

        /// <summary>
        ///  Tells whether we should display the cursor ( hand if selectable or normal if not )
        /// </summary>
        public bool ShowCursor
        {
            get
            {
                return this._ShowCursor;
            }
            set
            {
                this._ShowCursor = value;
                if (this.VisualCanvas != null)
                {
                    this.VisualCanvas.Cursor = this._ShowCursor ? (this._Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None;
                }
            }
        }

        private bool _Selectable = true;

        /// <summary>
        ///  Tells whether we can select the object ( when hover or selected the hand shows up )
        /// </summary>
        public bool Selectable
        {
            get
            {
                return this._Selectable;
            }
            set
            {
                this._Selectable = value;
                if (this.VisualCanvas != null)
                {
                    this.VisualCanvas.Cursor = this.ShowCursor ? (this._Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None;
                }
            }
        }
        
        /// <summary>
        /// Releases rotator graphically and logically 
        /// - no mouse listener is set up
        /// - display area is cleared
        /// - rotation state is reinited
        /// </summary>
        public void ReleaseRotation()
        {
            this.IsMoving = false;
            ((RotateTransform)RotationHandle.RenderTransform).Angle = 0;
            this.RotationHandle.HideHint();
            DragItem = null;
        }

        /// <summary>
        /// A new visual has been added. Apply selection to it too
        /// </summary>
        /// <param name="Visual"></param>
        /// <param name="ExistingVisual"></param>
        protected override void AddAndPosition(VisualPiece Visual, VisualPiece ExistingVisual)
        {
            base.AddAndPosition(Visual, ExistingVisual);
            // A newly added visual picks up the current selection look.
            this.SelectVisual(Visual, _IsSelected);
        }

        /// <summary>
        /// Toggles the selection of all the visuals
        /// </summary>
        /// <param name="value"></param>
        private void SelectedInternal(bool value)
        {
            if (RotationHandle == null)
            {
                PendingSelect = value;
                return;
            }
            RotationHandle.Visibility = Visibility.Collapsed;
            foreach (VisualPiece ItemVisual in this.Visuals)
            {
                SelectVisual(ItemVisual, value);
            }
        }

        /// <summary>
        /// Toggles a single visual's selection status
        /// </summary>
        /// <param name="VisualPiece"></param>
        /// <param name="Selected"></param>
        private void SelectVisual(VisualPiece VisualPiece, bool Selected)
        {
            if (Selected)
            {
                VisualPiece.SelectedLeftStoryboard.Begin();
                VisualPiece.SelectedTopStoryboard.Begin();
                VisualPiece.SelectedRightStoryboard.Begin();
                VisualPiece.SelectedBottomStoryboard.Begin();

                // The selection border is drawn only on edges not joined to a neighbour.
                if (!this.IsConnectedOnLeft(VisualPiece)) VisualPiece.SelectedBorderLeftStoryboard.Begin();
                if (!this.IsConnectedOnTop(VisualPiece)) VisualPiece.SelectedBorderTopStoryboard.Begin();
                if (!this.IsConnectedOnRight(VisualPiece)) VisualPiece.SelectedBorderRightStoryboard.Begin();
                if (!this.IsConnectedOnBottom(VisualPiece)) VisualPiece.SelectedBorderBottomStoryboard.Begin();
            }
            else
            {
                VisualPiece.UnSelectedLeftStoryboard.Begin();
                VisualPiece.UnSelectedTopStoryboard.Begin();
                VisualPiece.UnSelectedRightStoryboard.Begin();
                VisualPiece.UnSelectedBottomStoryboard.Begin();

                if (!this.IsConnectedOnLeft(VisualPiece)) VisualPiece.UnSelectedBorderLeftStoryboard.Begin();
                if (!this.IsConnectedOnTop(VisualPiece)) VisualPiece.UnSelectedBorderTopStoryboard.Begin();
                if (!this.IsConnectedOnRight(VisualPiece)) VisualPiece.UnSelectedBorderRightStoryboard.Begin();
                if (!this.IsConnectedOnBottom(VisualPiece)) VisualPiece.UnSelectedBorderBottomStoryboard.Begin();
            }
            // Connected edges get their look whether or not the piece is selected.
            if (this.IsConnectedOnLeft(VisualPiece)) VisualPiece.ConnectedLeftStoryboard.Begin();
            if (this.IsConnectedOnTop(VisualPiece)) VisualPiece.ConnectedTopStoryboard.Begin();
            if (this.IsConnectedOnRight(VisualPiece)) VisualPiece.ConnectedRightStoryboard.Begin();
            if (this.IsConnectedOnBottom(VisualPiece)) VisualPiece.ConnectedBottomStoryboard.Begin();
        }

        private bool _IsMoving = false;

        public bool IsMoving
        {
            get
            {
                return this._IsMoving;
            }
            set
            {
                this._IsMoving = value;
                // The moving state is always stored, but visual states change only when shadows
                // are shown.
                if (this.ShowShadows)
                {
                    if (this._IsMoving)
                    {
                        VisualStateManager.GoToState(this, "Moving", true);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "Still", true);
                    }
                }
            }
        }

        public void RefreshRotationHandleVisibility()
        {
            if (RotationHandle == null)
            {
                return;
            }
            // Visible only when selected, rotation is allowed and the piece is not moving.
            RotationHandle.Visibility = ((this._IsSelected && this._AllowRotation && !this._IsMoving) ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// Convert Angle to Radians
        /// <param name="Angle">The angle to convert</param>
        /// <returns>The angle in radians</returns>
        /// </summary>
        private static double GetAngleInRadians(double Angle)
        {
            return (Math.PI * Angle) / 180.0;
        }

        /// <summary>
        /// Convert Angle to Degrees
        /// <param name="Angle">The angle to convert</param>
        /// <returns>The angle in degrees</returns>
        /// </summary>
        private static double GetAngleInDegrees(double Angle)
        {
            return 180 * Angle / Math.PI;
        }
    }
}
