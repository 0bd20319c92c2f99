/*
 * Adapts a smooth streaming media element to IMediaElementLoader. The interface's MediaOpened and
 * MediaFailed events forward to the base element's events. MediaElement is taken from the template
 * part named "MediaElement" when the template is applied, and MediaElementChanged is then raised.
 * LoadMedia sets stretch, mute and the manifest source, and the media replays from the start
 * whenever it ends.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Web.Media.SmoothStreaming;
using PuzzleEngine;

namespace JallaRia
{
    public class SSME : SmoothStreamingMediaElement, IMediaElementLoader
    {

        #region ====== IMediaElementLoader implementation ======

        event RoutedEventHandler IMediaElementLoader.MediaOpened
        {
            add
            {
                this.MediaOpened += value;
            }
            remove
            {
                this.MediaOpened -= value;
            }
        }

        event EventHandler<ExceptionRoutedEventArgs> IMediaElementLoader.MediaFailed
        {
            add
            {
                this.MediaFailed += value;
            }
            remove
            {
                this.MediaFailed -= value;
            }
        }

        public MediaElement MediaElement { get; private set; }

        public event EventHandler MediaElementChanged;

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Null when the template lacks the part or it is not a MediaElement. Subscribers are
            // notified even then.
            this.MediaElement = GetTemplateChild("MediaElement") as MediaElement;
            if (MediaElementChanged != null)
            {
                MediaElementChanged(this, EventArgs.Empty);
            }
        }

        
        public void LoadMedia(Uri manifestUri, bool IsMuted, System.Windows.Media.Stretch stretch)
        {
             this.Stretch = stretch;
             this.IsMuted = IsMuted;
             this.MediaEnded += SSME_MediaEnded;
             this.SmoothStreamingSource = manifestUri;
        }

        void SSME_MediaEnded(object sender, RoutedEventArgs e)
        {

            // Rewinding to zero and calling Play again makes the media loop without end.
            this.Position = TimeSpan.FromSeconds(0);
            this.Play();
        }
    }
}
