/*
 * Event argument types for selection, rotation and movement, each carrying the affected element;
 * internal records of per-element movement state, grouped with a midpoint state; and an interface
 * for objects that can be rotated by a handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TouchManipulation
{
    public class SelectionEventArgs : EventArgs
    {
        public UIElement Element;
    }

    /// <summary>
    /// Derives from SelectionEventArgs, so rotation handlers also receive the Element.
    /// </summary>
    public class RotationEventArgs: SelectionEventArgs
    {
        public double NewAngle;
    }

    public class MovementEventArgs : SelectionEventArgs
    {
        public Point NewPosition;
    }

    internal class MovingObject
    {
        public MovementState Midpoint;
        /// <summary>
        /// Starts as an empty list, so states can be added without a null check.
        /// </summary>
        public List<MovementState> States = new List<MovementState>();
    }

    internal class MovementState
    {
        public UIElement Element;
        public Point Offset;
        public double OffsetAngle;

        public double OriginalAngle;
        public Point OriginalRelativeCoords;
        public Point OriginalPosition;
        public double OldAngle; // stari ugao

        public Point LastPosition;
        public bool IsRotating;
    }

    /// <summary>
    /// Each method takes a point, so implementers decide from it whether a handle is hit.
    /// </summary>
    public interface IRotatableObject
    {
        bool IsOverRotationHandle(Point p);
        void StartRotation(Point p);
        void DoRotation(Point p);
        void ReleaseRotation();
    }
}
