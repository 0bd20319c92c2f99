/*
 * Holds player settings and hands them to a new MainPage, which it returns as the puzzle player.
 * Settings are copied when the player is built, so later changes to this factory do not reach a
 * player that already exists. The callback overload first links a new PuzzleLoader back to this
 * factory.
 */
using System;
using System.Collections.Generic;
using SimplePlayer;
using System.Windows.Controls;
using PuzzleEngine;

namespace Player
{
    public class PuzzlePlayerFactory : IPuzzlePlayerFactory
    {
        /// <summary>
        /// Defaults: options and win choices shown, home link hidden; WinChoicesMode keeps its enum
        /// default.
        /// </summary>
        public PuzzlePlayerFactory()
        {
            ShowOptions = true;
            AllowWinChoices = true;
            ShowHomeLink = false;
        }
        public IPuzzleSetup PuzzleSetup { get; set; }
        public IPuzzleSetupFactory PuzzleSetupFactory { get; set; }
        public IPuzzleLibrary PuzzleLibrary { get; set; }
        public ProgressPanel ProgressPanel { get; set; }
        public bool ShowOptions { get; set; }
        public bool AllowWinChoices { get; set; }
        public bool ShowHomeLink { get; set; }
        public WinChoicesEnum WinChoicesMode { get; set; }
        public Uri WinBigSoundUri { get; set; }
        public Uri WinLittleSoundUri { get; set; }
        public Uri ClickSoundUri { get; set; }
        public Uri BackgroundUri { get; set; }
        public Uri FallbackBackgroundUri { get; set; }

        public IPuzzlePlayer GetPuzzlePlayer(Func<IMediaElementLoader> LoadSmoothStreaming)
        {
            PuzzleLoader p = new PuzzleLoader();
            // The callback is only stored on the loader here, not invoked.
            p.LoadSmoothStreaming = LoadSmoothStreaming;
            p.PuzzlePlayerFactory = this;
            return GetPuzzlePlayer(p);
        }

        public IPuzzlePlayer GetPuzzlePlayer(PuzzleLoader PuzzleLoader)
        {
            // A setup control already on screen is taken off the root visual, which must be a
            // Panel, yet the same object is still handed to the player as PuzzleCreator.
            if (this.PuzzleSetup != null) {
                Panel panel = (Panel)System.Windows.Application.Current.RootVisual;
                panel.Children.Remove((System.Windows.UIElement)this.PuzzleSetup);
            }            

            MainPage mp = new MainPage(true, this.ShowOptions, ShowOptions, ShowHomeLink);
            mp.AllowWinChoices = AllowWinChoices;
            mp.WinChoicesMode = WinChoicesMode;
            mp.WinBigSoundUri = WinBigSoundUri;
            mp.WinLittleSoundUri = WinLittleSoundUri;            
            mp.ClickSoundUri = ClickSoundUri;
            mp.BackgroundUri = BackgroundUri;
            mp.FallbackBackgroundUri = FallbackBackgroundUri;
            mp.PuzzleLoader = PuzzleLoader;            
            mp.PuzzleCreator = this.PuzzleSetup;
            mp.PuzzleCreatorFactory = this.PuzzleSetupFactory;
            mp.PuzzleLibrary = this.PuzzleLibrary;

            return mp;
        }
    }
}
