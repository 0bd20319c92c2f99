/*
 * A puzzle piece control that adds a selection look and drag-to-rotate through a rotation handle
 * taken from its template. OnApplyTemplate finds the handle, wires its mouse events and applies a
 * selection that was requested before the template existed. Pressing the handle records the grab
 * point and the starting angle. Each move turns the pointer's position around the piece's centre
 * into a new Angle and raises Rotate, and a mouse-up or a handler setting HideRotator ends the
 * drag. The selection, rotation and moving flags together decide whether the handle shows, and
 * selection runs storyboards on every visual piece according to which of its sides are connected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using TouchManipulation;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
namespace PuzzleEngine
{
    public class InteractivePiece : InteractivePieceBase, IRotatableObject
    {
        public InteractivePiece()
        {
            // Keying the default style on the runtime type means a derived class is looked up
            // under its own type, not under InteractivePiece.
            DefaultStyleKey = this.GetType();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a Rotator named RotationHandle, because the lines below use
            // it without a null check.
            RotationHandle = GetTemplateChild("RotationHandle") as Rotator;            
            // The cursor is a hand when selectable, an arrow when not, and hidden when ShowCursor
            // is false. The property setters repeat this because they can run before the template
            // exists, while VisualCanvas is still null.
            VisualCanvas.Cursor = (_ShowCursor ? (_Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None);
            RotationHandle.MouseLeftButtonDown += Handle_MouseDown;
            RotationHandle.MouseMove += Handle_MouseMove;
            RotationHandle.MouseLeftButtonUp += Handle_MouseUp;
            this.SizeChanged += Handle_SizeChanged;
            RotationHandle.Grabber_MouseEnter += Handle_MouseEnter;
            RotationHandle.Grabber_MouseLeave += Handle_MouseLeave;
            // A selection set before the template was applied was only recorded by
            // SelectedInternal. It is replayed here now that the handle exists, and only a pending
            // true is replayed.
            if (PendingSelect)
            {
                SelectedInternal(PendingSelect);
                RefreshRotationHandleVisibility();
            }
        }
        /// <summary>
        /// Raised on every pointer move of a rotation drag with the new angle. A handler can set
        /// HideRotator to end the drag at once.
        /// </summary>
        public event EventHandler<RotationEventArgs> Rotate;
        public class RotationEventArgs : EventArgs
        {
            public RotationEventArgs(double Angle)
            {
                this.Angle = Angle;
                this.HideRotator = false;
            }
            public double Angle { get; set; }
            public bool HideRotator { get; set; }
        }
        private Rotator RotationHandle = null;
        /// <summary>
        /// StartAngle is the piece's Angle when the drag began, DragOffset is the grab point in
        /// this control's coordinates, and a non-null DragItem marks a drag in progress.
        /// </summary>
        double StartAngle = 0;
        Point DragOffset;
        UIElement DragItem = null;
        protected override void OnAnglePropertyChanged(double value)
        {
            // While dragging, the handle's RotateTransform gets the angle turned since the drag
            // began. For example, a piece turned from 30 to 75 gives 45. ReleaseRotation puts it
            // back to 0.
            base.OnAnglePropertyChanged(value);
            if (DragItem != null)
            {
                (RotationHandle.RenderTransform as RotateTransform).Angle = value - StartAngle;
            }
        }
        public void Handle_MouseEnter(object sender, EventArgs e)
        {
            RotationHandle.ShowHint();
        }
        public void Handle_MouseLeave(object sender, EventArgs e)
        {
            // The hint stays visible during a drag even if the pointer leaves the grabber.
            if (DragItem == null)
            {
                RotationHandle.HideHint();
            }
        }
        private void Handle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events coming to the handle when the pointer
            // leaves it. Marking the event handled stops it bubbling to the parent elements.
            StartRotation(e.GetPosition(this));
            DragItem.CaptureMouse();
            e.Handled = true;
        }
        /// <summary>
        /// Rotation can also be driven without the mouse handlers by calling StartRotation, then
        /// DoRotation for each move, then ReleaseRotation, with points in this control's
        /// coordinates.
        /// </summary>
        public void StartRotation(Point p)
        {
            DragItem = RotationHandle;
            DragOffset = p;
            StartAngle = Angle;
            IsMoving = true;
        }
        private void Handle_MouseMove(object sender, MouseEventArgs e)
        {
            UIElement o = (UIElement)sender;
            if (o == DragItem)
            {
                DoRotation(e.GetPosition(this));
            }
        }
        public bool IsOverRotationHandle(Point p)
        {
            // The point is in host coordinates of the application's root visual. The method
            // reports whether the handle is among the elements found there.
            return ((System.Collections.Generic.IList<UIElement>)VisualTreeHelper.FindElementsInHostCoordinates(p, Application.Current.RootVisual)).Contains(RotationHandle);
        }
        public void DoRotation(Point p)
        {
            // Angles are measured around the centre with y pointing down, so larger angles turn
            // clockwise. For a 200 by 200 piece grabbed at (200,100), AngleOffset is 0. Moving the
            // pointer to (100,200) gives atan(100/0), which is 90, so with StartAngle 10 the
            // result is 100.
            double MoveX = p.X - (ActualWidth / 2);
            double MoveY = p.Y - (ActualHeight / 2);
            double AngleOffset = GetAngleInDegrees(Math.Atan((DragOffset.Y - (ActualHeight / 2)) / (DragOffset.X - (ActualWidth / 2))));
            double Angle = GetAngleInDegrees(Math.Atan(MoveY / MoveX));
            // Atan only returns -90 to 90 degrees, so points left of the centre, the grab point's
            // as well as the pointer's, are moved into the other half of the circle by adding 180.
            if (DragOffset.X - (ActualWidth / 2) < 0)
                AngleOffset = AngleOffset + 180;
            if (MoveX < 0)
                Angle = Angle + 180;
            // The turn is the pointer's angle minus the grab point's angle, added to the angle the
            // piece had at drag start.
            Angle = Angle - AngleOffset;
            Angle = Angle + StartAngle;
            // The C# remainder keeps the sign of the dividend, so the result lies between -360 and
            // 360. A negative turn such as -30 stays -30 rather than becoming 330.
            Angle = Angle % 360;
            this.Angle = Angle;
            if (Rotate != null)
            {
                var rotateEvent = new RotationEventArgs(Angle);
                Rotate(this, rotateEvent);
                // A handler asked to stop, so the drag ends just as it would on mouse-up.
                if (rotateEvent.HideRotator)
                {
                    DragItem.ReleaseMouseCapture();
                    ReleaseRotation();
                }
            }
        }
        private void Handle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            UIElement o = (UIElement)sender;
            // Only the element being dragged can end the drag, so a stray mouse-up elsewhere is
            // ignored.
            if (o == DragItem)
            {
                DragItem.ReleaseMouseCapture();                
                ReleaseRotation();
                e.Handled = true;
            }
        }
        private void Handle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handle is kept square at the smaller side. A 300 by 200 piece gives a 200 by 200
            // handle.
            RotationHandle.Width = Math.Min(e.NewSize.Height, e.NewSize.Width);
            RotationHandle.Height = RotationHandle.Width;
        }
        bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // The animations and handle visibility are reapplied even when the value does not
                // change.
                _IsSelected = value;
                SelectedInternal(value);
                RefreshRotationHandleVisibility();
            }
        }
        bool _AllowRotation = true;
        public bool AllowRotation
        {
            get
            {
                return _AllowRotation;
            }
            set
            {
                _AllowRotation = value;
                RefreshRotationHandleVisibility();
            }
        }
        bool _ShowCursor = true;
        public bool ShowCursor
        {
            get
            {
                return _ShowCursor;
            }
            set
            {
                _ShowCursor = value;
                if (VisualCanvas != null)
                {
                    VisualCanvas.Cursor = (_ShowCursor ? (_Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None);
                }
            }
        }
        bool _Selectable = true;
        public bool Selectable
        {
            get
            {
                return _Selectable;
            }
            set
            {
                _Selectable = value;
                if (VisualCanvas != null)
                {
                    // This reads the ShowCursor property, which returns the same field that the
                    // ShowCursor setter uses.
                    VisualCanvas.Cursor = (ShowCursor ? (_Selectable ? Cursors.Hand : Cursors.Arrow) : Cursors.None);
                }
            }
        }
        public void ReleaseRotation()
        {
            // Setting IsMoving false moves the piece to the Still state when shadows are shown.
            // Clearing DragItem makes later moves and ups on the handle do nothing. Handle
            // visibility is not refreshed here.
            IsMoving = false;
            (RotationHandle.RenderTransform as RotateTransform).Angle = 0;
            RotationHandle.HideHint();
            DragItem = null;
        }
        protected override void AddAndPosition(VisualPiece Visual, VisualPiece ExistingVisual)
        {
            base.AddAndPosition(Visual, ExistingVisual);
            // A visual added to the piece gets the current selected or unselected look so it
            // matches the rest.
            SelectVisual(Visual, _IsSelected);
        }
        bool PendingSelect = false;
        private void SelectedInternal(bool value)
        {
            // Before the template is applied there is no handle, so the request is only stored in
            // PendingSelect for OnApplyTemplate.
            if (RotationHandle == null)
            {
                PendingSelect = value;
            }
            else
            {
                // The handle is collapsed here, and callers follow with
                // RefreshRotationHandleVisibility to show it again when allowed.
                RotationHandle.Visibility = System.Windows.Visibility.Collapsed;
                foreach (VisualPiece o in Visuals)
                {
                    SelectVisual(o, value);
                }
            }
        }
        /// <summary>
        /// The four side storyboards always run, and the border storyboards run only on sides with
        /// no connection. The connected storyboards then run for every connected side whether or
        /// not the piece is selected.
        /// </summary>
        private void SelectVisual(VisualPiece VisualPiece, bool Selected)
        {
            if (Selected)
            {
                VisualPiece.SelectedLeftStoryboard.Begin();
                VisualPiece.SelectedTopStoryboard.Begin();
                VisualPiece.SelectedRightStoryboard.Begin();
                VisualPiece.SelectedBottomStoryboard.Begin();
                if (!IsConnectedOnLeft(VisualPiece))
                {
                    VisualPiece.SelectedBorderLeftStoryboard.Begin();
                }
                if (!IsConnectedOnTop(VisualPiece))
                {
                    VisualPiece.SelectedBorderTopStoryboard.Begin();
                }
                if (!IsConnectedOnRight(VisualPiece))
                {
                    VisualPiece.SelectedBorderRightStoryboard.Begin();
                }
                if (!IsConnectedOnBottom(VisualPiece))
                {
                    VisualPiece.SelectedBorderBottomStoryboard.Begin();
                }
            }
            else
            {
                VisualPiece.UnSelectedLeftStoryboard.Begin();
                VisualPiece.UnSelectedTopStoryboard.Begin();
                VisualPiece.UnSelectedRightStoryboard.Begin();
                VisualPiece.UnSelectedBottomStoryboard.Begin();
                if (!IsConnectedOnLeft(VisualPiece))
                {
                    VisualPiece.UnSelectedBorderLeftStoryboard.Begin();
                }
                if (!IsConnectedOnTop(VisualPiece))
                {
                    VisualPiece.UnSelectedBorderTopStoryboard.Begin();
                }
                if (!IsConnectedOnRight(VisualPiece))
                {
                    VisualPiece.UnSelectedBorderRightStoryboard.Begin();
                }
                if (!IsConnectedOnBottom(VisualPiece))
                {
                    VisualPiece.UnSelectedBorderBottomStoryboard.Begin();
                }
            }
            if (IsConnectedOnLeft(VisualPiece))
            {
                VisualPiece.ConnectedLeftStoryboard.Begin();
            }
            if (IsConnectedOnTop(VisualPiece))
            {
                VisualPiece.ConnectedTopStoryboard.Begin();
            }
            if (IsConnectedOnRight(VisualPiece))
            {
                VisualPiece.ConnectedRightStoryboard.Begin();
            }
            if (IsConnectedOnBottom(VisualPiece))
            {
                VisualPiece.ConnectedBottomStoryboard.Begin();
            }
        }
        bool _IsMoving = false;
        public bool IsMoving
        {
            get
            {
                return _IsMoving;
            }
            set
            {
                _IsMoving = value;
                // Without shadows, only the flag changes and no visual state is entered.
                if (ShowShadows)
                {
                    if (_IsMoving == true)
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
            if (RotationHandle != null)
            {
                // The handle shows only when the piece is selected, rotation is allowed and the
                // piece is not moving.
                RotationHandle.Visibility =
                    ((_IsSelected == true) && (_AllowRotation == true) && (_IsMoving == false))
                        ? System.Windows.Visibility.Visible
                        : System.Windows.Visibility.Collapsed;
            }
        }
        private static double GetAngleInRadians(double Angle)
        {
            // Converts degrees to radians, so 180 gives π.
            return Math.PI * Angle / 180.0;
        }
        private static double GetAngleInDegrees(double Angle)
        {
            // Converts radians to degrees, so π/2 from Math.Atan gives 90.
            return (Angle * 180) / Math.PI;
        }                
    }
}
