using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PuzzleEngine
{
    /// <summary>
    /// This interface is used by the puzzle brush loader to load a video by a
    /// smoothstreamed manifest file. It is coded in the FaceLight.Media library,
    /// but it should still be accesable without referencing the library.
    /// </summary>
    public interface IMediaElementLoader
    {
        /// <summary>
        /// Raised once the media can play; the loader then hands out its MediaElement.
        /// </summary>
        event RoutedEventHandler MediaOpened;
        event EventHandler<ExceptionRoutedEventArgs> MediaFailed;
        void LoadMedia(Uri manifestUri, bool IsMuted, Stretch stretch);
        /// <summary>
        /// Raised when the MediaElement property starts referring to a different element.
        /// </summary>
        event EventHandler MediaElementChanged;
        MediaElement MediaElement { get; }

    }
}
