/*
 * Listens to the global touch frame stream and turns finger contacts on children of a container
 * into drag and rotate requests, which it raises as events. It never moves an element itself: it
 * asks GetPositionOfElement and GetAngleOfElement handlers for an element's current placement and
 * reports new placements through MoveObject and RotateObject. Each finger is tracked by device id
 * in a MovementState. Fingers on the same element are grouped in a MovingObject, so two or more
 * fingers drive a shared midpoint whose bearing gives the rotation. Enable subscribes either the
 * manipulation handler or, with DiagnosticMode set, a handler that draws a labelled ring under
 * each finger; Disable and Dispose unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TouchManipulation
{
    /// <summary>
    /// Holds per-finger and per-element state between touch frames; all of it is only touched from
    /// the FrameReported handlers and Dispose.
    /// </summary>
    public class TouchEngine : IDisposable
    {
        /// <summary>
        /// Added to the reported contact width and height when sizing diagnostic rings; at zero a
        /// ring matches the contact size exactly.
        /// </summary>
        private const int Padding = 0;

        /// <summary>
        /// Touch positions are read relative to this element, and only its direct children can be
        /// grabbed. In diagnostic mode it is cast to Panel to host the rings.
        /// </summary>
        private UIElement LayoutRoot;
        /// <summary>
        /// Per-finger state keyed by TouchDevice.Id. An entry is added on Down only when an element
        /// was grabbed and removed on Up, so Move and Up for fingers that grabbed nothing are
        /// skipped.
        /// </summary>
        private Dictionary<int, MovementState> pts = new Dictionary<int, MovementState>();

        /// <summary>
        /// Groups the non-rotating fingers holding each element. An entry lives from the first such
        /// finger's Down until the last one lifts.
        /// </summary>
        private Dictionary<UIElement, MovingObject> MovingObjects = new Dictionary<UIElement, MovingObject>();
        /// <summary>
        /// In diagnostic mode each finger takes one colour and gives it back when lifted. An eighth
        /// simultaneous finger, with the queue empty, takes red as well.
        /// </summary>
        private Queue<Color> ColorStack = new Queue<Color>(new Color[]{
            Colors.Red, Colors.Blue, Colors.Green, Colors.Orange, Colors.Purple, Colors.Yellow,Colors.Black});

        /// <summary>
        /// Diagnostic rings keyed by TouchDevice.Id, filled on Down and emptied on Up.
        /// </summary>
        private Dictionary<int, Circle> circles = new Dictionary<int, Circle>();

        /// <summary>
        /// Visuals for one finger in diagnostic mode: the Grid wraps the ring and the id text and
        /// is the part positioned on the container.
        /// </summary>
        public class Circle
        {
            public Point Position;
            public Ellipse Ellipse;
            public Grid Grid;
            public TextBlock TextBlock;
        }

        #region Events
        /// <summary>
        /// Raised when the first finger grabs an element.
        /// </summary>
        public event EventHandler<SelectionEventArgs> SinglePointSelect;
        /// <summary>
        /// Raised when the last non-rotating finger leaves an element.
        /// </summary>
        public event EventHandler<SelectionEventArgs> SinglePointRelease;
        /// <summary>
        /// Raised only when exactly a second finger joins an element; a third finger raises
        /// nothing.
        /// </summary>
        public event EventHandler<SelectionEventArgs> MultiPointSelect;
        public event EventHandler<MovementEventArgs> MoveObject;
        public event EventHandler<RotationEventArgs> RotateObject;
        /// <summary>
        /// Raised when an element drops from two or more fingers back to one.
        /// </summary>
        public event EventHandler<SelectionEventArgs> MultiPointRelease;
        /// <summary>
        /// Query event: the handler must fill NewPosition, because GetPosition returns whatever the
        /// args hold after the call.
        /// </summary>
        public event EventHandler<MovementEventArgs> GetPositionOfElement;
        /// <summary>
        /// Query event like GetPositionOfElement, read back through NewAngle.
        /// </summary>
        public event EventHandler<RotationEventArgs> GetAngleOfElement;
        #endregion

        /// <summary>
        /// Only stores the container; nothing is subscribed until Enable.
        /// </summary>
        public TouchEngine(UIElement Container)
        {
            LayoutRoot = Container;
        }
        /// <summary>
        /// Drag-only handler: a finger's grip offset from the element position is stored on Down
        /// and subtracted from later positions, so the element keeps the point that was touched. No
        /// rotation or multi-finger grouping happens here.
        /// </summary>
        private void Move(object sender, TouchFrameEventArgs e)
        {
            foreach (TouchPoint pt in e.GetTouchPoints(LayoutRoot))
            {
                switch (pt.Action)
                {
                    case TouchAction.Down:
                        
                        // DirectlyOver is used as returned, without walking up to a child of the
                        // container as MoveAndRotate does.
                        UIElement Element = pt.TouchDevice.DirectlyOver;
                        if (Element != null && !ReferenceEquals(Element, LayoutRoot))
                        {
                            Point CenterPoint = GetPosition(Element);
                            // Example: element at (100,50) and finger at (130,70) give offset
                            // (30,20); a later finger position of (200,100) then reports (170,80).
                            Point Offset = new Point(pt.Position.X - CenterPoint.X, pt.Position.Y - CenterPoint.Y);
                            pts.Add(pt.TouchDevice.Id, new MovementState() { Element = Element, Offset= Offset });

                            if (SinglePointSelect != null)
                            {
                                SinglePointSelect(this, new SelectionEventArgs() { Element = Element });
                            }
                        }
                        break;
                    case TouchAction.Move:
                        if (pts.ContainsKey(pt.TouchDevice.Id))
                        {
                            MovementState State = pts[pt.TouchDevice.Id];

                            if (MoveObject != null)
                            {
                                MoveObject(this, new MovementEventArgs() { Element = State.Element, NewPosition = new Point(pt.Position.X - State.Offset.X, pt.Position.Y - State.Offset.Y) });
                            }
                        }

                        break;
                    case TouchAction.Up:
                        if (pts.ContainsKey(pt.TouchDevice.Id))
                        {
                            MovementState State = pts[pt.TouchDevice.Id];
                            pts.Remove(pt.TouchDevice.Id);
                            if (SinglePointRelease != null)
                            {
                                SinglePointRelease(this, new SelectionEventArgs() { Element = State.Element });
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Asks the GetAngleOfElement handler for the element's current angle.
        /// </summary>
        private double GetAngle(UIElement Element)
        {
            RotationEventArgs e = new RotationEventArgs() { Element = Element };
            if (GetAngleOfElement != null)
            {
                GetAngleOfElement(this, e);
            }

            return e.NewAngle;
        }
        /// <summary>
        /// Diagnostic handler: each finger gets a coloured ring sized to its contact, labelled with
        /// its device id and centred under it.
        /// </summary>
        private void ShowIt(object sender, TouchFrameEventArgs e)
        {
            foreach (TouchPoint pt in e.GetTouchPoints(LayoutRoot))
            {
                switch (pt.Action)
                {
                    case TouchAction.Down:
                        // Takes the next colour from the queue, or red when the queue is empty.
                        Ellipse ElementDevice = new Ellipse() { Stroke = new SolidColorBrush(ColorStack.Count > 0 ? ColorStack.Dequeue() : Colors.Red), StrokeThickness = 2 };
                        ElementDevice.Height = pt.Size.Height + Padding;
                        ElementDevice.Width = pt.Size.Width + Padding;
                        TextBlock text = new TextBlock() { Text = pt.TouchDevice.Id.ToString() };

                        Grid UIWrapper = new Grid();
                        UIWrapper.Children.Add(ElementDevice);
                        UIWrapper.Children.Add(text);
                        (LayoutRoot as Panel).Children.Add(UIWrapper);

                        Circle c = new Circle();
                        c.Ellipse = ElementDevice;
                        c.Grid = UIWrapper;
                        c.TextBlock = text;
                        c.Position = pt.Position;
                        circles.Add(pt.TouchDevice.Id, c);


                        // Centres the ring on the finger: a finger at (200,150) with a 40x30 ring
                        // gives left 180 and top 135.
                        Canvas.SetLeft(c.Grid, pt.Position.X - c.Ellipse.Width / 2);
                        Canvas.SetTop(c.Grid, pt.Position.Y - c.Ellipse.Height / 2);
                        break;
                    case TouchAction.Move:
                    // Indexing expects the Down for this id to have created the ring.
                    c = circles[pt.TouchDevice.Id];

                    c.Position = pt.Position;
                    c.TextBlock.Text = pt.TouchDevice.Id.ToString();
                        c.Ellipse.Height = pt.Size.Height + Padding;
                        c.Ellipse.Width = pt.Size.Width + Padding;

                        Canvas.SetLeft(c.Grid, pt.Position.X - c.Ellipse.Width / 2);
                        Canvas.SetTop(c.Grid, pt.Position.Y - c.Ellipse.Height / 2);
                        break;
                    case TouchAction.Up:
                    c = circles[pt.TouchDevice.Id];

                    c.Position = pt.Position;
                    c.TextBlock.Text = pt.TouchDevice.Id.ToString();
                    
                    c.Ellipse.Height = pt.Size.Height + Padding;
                    c.Ellipse.Width = pt.Size.Width + Padding;
                    circles.Remove(pt.TouchDevice.Id);
                    (LayoutRoot as Panel).Children.Remove(c.Grid);
                    // The colour goes to the back of the queue for a later finger. Red given out
                    // from an empty queue is enqueued too, so red can then appear in the queue
                    // twice.
                    ColorStack.Enqueue((c.Ellipse.Stroke as SolidColorBrush).Color);
                    break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// True when another ring's centre lies closer to this finger than half its larger contact
        /// dimension. The finger must already have a ring. Except compares Circle instances by
        /// reference, so only this finger's own ring is excluded.
        /// </summary>
        private bool IsAnotherWithin(TouchPoint pt)
        {
            Circle c1 = circles[pt.TouchDevice.Id];
            double PtSize = Math.Max(pt.Size.Width, pt.Size.Height) / 2;
            foreach (Circle c2 in circles.Values.Except(new Circle[] { c1 }))
            {
                double Distance = GetDistance(pt.Position, c2.Position);
                if (Distance < PtSize)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same test as IsAnotherWithin, but against the last positions of other tracked fingers;
        /// this finger must be in pts.
        /// </summary>
        private bool IsAnotherStateTooClose(TouchPoint pt)
        {
            MovementState s1 = pts[pt.TouchDevice.Id];
            double PtSize = Math.Max(pt.Size.Width, pt.Size.Height) / 2;
            foreach (MovementState s2 in pts.Values.Except(new MovementState[] { s1 }))
            {
                double Distance = GetDistance(pt.Position, s2.LastPosition);
                if (Distance < PtSize)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns a tracked state whose last position lies within half the contact's larger
        /// dimension, or null. With one or no tracked fingers it returns null without checking
        /// distances.
        /// </summary>
        private MovementState GetClosestState(TouchPoint pt)
        {
            MovementState closestState = null;
            if (pts.Count > 1)
            {
                double PtSize = Math.Max(pt.Size.Width, pt.Size.Height) / 2;
                foreach (MovementState s in pts.Values)
                {
                    double Distance = GetDistance(pt.Position, s.LastPosition);
                    if(Distance < PtSize)
                    {
                        Distance = PtSize;
                        closestState = s;
                    }
                }
            }

            return closestState;
        }
        /// <summary>
        /// Main handler. For each finger in the frame: Down grabs a rotatable child of the
        /// container, either by its rotation handle or for dragging. Move either forwards rotation
        /// to the element or raises RotateObject and MoveObject. Up releases the finger and
        /// rebuilds the remaining fingers' snapshots.
        /// </summary>
        private void MoveAndRotate(object sender, TouchFrameEventArgs e)
        {
            TouchPointCollection TouchPoints = null;
            // If reading points relative to the container throws ArgumentException, the whole
            // frame is dropped.
            try
            {
                TouchPoints = e.GetTouchPoints(LayoutRoot);
            }
            catch (ArgumentException)
            {
                return;
            }

            // Used below to stop mouse promotion for the primary finger only.
            TouchPoint primaryTouchPoint = e.GetPrimaryTouchPoint(LayoutRoot);

            foreach (TouchPoint pt in TouchPoints)
            {
                switch (pt.Action)
                {

                    case TouchAction.Down:
                        // A Down for an id already tracked is ignored.
                        if (!pts.ContainsKey(pt.TouchDevice.Id))
                        {
                            DependencyObject Element = pt.TouchDevice.DirectlyOver;

                            //if element is not null and not root element
                            if (Element != null && !ReferenceEquals(Element, LayoutRoot))
                            {
                                //find ancestors until we find an object that's a child of the root.
                                do
                                {
                                    // Climbs until the parent is the container. The loop ends with
                                    // Element as a direct child of the container, or null if the
                                    // chain never reaches it. Example: a touch on text inside a
                                    // border inside a card yields the card.
                                    DependencyObject ElementParent = VisualTreeHelper.GetParent(Element);
                                    if (ElementParent == LayoutRoot)
                                    {
                                        break;
                                    }
                                    Element = ElementParent;
                                } while (Element != null);

                                // Only direct children that implement IRotatableObject can be
                                // grabbed.
                                if (Element != null && (Element as IRotatableObject) != null)
                                {
                                    UIElement element = (UIElement)Element;

                                    // Stops the primary finger from also producing mouse events
                                    // until it lifts.
                                    if (primaryTouchPoint != null && ReferenceEquals(primaryTouchPoint.TouchDevice, pt.TouchDevice))
                                        e.SuspendMousePromotionUntilTouchUp();


                                    MovementState State = new MovementState();
                                    State.Element = element;

                                    pts.Add(pt.TouchDevice.Id, State);
                                    // IsOverRotationHandle receives the point in root visual
                                    // coordinates, while StartRotation below receives it in the
                                    // element's own coordinates.
                                    Point touchPosition = LayoutRoot.TransformToVisual(Application.Current.RootVisual).Transform(pt.Position);
                                    if (element is IRotatableObject && (element as IRotatableObject).IsOverRotationHandle(touchPosition))
                                    {
                                        Point rotationPos = LayoutRoot.TransformToVisual(element).Transform(pt.Position);

                                        (element as IRotatableObject).StartRotation(rotationPos);
                                        // A rotation-handle finger stays out of MovingObjects, so
                                        // it never counts toward multi-finger grouping or select
                                        // events.
                                        State.IsRotating = true;
                                    }
                                    else
                                    {
                                        

                                        // LastPosition must be set before RefreshState, which
                                        // derives all offsets from it.
                                        State.LastPosition = pt.Position;

                                        RefreshState(State);

                                        //get object of the dictionary
                                        //if object already exist

                                        if (MovingObjects.ContainsKey(element))
                                        {
                                            MovingObject MovingObject = MovingObjects[element];

                                            MovingObject.States.Add(State);
                                            // The fingers already there are re-snapshotted against
                                            // the element's current position and angle, and the
                                            // midpoint is rebuilt from scratch whenever a finger
                                            // joins. OldAngle is then seeded for every finger, so
                                            // the first Move after the join compares against the
                                            // new OffsetAngle.
                                            foreach (MovementState MovingObjectStates in MovingObject.States)
                                            {
                                                RefreshState(MovingObjectStates);
                                            }
                                            // A new midpoint state carrying the element, so
                                            // RefreshState on it can query the element's position
                                            // and angle.
                                            MovingObject.Midpoint = new MovementState() { Element = element };
                                            UpdateMidpoint(MovingObject);

                                            foreach (MovementState MovingObjectStates in MovingObject.States)
                                            {
                                                // Seeds OldAngle with each finger's current angle,
                                                // which after UpdateMidpoint equals the element's
                                                // current angle.
                                                MovingObjectStates.OldAngle = Rotate(MovingObjectStates, MovingObject.Midpoint);
                                            }


                                            if (MovingObject.States.Count == 2)
                                            {
                                                if (MultiPointSelect != null)
                                                {
                                                    MultiPointSelect(this, new SelectionEventArgs() { Element = element });

                                                }
                                            }
                                        }
                                        else
                                        {

                                            // A first finger gets no midpoint; single-finger moves
                                            // go straight through Move(State).
                                            MovingObject MovingObject = new MovingObject();

                                            MovingObject.States.Add(State);

                                            MovingObjects.Add(element, MovingObject);
                                            if (SinglePointSelect != null)
                                            {
                                                SinglePointSelect(this, new SelectionEventArgs() { Element = element });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    case TouchAction.Move:
                        if (pts.ContainsKey(pt.TouchDevice.Id))
                        {
                            MovementState State = pts[pt.TouchDevice.Id];

                            if (State.IsRotating)
                            {
                                // Handle drags pass the element-local point on each frame.
                                Point rotationPos = LayoutRoot.TransformToVisual(State.Element).Transform(pt.Position);

                                (State.Element as IRotatableObject).DoRotation(rotationPos);
                            }
                            else
                            {

                                State.LastPosition = pt.Position;

                                MovingObject MovingObject = MovingObjects[State.Element];
                                if (MovingObject.States.Count >= 2)
                                {

                                    // Kept so the midpoint can be restored if this frame is
                                    // rejected.
                                    Point OriginalMidpoint = MovingObject.Midpoint.LastPosition;

                                    // Averages all fingers' latest positions; the others hold
                                    // whatever they reported last.
                                    MovingObject.Midpoint.LastPosition = Midpoint(MovingObject.States.Select(o => o.LastPosition));

                                    // Equals the element's angle at the last snapshot, minus the
                                    // change in this finger's y-up bearing from the midpoint.
                                    // Example: snapshot angle 10 and bearing 0; a finger now at
                                    // bearing 30 gives -30 + 0 + 10 = -20.
                                    double NewAngle = Rotate(State, MovingObject.Midpoint);

                                    // GetAngle bearings lie from -90 up to 270 degrees, so a
                                    // finger crossing straight below the midpoint jumps by about
                                    // 360. Such a jump fails this test, the midpoint is restored
                                    // and no events are raised for the frame.
                                    if (Math.Abs(NewAngle - State.OldAngle) > 90)
                                    {
                                        MovingObject.Midpoint.LastPosition = OriginalMidpoint;
                                    }
                                    else
                                    {
                                        if (RotateObject != null)
                                        {
                                            RotateObject(this, new RotationEventArgs() { Element = State.Element, NewAngle = NewAngle });
                                        }
                                        // Positions the element from the midpoint's snapshot.
                                        // Because RotateObject is raised first, a handler that
                                        // applies the angle at once makes Move see the new
                                        // rotation.
                                        Point NewPosition = Move(MovingObject.Midpoint);
                                        if (MoveObject != null)
                                        {
                                            MoveObject(this, new MovementEventArgs() { Element = State.Element, NewPosition = NewPosition });
                                        }
                                    }
                                    // Stored even for a rejected frame, so the next frame compares
                                    // against the post-jump bearing.
                                    State.OldAngle = NewAngle;
                                }
                                else
                                {
                                    Point NewPosition = Move(State);
                                    if (MoveObject != null)
                                    {
                                        MoveObject(this, new MovementEventArgs() { Element = State.Element, NewPosition = NewPosition });
                                    }
                                }
                            }

                        }
                        break;

                    case TouchAction.Up:
                        if (pts.ContainsKey(pt.TouchDevice.Id))
                        {
                            MovementState State = pts[pt.TouchDevice.Id];

                            // Rotation-handle fingers only end the rotation; MovingObjects is
                            // untouched.
                            if (State.IsRotating)
                            {
                                (State.Element as IRotatableObject).ReleaseRotation();
                            }
                            else
                            {

                                MovingObject MovingObject = MovingObjects[State.Element];
                                MovingObject.States.Remove(State);

                                int StatesCount = MovingObject.States.Count;

                                if (StatesCount == 0)
                                {
                                    MovingObjects.Remove(State.Element);
                                    if (SinglePointRelease != null)
                                    {
                                        SinglePointRelease(this, new SelectionEventArgs() { Element = State.Element });
                                    }
                                }
                                else
                                {
                                    // The remaining fingers are re-snapshotted against the
                                    // element's current placement, so the element does not jump
                                    // when the next Move arrives.
                                    foreach (MovementState MovingObjectStates in MovingObject.States)
                                    {
                                        RefreshState(MovingObjectStates);
                                    }
                                    if (MovingObject.States.Count > 1)
                                    {
                                        UpdateMidpoint(MovingObject);
                                    }
                                    else
                                    {
                                        // With one finger left the midpoint is dropped; the Move
                                        // branch only reads it when two or more fingers remain.
                                        MovingObject.Midpoint = null;

                                        if (MultiPointRelease != null)
                                        {
                                            MultiPointRelease(this, new SelectionEventArgs() { Element = State.Element });
                                        }
                                    }
                                }
                            }

                            // Runs for both rotating and dragging fingers.
                            pts.Remove(pt.TouchDevice.Id);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Rebuilds the midpoint from all fingers and snapshots it. Midpoint must be non-null and
        /// the finger states already refreshed, since OriginalAngle is read from them. Each
        /// OffsetAngle is set so that Rotate returns the element's current angle for an unmoved
        /// finger.
        /// </summary>
        private void UpdateMidpoint(MovingObject MovingObject)
        {
            MovingObject.Midpoint.LastPosition = Midpoint(MovingObject.States.Select(o => o.LastPosition));

            RefreshState(MovingObject.Midpoint);
            foreach (MovementState MovingObjectStates in MovingObject.States)
            {
                MovingObjectStates.OffsetAngle = -GetAngleInDegrees(GetAngle(MovingObjectStates.LastPosition, MovingObject.Midpoint.LastPosition)) - MovingObjectStates.OriginalAngle;
            }
        }
        /// <summary>
        /// Snapshots a state from its LastPosition and the element's current placement. Example:
        /// element at (100,100), 80x40, centre (140,120), and finger at (150,110).
        /// OriginalRelativeCoords becomes (10,10) with y up, Offset becomes (50,10), and
        /// OriginalAngle is the handler's angle. The element must be a FrameworkElement for the
        /// centre to be computed.
        /// </summary>
        private void RefreshState(MovementState State)
        {
            State.OriginalRelativeCoords = FlipVertical(MapPoint(State.LastPosition, GetCenterPoint(State.Element as FrameworkElement)));
            State.OriginalPosition = GetPosition(State.Element);
            State.Offset = MapPoint(State.LastPosition, State.OriginalPosition);
            State.OriginalAngle = GetAngle(State.Element);
        }
        private Point Move(MovementState State)
        {
            return Move(State.LastPosition, State.OriginalRelativeCoords, State.OriginalPosition, State.OriginalAngle,State.Element);
        }
        /// <summary>
        /// Turns the snapshotted grip point around the element's centre by the angle change since
        /// the snapshot. It returns the top-left position that puts the grip point under
        /// LastPosition. Tracing the RefreshState example with no rotation: bearing 45 keeps
        /// (10,10), which flips to (10,-10). Added to centre (140,120) that gives (150,110), which
        /// is (50,10) from the old position. A finger now at (170,130) therefore yields (120,120).
        /// </summary>
        private Point Move(Point LastPosition,Point OriginalRelativeCoords,Point OriginalPosition, double OriginalAngle, UIElement element)
        {
            double OriginalBearing = GetAngleInDegrees(GetAngle(OriginalRelativeCoords));

            Point BaseCoords = FlipVertical(RotatePoint(OriginalRelativeCoords, OriginalBearing - (GetAngle(element) - OriginalAngle)));
            Point CenterPoint = GetCenterPointFromPosition(OriginalPosition, element as FrameworkElement);
            Point PositionalPoint = new Point(CenterPoint.X + BaseCoords.X, CenterPoint.Y + BaseCoords.Y);
            Point UpperLeftPoint = MapPoint(PositionalPoint, OriginalPosition);

            return MapPoint(LastPosition, UpperLeftPoint);
        }
        /// <summary>
        /// Returns this finger's y-up bearing from State2, negated, minus its OffsetAngle.
        /// </summary>
        private double Rotate(MovementState State, MovementState State2)
        {
            double Bearing = -GetAngleInDegrees(GetAngle(State.LastPosition, State2.LastPosition));
            return Bearing - State.OffsetAngle;
        }
        private Point GetCenterPoint(FrameworkElement Element)
        {
            return GetCenterPointFromPosition(GetPosition(Element), Element);
        }
        /// <summary>
        /// Adds half the element's rendered size to a top-left position.
        /// </summary>
        private static Point GetCenterPointFromPosition(Point Position, FrameworkElement Element)
        {
            return new Point(Position.X + Element.ActualWidth / 2, Position.Y + Element.ActualHeight / 2);
        }
        private static Point GetPositionFromCenterPoint(Point CenterPoint, FrameworkElement Element)
        {
            return new Point(CenterPoint.X + Element.ActualWidth / 2, CenterPoint.Y + Element.ActualHeight / 2);
        }
        /// <summary>
        /// Asks the GetPositionOfElement handler for the element's top-left position.
        /// </summary>
        private Point GetPosition(UIElement Element)
        {
            MovementEventArgs e = new MovementEventArgs() { Element = Element };

            if (GetPositionOfElement != null)
            {
                GetPositionOfElement(this, e);
            }

            return e.NewPosition;
        }
        /// <summary>
        /// Switches between screen coordinates (y down) and the y-up coordinates used for bearings.
        /// </summary>
        private static Point FlipVertical(Point Point)
        {
            return new Point(Point.X, -Point.Y);
        }
        /// <summary>
        /// Expresses a point relative to a new origin by subtraction.
        /// </summary>
        private static Point MapPoint(Point OriginalPoint, Point NewOrigin)
        {
            return new Point(OriginalPoint.X - NewOrigin.X, OriginalPoint.Y - NewOrigin.Y);
        }
        private static double GetAngleInRadians(double Angle)
        {
            return Math.PI * Angle / 180.0;
        }
        /// <summary>
        /// Angle in radians of the vector from the origin to p, from -pi/2 up to 3pi/2. For p at
        /// the origin, 0/0 is NaN, so the result is NaN.
        /// </summary>
        private static double GetAngle(Point p)
        {
            double angle = Math.Atan(p.Y / p.X);
            if (p.X < 0) { return Math.PI + angle; }
            return angle;
        }
        /// <summary>
        /// This is the bearing of p1 seen from p2 with y pointing up. With p1 directly above or
        /// below p2 the division gives an infinity, so the angle is +/-pi/2; it returns 0 only
        /// when the points are the same.
        /// </summary>
        private static double GetAngle(Point p1, Point p2)
        {
            double dx = p1.X - p2.X;
            double dy = p2.Y - p1.Y;
            if (dx == 0 & dy == 0) { return 0; }
            double angle = Math.Atan(dy / dx);
            if (dx < 0) { return Math.PI + angle; }
            return angle;
        }
        /// <summary>
        /// Does not rotate by an amount: it keeps the point's distance from the origin and sets its
        /// absolute angle in degrees. For example, (3,4) with 90 gives about (0,5).
        /// </summary>
        private static Point RotatePoint(Point OriginalPoint, double NewAngle)
        {
            double Radius = GetDistance(OriginalPoint, new Point());
            double NewRadians = GetAngleInRadians(NewAngle);
            double NewX = Math.Cos(NewRadians) * Radius;
            double NewY = Math.Sin(NewRadians) * Radius;

            return new Point(NewX, NewY);
        }
        private static double GetDistance(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }
        /// <summary>
        /// Centroid of the points; the sequence is enumerated twice, and an empty one makes Average
        /// throw.
        /// </summary>
        private static Point Midpoint(IEnumerable<Point> pts)
        {
            return new Point(pts.Average(o => o.X), pts.Average(o => o.Y));
        }
        /// <summary>
        /// Same result as the averaging overload for two points, built from the smaller coordinate
        /// plus half the gap.
        /// </summary>
        private static Point Midpoint(Point p1, Point p2)
        {
            return new Point(Math.Min(p1.X, p2.X) + Math.Abs((p1.X - p2.X) / 2), Math.Min(p1.Y, p2.Y) + Math.Abs((p1.Y - p2.Y) / 2));
        }
        private static double GetAngleInDegrees(double Angle)
        {
            return 180.0 * Angle / Math.PI;
        }
        #region Functions

        /// <summary>
        /// Read by Enable and Disable to pick the handler, so it should not change between the two
        /// calls.
        /// </summary>
        public bool DiagnosticMode = false;

            /// <summary>
            /// Each call adds another subscription, so calling it twice makes every frame be
            /// handled twice.
            /// </summary>
            public void Enable()
            {
            if (!DiagnosticMode)
            {
                Touch.FrameReported += new TouchFrameEventHandler(MoveAndRotate);
            }
            else
            {
                Touch.FrameReported += new TouchFrameEventHandler(ShowIt);
            }
        }

            /// <summary>
            /// Removing a new delegate works because delegates compare equal by target and method.
            /// </summary>
            public void Disable()
            {
            if (!DiagnosticMode)
            {
                Touch.FrameReported -= new TouchFrameEventHandler(MoveAndRotate);
            }
            else
            {
                Touch.FrameReported -= new TouchFrameEventHandler(ShowIt);
            }
        }
        /// <summary>
        /// Unsubscribes first, while DiagnosticMode still selects the handler that was added, then
        /// clears the per-finger and per-element tracking.
        /// </summary>
        public void Dispose()
        {
            Disable();
            LayoutRoot = null;

            MovingObjects.Clear();
            pts.Clear();
        }
        #endregion
    }
}
