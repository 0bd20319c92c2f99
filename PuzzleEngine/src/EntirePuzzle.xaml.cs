/*
 * Wraps a XAML puzzle view whose canvas fill shows the picture and whose single path draws the cut
 * lines, and runs a two-stage wipe of those lines. WipeLines starts HideLinesStoryboard; its
 * completion starts ReallyHideLinesStoryboard, whose completion clears the flags and raises
 * WipeLinesCompleted. HideInProgress and ReallyHideInProgress mark which stage is running, so
 * FinishWipe knows what to skip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace PuzzleEngine
{
    public partial class EntirePuzzle : UserControl
    {
        public EntirePuzzle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the canvas fill, so the picture shown is whatever brush is set here.
        /// </summary>
        public Brush Brush
        {
            get { return this.PuzzleCanvas.Fill; }
            set { this.PuzzleCanvas.Fill = value; }
        }

        public event EventHandler WipeLinesCompleted;
        /// <summary>
        /// True from WipeLines until the second stage completes, whether through the storyboard or
        /// through FinishWipe.
        /// </summary>
        public bool WipeInProgress;
        bool HideInProgress;
        bool ReallyHideInProgress;
        
        public void WipeLines()
        {
            this.WipeInProgress = true;
            this.HideInProgress = true;
            // Removed first, so calling WipeLines again before the storyboard completes still
            // leaves one handler.
            this.HideLinesStoryboard.Completed -= new EventHandler(HideLinesStoryboard_Complete);
            this.HideLinesStoryboard.Completed += new EventHandler(HideLinesStoryboard_Complete);
            this.HideLinesStoryboard.Begin();
        }
        
        void HideLinesStoryboard_Complete(object sender, EventArgs e)
        {
            this.HideInProgress = false;
            this.ReallyHideInProgress = true;
            // Detaches itself so a later wipe starts the second stage only once; the second
            // stage's handler is attached only at this point.
            this.HideLinesStoryboard.Completed -= new EventHandler(HideLinesStoryboard_Complete);
            this.ReallyHideLinesStoryboard.Completed += new EventHandler(ReallyHideLinesStoryboard_Complete);
            this.ReallyHideLinesStoryboard.Begin();
        }
        
        void ReallyHideLinesStoryboard_Complete(object sender, EventArgs e)
        {
            this.WipeInProgress = false;
            this.ReallyHideInProgress = false;
            this.ReallyHideLinesStoryboard.Completed -= new EventHandler(ReallyHideLinesStoryboard_Complete);
            if(this.WipeLinesCompleted != null){
                this.WipeLinesCompleted(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Jumps to the end of the current wipe animation.
        /// </summary>
        public void FinishWipe()
        {
            // With neither stage running, nothing happens.
            if (this.HideInProgress)
            {
                this.HideInProgress = false;
                this.HideLinesStoryboard.Stop();
                this.ReallyHideLinesStoryboard.Begin();
                this.ReallyHideLinesStoryboard.SkipToFill();
                // Called directly instead of waiting on Completed, because in this branch the
                // second stage's handler was never attached; this resets both flags and raises
                // WipeLinesCompleted.
                this.ReallyHideLinesStoryboard_Complete(this, EventArgs.Empty);
            }
            else if(this.ReallyHideInProgress){
                this.ReallyHideLinesStoryboard.SkipToFill();
                this.ReallyHideLinesStoryboard_Complete(this, EventArgs.Empty);
            }
        }
        
        public Brush LineBrush{
            get{
                return this.OneBigLine.Stroke;
            }
            set{
                this.OneBigLine.Stroke = value;
            }
        }
        
        public Path Line{
            get{
                return OneBigLine;
            }
            set{
                // Only the field changes; LineBrush and later reads use the new path.
                OneBigLine = value;
            }
        }
    }
}
