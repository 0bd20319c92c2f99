/*
 * Event data carrying a puzzle id, a count and a hide-preview flag.
 */
using System;
using System.Windows.Controls;
namespace Player
{
    public class SharePuzzleEventArgs : EventArgs
    {
        public string PuzzleId { get; set; }
        public int Count { get; set; }
        public bool HidePreview { get; set; }
    }
}
