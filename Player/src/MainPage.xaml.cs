using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Xml;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Browser;
using System.Collections.Generic;

using PuzzleEngine;
using PuzzleClient;
using JallaRia.Proxy.PuzzleServices;



namespace Player
{
	public partial class MainPage : UserControl, SimplePlayer.IPuzzlePlayer
	{
		const string File_LastPhoto = "LastPhoto.jpg";
		const string File_LastGame = "LastGame.xml";

		public MainPage()
		{
			InitializeComponent();
			Init(true, true, true, false);
		}
		public MainPage(bool ShowShare, bool ShowOptions, bool ShowNavControls, bool ShowHomeLink)
		{
			InitializeComponent();
			Init(ShowShare, ShowOptions, ShowNavControls, ShowHomeLink);
		}
		#region SimplePlayer specific properties
		public Uri WinBigSoundUri
		{
			get { return WinBigSound.Source; }
			set { WinBigSound.Source = value; }
		}
		public Uri WinLittleSoundUri
		{
			get { return WinLittleSound.Source; }
			set { WinLittleSound.Source = value; }
		}
		public Uri ClickSoundUri
		{
			get { return PuzzleTable.ClickSoundUri; }
			set { PuzzleTable.ClickSoundUri = value; }
		}
		Uri backgroundUri;
		public Uri BackgroundUri
		{
			get { return backgroundUri; }
			set
			{
				backgroundUri = value;
				if(value != null)
				{
					BackgroundImage.Source = new System.Windows.Media.Imaging.BitmapImage(value);
				}
			}
		}
		Uri fallbackBackgroundUri;
		public Uri FallbackBackgroundUri
		{
			get { return fallbackBackgroundUri; }
			set
			{
				fallbackBackgroundUri = value;
				if(value != null)
				{
					FallbackBackgroundImage.Source = new System.Windows.Media.Imaging.BitmapImage(value);
				}
			}
		}
		#endregion
		void Init(bool ShowShare, bool ShowOptions, bool ShowNavControls, bool ShowHomeLink)
		{
			//default values for some properties
			WinChoicesMode = WinChoicesEnum.WinChoices_Standard;
			AllowWinChoices = true;

			//bind animation
			Storyboard.SetTarget(DropInAnimation, this);

			SharePanel.Visibility = ShowShare ? Visibility.Visible : Visibility.Collapsed;
			LogoPanel.Visibility = ShowHomeLink ? Visibility.Visible : Visibility.Collapsed;
			OptionsPanel.Visibility = ShowOptions ? Visibility.Visible : Visibility.Collapsed;
			PuzzleTable.AllowZoom = ShowOptions;
			PuzzleTable.ShowControls = ShowNavControls;

			//this is needed to get the wiring between the button and the event handlers set up
			ButtonFullscreen.IsChecked = System.Windows.Application.Current.Host.Content.IsFullScreen;

			System.Windows.Application.Current.Host.Content.FullScreenChanged += new System.EventHandler(FullScreenChanged);
	    }

		TimeSpan bestTime;
		TimeSpan solveTime;
		
		/// <summary>
		/// Occurs when the puzzle has completed creating
		/// </summary>
		public event System.EventHandler CreatePuzzleCompleted;

		DateTime StartTime;
		System.Windows.Threading.DispatcherTimer Timer;

		public SimplePlayer.PuzzleLoader PuzzleLoader { get; set; }
		public IPuzzleSetup PuzzleCreator { get; set; }
		public IPuzzleSetupFactory PuzzleCreatorFactory { get; set; }
		public IPuzzleLibrary PuzzleLibrary { get; set; }

		public bool AllowWinChoices { get; set; }
		public WinChoicesEnum WinChoicesMode { get; set; }
		
		//Caches for puzzle loading
		SharePackage SharePackage;
		string PuzzleId;
		string Filename;
		int Count;
		Uri ImageUri;
		bool ShowPreview;
		IPuzzleBrush PuzzleBrush;

		public void CreatePuzzle(IPuzzleBrush PuzzleBrush, Uri ImageUri, string Filename, int Count, bool ShowPreview, string PuzzleId)
		{
			BeginCreatingPuzzle(PuzzleBrush, ImageUri, Filename, Count, ShowPreview, PuzzleId, PuzzleTable.ShowPuzzlePiece);
		}

		void UpdateShareUrls()
		{
			this.TweetThis.NavigateUri = this.SharePackage.GetTwitterUrl();
			this.TweetThis_Image.NavigateUri = this.TweetThis.NavigateUri;
			this.FacebookThis.NavigateUri = this.SharePackage.GetFacebookUrl();
			this.FacebookThis_Image.NavigateUri = this.FacebookThis.NavigateUri;
		}
		void FacebookThis_Click(object sender, RoutedEventArgs e)
		{			
			Tracker.Current.Track("Share", "Facebook", "");
			
			// When the share package is already ready, this click does nothing beyond the link's
			// own navigation to NavigateUri.
			if(!this.SharePackage.IsReadyToShare())
			{
				this.SharePackage.PuzzleReady += new System.EventHandler(FacebookThis_Ready);
				this.SharePackage.PuzzleNotReady += new System.EventHandler(FacebookThis_NotReady);
				// Each click that finds the package not ready attaches another pair of handlers,
				// and these stay until ready or not-ready fires.
				this.SharePackage.ReadyPuzzleAsync(PuzzleBrush, Count, Filename);
			}
		}
		
		void FacebookThis_NotReady(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(FacebookThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(FacebookThis_NotReady);
		}
		
		void FacebookThis_Ready(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(FacebookThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(FacebookThis_NotReady);	
			
			UpdateShareUrls();
			
			ExternalLink link = new ExternalLink();
			link.Url = this.FacebookThis.NavigateUri;
			link.LinkText = "Click here to post on Facebook";
			
			Grid RootGrid = (Grid)System.Windows.Application.Current.RootVisual;
			
			RootGrid.Children.Add(link);
		}
		
		void TweetThis_Click(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Share", "Tweet", "");
			
			if(!this.SharePackage.IsReadyToShare())
			{
				this.SharePackage.PuzzleReady += new System.EventHandler(TweetThis_Ready);
				this.SharePackage.PuzzleNotReady += new System.EventHandler(TweetThis_NotReady);
				this.SharePackage.ReadyPuzzleAsync(PuzzleBrush, Count, Filename);
			}			
		}
		
		void TweetThis_NotReady(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(TweetThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(TweetThis_NotReady);
		}
		
		void TweetThis_Ready(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(TweetThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(TweetThis_NotReady);	
		
			UpdateShareUrls();
			
			ExternalLink link = new ExternalLink();
			link.Url = this.TweetThis.NavigateUri;
			link.LinkText = "Click here to post on Twitter";
			
			Grid RootGrid = (Grid)System.Windows.Application.Current.RootVisual;
			
			RootGrid.Children.Add(link);
		}
		
		void EmailThis_Click(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Share", "Email", "");
			
			if(!this.SharePackage.IsReadyToShare())
			{
				//Setup variables for a deferred call
				this.SharePackage.PuzzleReady += new System.EventHandler(EmailThis_Ready);
				this.SharePackage.PuzzleNotReady += new System.EventHandler(EmailThis_NotReady);
				//Build the share package
				this.SharePackage.ReadyPuzzleAsync(PuzzleBrush, Count, Filename);
			}
			else
			{
				//Skip the share package process, go straight to the call now
				this.SharePackage.EmailThisGo();
			}
		}
		
		void EmailThis_NotReady(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(EmailThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(EmailThis_NotReady);
		}
		
		void EmailThis_Ready(object sender, System.EventArgs e)
		{
			//Remove deferred methods
			this.SharePackage.PuzzleReady -= new System.EventHandler(EmailThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(EmailThis_NotReady);	
			UpdateShareUrls();
			this.SharePackage.EmailThisGo();
		}

		void LinkThis_Click(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Share", "Link", "");
			
			if (!this.SharePackage.IsReadyToShare())
			{
				//Setup variables for a deferred call
				this.SharePackage.PuzzleReady += new System.EventHandler(LinkThis_Ready);
				this.SharePackage.PuzzleNotReady += new System.EventHandler(LinkThis_NotReady);
				//Build the share package
				this.SharePackage.ReadyPuzzleAsync(PuzzleBrush, Count, Filename);
			}
			else
			{
				//Skip the share package process, go straight to the call now
				this.SharePackage.LinkThisGo();
			}
		}
		
		void LinkThis_NotReady(object sender, System.EventArgs e)
		{
			this.SharePackage.PuzzleReady -= new System.EventHandler(LinkThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(LinkThis_NotReady);
		}
		
		void LinkThis_Ready(object sender, System.EventArgs e)
		{
			//Remove deferred methods
			this.SharePackage.PuzzleReady -= new System.EventHandler(LinkThis_Ready);
			this.SharePackage.PuzzleNotReady -= new System.EventHandler(LinkThis_NotReady);	
			UpdateShareUrls();
			this.SharePackage.LinkThisGo();
		}

		private List<string> PlayedPuzzles = new List<string>();
		
		#region Player methods
		bool BeginCreatingPuzzle(IPuzzleBrush PuzzleBrush, Uri ImageUri, string Filename, int Count, bool ShowPreview, string PuzzleId, Action<PuzzleFactory> ShowPiece)
		{
			this.PuzzleId = PuzzleId;
			this.PuzzleBrush = PuzzleBrush;
			this.Filename = Filename;
			this.Count = Count;
			this.ImageUri = ImageUri;
			this.ShowPreview = ShowPreview;
			
			//Only show the back button when we were passed a callback system.
			//Then it's in another software module and is used to call that.
			ButtonBack.Visibility = (PuzzleCreator == null) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			//but show the home button normally when we don't have callback
			ButtonHome.Visibility = (PuzzleCreator != null) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			
			if(ShowPreview)
			{
				// The preview keeps the image aspect ratio at 100 pixels wide. A 4:3 image gives a
				// ratio of 1.333 and a height of 75.
				double ratio = PuzzleBrush.Width / PuzzleBrush.Height;
				BoxImage.Height = BoxImage.Width / ratio;
				BoxImage.Fill = PuzzleBrush.GetBrush();
				(BoxImage.Clip as RectangleGeometry).Rect = new Rect(0, 0, 100, 100 / ratio);
				BoxImage.Visibility = Visibility.Visible;
				this.ButtonWin.Visibility = Visibility.Visible;
				this.ButtonHint.Visibility = Visibility.Visible;
			}
			else
			{
				BoxImage.Visibility = Visibility.Collapsed;
				this.ButtonWin.Visibility = Visibility.Collapsed;
				this.ButtonHint.Visibility = Visibility.Collapsed;
			}

			if(ImageUri != null)
			{
				PlayedPuzzles.Add(ImageUri.ToString());
			}

			//Always show the image off so the kid can learn where to put this stuff
			bool started = this.PuzzleTable.BeginCreatingPuzzle(PuzzleBrush, Count, true, ShowPiece);
			
			//Setup the share package
			if(PuzzleId != null)
			{
				// The share package takes the inverse of ShowPreview.
				this.SharePackage = new SharePackage(this.PuzzleId, Count, !ShowPreview);
				UpdateShareUrls();
			}
			else
			{
				SharePackage = new SharePackage();
			}		

			return started;
		}
		void PuzzleTable_AfterFinishCreatingPuzzle(object sender, EventArgs e)
		{
			this.bestTime = new TimeSpan(); //0
			BestTime.Visibility = System.Windows.Visibility.Collapsed;
			TimerBest.Text = bestTime.Hours.ToString("00") + ":" + bestTime.Minutes.ToString("00") + ":" + bestTime.Seconds.ToString("00");
			// Zero is shown as the placeholder text, then the stored best becomes MaxValue so any
			// real solve time counts as faster until the service replies.
			this.bestTime = TimeSpan.MaxValue;
			if(PuzzleId != null)
			{
				PuzzleStoreClient client = new PuzzleStoreClient();
				client.GetBestTimeCompleted += new EventHandler<GetBestTimeCompletedEventArgs>(this.Service_GetBestTimeCompleted);
				// The best time is requested for the piece count the table actually built, which
				// may differ from the requested Count.
				client.GetBestTimeAsync(PuzzleId, PuzzleTable.ActualPieceCount);
			}

			IdentificationCount = 0;
			this.StartTime = DateTime.Now;

			if(CreatePuzzleCompleted != null)
			{
				CreatePuzzleCompleted(this, new EventArgs());
			}
		}

		private void Service_GetBestTimeCompleted(object sender, GetBestTimeCompletedEventArgs e)
		{
			if(e.Error == null)
			{
				PuzzleStoreClient client = sender as PuzzleStoreClient;
				client.GetBestTimeCompleted -= new EventHandler<GetBestTimeCompletedEventArgs>(this.Service_GetBestTimeCompleted);
                
				if(e.Result.HasValue)
				{
                    this.bestTime = e.Result.Value;
                    TimerBest.Text = bestTime.Hours.ToString("00") + ":" + bestTime.Minutes.ToString("00") + ":" + bestTime.Seconds.ToString("00");
					BestTime.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}
		
		void PuzzleTable_IsPlayingChanged(object sender, EventArgs e)
		{
			ButtonWin.IsEnabled = PuzzleTable.IsPlaying;
			ButtonZoomIn.IsEnabled = PuzzleTable.IsPlaying;
			ButtonZoomOut.IsEnabled = PuzzleTable.IsPlaying;
			ButtonSave.IsEnabled = PuzzleTable.IsPlaying;
			ButtonHint.IsEnabled = PuzzleTable.IsPlaying;
			Zoom.IsEnabled = PuzzleTable.IsPlaying;

			//When the user has started assembling the puzzle:
			if(PuzzleTable.IsPlaying)
			{
				VisualStateManager.GoToState(this, "Begin", true);
				VisualStateManager.GoToState(this, "Playing", false);

				this.Timer = new System.Windows.Threading.DispatcherTimer();
				this.Timer.Interval = TimeSpan.FromSeconds(1);
				this.Timer.Tick += new EventHandler(Timer_Tick);
				this.Timer.Start();
			}
			//When the user has completed the puzzle:
			else
			{
				// IsPlaying turning false marks the end of play, so the solve time is captured
				// here from the start time set after creation.
				this.solveTime = DateTime.Now.Subtract(StartTime);  //We can tell they just won!

                VisualStateManager.GoToState(this, "Finished", true);
                // The timer is only stopped, detached and dropped here, so a new one is created
                // every time play starts.
                this.Timer.Stop();
                this.Timer.Tick -= new EventHandler(Timer_Tick);
                this.Timer = null;
				// Puzzles with 12 or more pieces get the big win sound. Stop before Play restarts
				// a sound that is still playing.
				if(Count >= 12)
				{
					WinBigSound.Stop();
					WinBigSound.Play();
				}
				else
				{
					WinLittleSound.Stop();
					WinLittleSound.Play();
				}

			}
		}

		TimeSpan TimeAgo;
		
		void Timer_Tick(object sender, EventArgs e)
		{
			this.TimeAgo = DateTime.Now.Subtract(StartTime);
			TimerText.Text = TimeAgo.Hours.ToString("00") + ":" + TimeAgo.Minutes.ToString("00") + ":" + TimeAgo.Seconds.ToString("00");
		}
		
		void PuzzleTable_AfterWin(object sender, EventArgs e)
		{
			//Enough time has past that the URL is downloaded and ready to go
			//For some reason we can't use the Replay Storyboard to do this off of the Played condition, 
			//so we are doing this off of the AfterWin event
			if(this.solveTime < this.bestTime && !PuzzleTable.Cheated)
			{
			    BestTime.Visibility = System.Windows.Visibility.Visible;
		        // Layout is forced so the best time, just made visible, has a position and width
		        // before the slide distance is measured.
		        BottomBar.UpdateLayout();
		        double start = TimerText.TransformToVisual(this).Transform(new Point(TimerText.ActualWidth, 0)).X;
		        double finish = TimerBest.TransformToVisual(this).Transform(new Point(TimerBest.ActualWidth, 0)).X;
		        Storyboard story = FindStoryboard(this.LayoutRoot, "TimeStates", "Best");
		        (story.Children[0] as DoubleAnimation).To = finish - start;
				VisualStateManager.GoToState(this, "Best", true);
			}
			else
			{
				VisualStateManager.GoToState(this, "Done", true);
			}

			this.ShowWinChoices();
		}
		
		public static Storyboard FindStoryboard(FrameworkElement parent, string groupName, string stateName)
		{
			// SingleOrDefault throws when two groups share the name, and a missing group ends in a
			// null dereference, so groupName must match exactly one group.
			VisualState match = VisualStateManager.GetVisualStateGroups(parent).Cast<VisualStateGroup>().Where(group => group.Name == groupName).SingleOrDefault().States.Cast<VisualState>().Where(state => state.Name == stateName).SingleOrDefault();
            return (match != null) ? match.Storyboard : null;
		}
		
		void PuzzleTable_AfterSolve(object sender, EventArgs e)
		{
			SendTimeToServer();
		}
		
		void SendTimeToServer()
		{
			Tracker.Current.Track("Play", "Win", solveTime.TotalSeconds.ToString());
			Tracker.Current.Track("Solve", Count.ToString(), Convert.ToInt32( Math.Round(solveTime.TotalMinutes)).ToString());			
		
			// Only clean solves of service puzzles are reported; custom photos have no puzzle id.
			if(PuzzleTable.Cheated == false && !String.IsNullOrEmpty(SharePackage.PuzzleId))
			{
				PuzzleStoreClient client = new PuzzleStoreClient();
				client.SolvePuzzleAsync(SharePackage.PuzzleId, PuzzleTable.ActualPieceCount, solveTime);
			}
		}

		void ButtonWin_Click(object sender, RoutedEventArgs e)
		{
			if(!PuzzleTable.IsAssemblingPuzzle)
			{
				Tracker.Current.Track("Play", "AutoWin", DateTime.Now.Subtract(StartTime).TotalSeconds.ToString());
				PuzzleTable.AssemblePuzzle();
			}
			else
			{
				Tracker.Current.Track("Play", "CancelAutoWin", "");
				this.ButtonWin.IsEnabled = false;
				
				PuzzleTable.AfterExit += new EventHandler(PuzzleTable_CancelAutoWin);
				// Cancelling waits for the table to exit, and the button stays disabled until
				// AfterExit fires.
				PuzzleTable.ExitASAP = true;
			}
        }
        void PuzzleTable_CancelAutoWin(object sender, EventArgs e)
        {
            PuzzleTable.AfterExit -= new EventHandler(PuzzleTable_CancelAutoWin);
            ButtonWin.IsEnabled = true;
        }
		void PuzzleTable_IsAssemblingPuzzleChanged(object sender, EventArgs e)
		{
			//When a puzzle has started assembling
			if(PuzzleTable.IsAssemblingPuzzle)
			{
				this.CaptionWin.Text = "Cancel";
			}
			//When a puzzle isn't being assembled
			else
			{
				this.CaptionWin.Text = "Auto Win!";
			}
			
			//Make sure that hints, auto saves, and zooms aren't triggered while the auto cheat is running
			this.ButtonHint.IsEnabled = !PuzzleTable.IsAssemblingPuzzle;
			this.ButtonSave.IsEnabled = !PuzzleTable.IsAssemblingPuzzle;
			this.ButtonZoomIn.IsEnabled = !PuzzleTable.IsAssemblingPuzzle;
			this.ButtonZoomOut.IsEnabled = !PuzzleTable.IsAssemblingPuzzle;
			this.Zoom.IsEnabled = !PuzzleTable.IsAssemblingPuzzle;
		}
		void ButtonReplay_Click(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Win", "Replay", "");
			if(!PuzzleTable.IsAssemblingPuzzle && !PuzzleTable.IsRewarding)
			{
				Replay();
			}
			else
			{
				// The ExitASAP check stops repeated clicks from attaching the replay handler more
				// than once while the exit is pending.
				if(!PuzzleTable.ExitASAP)
				{
					PuzzleTable.AfterExit += new EventHandler(ReplayASAP);
					PuzzleTable.ExitASAP = true;
				}
			}
		}
		void ReplayASAP(object sender, EventArgs e)
		{
			PuzzleTable.AfterExit -= new EventHandler(ReplayASAP);
			Replay();
		}
		void Replay()
		{
			if(WinChoices != null)
			{
				HideWinChoices();
			}

			PuzzleTable.Clear();
			PuzzleTable.NewGame();
			CreatePuzzle(PuzzleBrush, ImageUri, Filename, Count, ShowPreview, this.SharePackage.PuzzleId);
		}

		void WinChoices_Random(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Win", "Random", "");
			ButtonWin.IsEnabled = true;
			ButtonHint.IsEnabled = true;
			ButtonSave.IsEnabled = true;

			if (WinChoices != null)
			{
				HideWinChoices();
			}
			PuzzleTable.Clear();


			if(!PuzzleLibrary.IsStockPuzzlesLoaded())
			{
				if(!PuzzleLibrary.IsPendingStockPuzzlesLoad())
				{
					PuzzleLibrary.LoadStockPuzzles();
				}
				
				// The handler is attached even when a load is already pending, and is detached
				// after its first run.
				PuzzleLibrary.LoadingStockPuzzlesCompleted += FinishLoadingAndShowRandom;
				PuzzleLibrary.WaitForStockPuzzles();
			}
			else
			{
				ShowRandom();
			}
		}
		void FinishLoadingAndShowRandom(object sender, EventArgs e)
		{
			PuzzleLibrary.LoadingStockPuzzlesCompleted -= FinishLoadingAndShowRandom;
			ShowRandom();
		}
		void ShowRandom()
		{
			StockPuzzle puzzle = null;
			Random random = new Random();
			IEnumerable<StockPuzzle> PuzzleList = PuzzleLibrary.GetStockPuzzles();
			
			do
			{
			    // Previously played images are skipped, but only after at least one image was
			    // played, and only while some stock puzzle has not been played.
			    puzzle = PuzzleList.ElementAt(random.Next(0, PuzzleList.Count()));
			} while (ImageUri != null && PlayedPuzzles.Contains(puzzle.ImageUrl) && PuzzleList.Any(p => !PlayedPuzzles.Contains(p.ImageUrl)));
			
			if(WinChoices != null)
			{
				HideWinChoices();
			}

			PuzzleTable.Clear();
			PuzzleTable.NewGame();
			PuzzleLoader.LoadPuzzle(puzzle.ImageUrl, puzzle.Filename, Count, true, puzzle.PuzzleId);
		}

		private void ButtonHome_Click(object sender, RoutedEventArgs e)
		{
			if(PuzzleTable.IsPlaying){
				Tracker.Current.Track("Play", "Home", "");
			}
			else{
				Tracker.Current.Track("Win", "Home", "");
			}

			if(!PuzzleTable.IsAssemblingPuzzle && !PuzzleTable.IsRewarding)
			{
				GoHome();
			}
			else
			{
				// The ExitASAP check stops repeated clicks from attaching the home handler more
				// than once while the exit is pending.
				if(PuzzleTable.ExitASAP == false)
				{
					PuzzleTable.AfterExit += new EventHandler(GoHomeASAP);
					PuzzleTable.ExitASAP = true;				
				}
			}
		}
		void GoHomeASAP(object sender, EventArgs e)
		{
			PuzzleTable.AfterExit -= new EventHandler(GoHomeASAP);
			GoHome();
		}
		void GoHome()
		{
			if (System.Windows.Application.Current.Host.Content.IsFullScreen)
			{
				System.Windows.Application.Current.Host.Content.IsFullScreen = false;
			}
			if(WinChoices != null)
			{
			    HideWinChoices();
			}

			PuzzleTable.Dispose();
			if (PuzzleBrush is IDisposable)
			{
				((IDisposable)PuzzleBrush).Dispose();
			}

			Panel RootGrid = (Panel)System.Windows.Application.Current.RootVisual;
			//Keep going back to the Puzzle Selection screen
			if(this.PuzzleCreator != null)
			{
				RootGrid.Children.Add((UIElement)PuzzleCreator);
				RootGrid.Children.Remove(this);
				PuzzleCreator.Reset();
			}
			else if(System.Windows.Application.Current.IsRunningOutOfBrowser)
			{
				RootGrid.Children.Add((UIElement)PuzzleCreatorFactory.GetPuzzleSetup());
				RootGrid.Children.Remove(this);
			}
			else
			{
				System.Windows.Browser.HtmlPage.Window.Navigate(new Uri("http://www.jigsaw-home.example", UriKind.Absolute), "_top");			
			}
		}
		void ButtonFullscreen_Checked(object sender, RoutedEventArgs e)
		{
			System.Windows.Application.Current.Host.Content.IsFullScreen = true;
		}
		void ButtonFullscreen_Unchecked(object sender, RoutedEventArgs e)
		{
			System.Windows.Application.Current.Host.Content.IsFullScreen = false;
		}
		private void FullScreenChanged(object sender, System.EventArgs e)
		{
		    if (System.Windows.Application.Current.Host.Content.IsFullScreen)
			{
				Tracker.Current.Track("Play", "FullScreenOn", DateTime.Now.Subtract(StartTime).TotalSeconds.ToString());
			}
			else
			{
				Tracker.Current.Track("Play", "FullScreenOff", DateTime.Now.Subtract(StartTime).TotalSeconds.ToString());
			}
			
			ButtonFullscreen.IsChecked = System.Windows.Application.Current.Host.Content.IsFullScreen;
		}
		void ButtonHint_Checked(object sender, RoutedEventArgs e)
		{
			PuzzleTable.ShowHint();
			Tracker.Current.Track("Play", "HintOn", DateTime.Now.Subtract(StartTime).TotalSeconds.ToString());
		}
		void ButtonHint_Unchecked(object sender, RoutedEventArgs e)
		{
			PuzzleTable.HideHint();
			Tracker.Current.Track("Play", "HintOff", DateTime.Now.Subtract(StartTime).TotalSeconds.ToString());
		}
		void WinChoices_SaveImage(object sender, RoutedEventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			// The file type follows the puzzle file name, and anything not ending in .png is saved
			// as JPEG.
			if(Filename.EndsWith(".png"))
			{
				dialog.Filter = "PNG Image (*.png)|*.png";
				dialog.DefaultExt = ".png";
			}
			else
			{
				dialog.Filter = "JPEG Image (*.jpg)|*.jpg";
				dialog.DefaultExt = ".jpg";
			}
			if(dialog.ShowDialog().Value)
			{
				using(System.IO.Stream saveAs = dialog.OpenFile())
				{
					Helper.CopyStream(PuzzleBrush.GetOriginalStream(), saveAs);

					saveAs.Flush();
				}
				Tracker.Current.Track("Win", "Save", "");
			}
		}

		void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if(PuzzleTable != null)
			{
				this.PuzzleTable.Zoom = e.NewValue;
			}
		}

		void ButtonZoomIn_Click(object sender, RoutedEventArgs e)
		{
			this.PuzzleTable.ZoomIn();
		}
		void ButtonZoomOut_Click(object sender, RoutedEventArgs e)
		{
			this.PuzzleTable.ZoomOut();
		}

		void PuzzleTable_ZoomChanged(object sender, EventArgs e)
		{
			// The slider handler is detached while the value is set, so a zoom change from the
			// table does not feed back into the table.
			Zoom.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Zoom_ValueChanged);
			Zoom.Value = this.PuzzleTable.Zoom;
			Zoom.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Zoom_ValueChanged);
		}
		
		void ShowWinChoices()
		{
			ButtonRandom.Visibility = (PuzzleLibrary != null) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			// Saving the picture is offered only for puzzles that have an image Uri and an
			// original stream.
			ButtonSaveImage.Visibility = ((ImageUri != null) && (PuzzleBrush.GetOriginalStream() != null)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			//Only show if we are supposed to show it and this is the one we want to show
			WinChoices.Visibility = this.AllowWinChoices && (this.WinChoicesMode == WinChoicesEnum.WinChoices_Standard) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			MorePuzzles.Visibility = this.AllowWinChoices && (this.WinChoicesMode == WinChoicesEnum.WinChoices_MorePuzzles) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			this.DropInStoryboard.Begin();
		}

		void HideWinChoices()
		{
			// Stopping the storyboard takes WinChoicesHeight back to its base value, which closes
			// the row while the animation is still running.
			this.DropInStoryboard.Stop();

			WinChoices.Visibility = System.Windows.Visibility.Collapsed;
			MorePuzzles.Visibility = System.Windows.Visibility.Collapsed;
		}

		public static readonly DependencyProperty WinChoicesHeightProperty = DependencyProperty.Register(
			"WinChoicesHeight", typeof(double), typeof(MainPage), new PropertyMetadata((o, e) => ((MainPage)o).OnWinChoicesHeightDependencyPropertyChanged((double)e.NewValue)));

		void OnWinChoicesHeightDependencyPropertyChanged(double NewValue)
		{
		    WinChoicesRow.Height = new GridLength(NewValue);
		}

		void DropInAnimation_Completed(object sender, EventArgs e)
		{
			//Allow the height to grow automatically at the end of the animation
			if(this.AllowWinChoices)
			{
		        // After the drop-in reaches its fixed height the row switches to Auto so it can
		        // fit its content.
		        WinChoicesRow.Height = GridLength.Auto;
			}
		}

		void ButtonCustom_Click(object sender, RoutedEventArgs e)
		{
			Tracker.Current.Track("Win", "Custom", "");
			
			CustomImageDialog dialog = new CustomImageDialog();
			dialog.Close += new EventHandler(CustomImageDialog_Close);
			dialog.StartPuzzle += new EventHandler(CustomImageDialog_StartPuzzle);
			dialog.SharePuzzle += new EventHandler<SharePuzzleEventArgs>(CustomImageDialog_SharePuzzle);
		    Grid RootGrid = (Grid)System.Windows.Application.Current.RootVisual;
		    RootGrid.Children.Add(dialog);
		}
		void CustomImageDialog_Close(object sender, EventArgs e)
		{
			CustomImageDialog dialog = (CustomImageDialog)sender;
			dialog.Close -= new EventHandler(CustomImageDialog_Close);
			dialog.StartPuzzle -= new EventHandler(CustomImageDialog_StartPuzzle);
			dialog.SharePuzzle -= new EventHandler<SharePuzzleEventArgs>(CustomImageDialog_SharePuzzle);
		    Grid RootGrid = (Grid)System.Windows.Application.Current.RootVisual;
		    RootGrid.Children.Remove(dialog);
		}
		void CustomImageDialog_StartPuzzle(object sender, EventArgs e)
		{
			CustomImageDialog dialog = (CustomImageDialog)sender;
			IPuzzleBrush brush = dialog.CustomImage.PuzzleBrush;
			string filename = dialog.CustomImage.Filename;
			
			if(WinChoices != null)
			{
			    HideWinChoices();
			}
			PuzzleTable.Clear();
			PuzzleTable.NewGame();
			PuzzleLoader.LoadPuzzle(brush, null, filename, Count, true, null);
		}
		void CustomImageDialog_SharePuzzle(object sender, SharePuzzleEventArgs e)
		{
			SharePackage share = new SharePackage(e.PuzzleId, e.Count, e.HidePreview);
			share.ShowShareDialog();
		}

		#endregion
		#region Waffle mouse-over red line thing
		void BoxBorder_MouseEnter(object sender, MouseEventArgs e)
		{
			double TableOffset = this.OptionsPanel.ActualHeight - this.BoxImage.TransformToVisual(this.OptionsPanel).Transform(new Point()).Y;
			double Height = this.BoxImage.ActualHeight;
			// The preview grows to fill the space below it, with a scale of at most 6. For
			// example, 450 pixels of room over a 75 pixel preview gives a scale of 6.
			double TableGrowth = Math.Min(6, TableOffset / Height);
			DoubleAnimation xGrow = ((Storyboard) this.BoxImage.Resources["BoxGrow"]).Children[0] as DoubleAnimation;
			DoubleAnimation yGrow = ((Storyboard) this.BoxImage.Resources["BoxGrow"]).Children[1] as DoubleAnimation;
			xGrow.To = TableGrowth;
			yGrow.To = TableGrowth;
			((Storyboard) this.BoxImage.Resources["BoxGrow"]).Begin();
		}

		void BoxBorder_MouseLeave(object sender, MouseEventArgs e)
		{
			((Storyboard) this.BoxImage.Resources["BoxShrink"]).Begin();
		}
		#endregion
		#region Save/Load State
		void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			PuzzleState State = GetCurrentState();

			System.IO.Stream SerializedState = State.Serialize();
			long MinimumSizeNeeded = SerializedState.Length;
			//If the image is coming from a local source, save the image too.
			//We can't save the local Uri because a) it's huge, and b) it may load only temporarily.
			if(ImageUri == null)
			{
				// A game without an image Uri also stores the photo itself, so its bytes count
				// toward the space needed before any quota increase is requested.
				MinimumSizeNeeded += PuzzleBrush.GetOriginalStream().Length;
			}
			bool size_ok = false;
			//Open Isolated Storage
			using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
			{
				//Delete the old game, since there's no point allocating additional space for it
				if(file.FileExists(File_LastGame)) file.DeleteFile(File_LastGame);

				//Delete the local file, we we're going to resave it anyway, so we'll just take the space back for the 
				//expansion. In theory this will make it more likely that that IncreaseQuotaTo will work, since the file
				//may be larger than the existing quota
				if(file.FileExists(File_LastPhoto)) file.DeleteFile(File_LastPhoto);

				//Evaluate if we have enough space on the phone for the file.
				if(file.AvailableFreeSpace < MinimumSizeNeeded)
				{
					// Only the bytes missing beyond the current free space are added to the quota,
					// not the whole save size.
					long TotalSizeNeeded = MinimumSizeNeeded - file.AvailableFreeSpace;
					// Quota plus the shortfall, rounded up to whole megabytes. For example, a
					// quota of 1048576 bytes with a shortfall of 300000 bytes gives 1348576 /
					// 1048576 = 1, plus 1, so 2 MB.
					long RoundSize = (file.Quota + TotalSizeNeeded) / (1024L * 1024L) + 1L;
					long NewQuota = (RoundSize) * 1024L * 1024L;

					//Eh, hopefully this works against other scenarios where the quota isn't the issue
					size_ok = file.IncreaseQuotaTo(NewQuota);
				}
				else size_ok = true;
			}

			if(size_ok)
			{
				// input here is stream
				//Save to Isolated Storage
				SaveAnimation.Begin();
				bgSaver = new System.ComponentModel.BackgroundWorker();
				bgSaver.DoWork += new System.ComponentModel.DoWorkEventHandler(bgSaver_DoWork);
				bgSaver.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgSaver_RunWorkerCompleted);
				// The serialized state is passed to the worker, and the worker casts it to
				// MemoryStream, so State.Serialize must keep returning a MemoryStream.
				bgSaver.RunWorkerAsync(SerializedState);
			}
			else
			{
				CannotSaveGame();
			}
		}
		System.ComponentModel.BackgroundWorker bgSaver;
		void bgSaver_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			//do the saving!
			e.Result = SaveEntireState( (MemoryStream) e.Argument);
		}
		void bgSaver_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// The worker is created anew on every save, so the handlers of the one that finished
			// (a later save may have replaced it in the field) are detached here and the field is
			// cleared for the next save.
			((System.ComponentModel.BackgroundWorker)sender).DoWork -= new System.ComponentModel.DoWorkEventHandler(bgSaver_DoWork);
			((System.ComponentModel.BackgroundWorker)sender).RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(bgSaver_RunWorkerCompleted);
			bgSaver = null;
			if((bool)e.Result)
			{
				Grid RootGrid = (Grid)(System.Windows.Application.Current.RootVisual);
				MessageBox box = new MessageBox() { Text = "Your game has been saved. The next time you open JallaRia you will be asked if you want to resume."};
				box.Close += new EventHandler(CloseMessageBox);
				RootGrid.Children.Add(box);
			}
			else
			{
				// The save animation is stopped only on failure; on success it is left to finish
				// its own auto-reversing run.
				SaveAnimation.Stop();

				CannotSaveGame();
			}
		}
		void CannotSaveGame()
		{
			Grid RootGrid = (Grid)(System.Windows.Application.Current.RootVisual);
			MessageBox box = new MessageBox() { Text = "Sorry, your game could not be saved."};
			box.Close += new EventHandler(CloseMessageBox);
			RootGrid.Children.Add(box);
		}
		void CloseMessageBox(object sender, EventArgs e)
		{
			Grid RootGrid = (Grid)(System.Windows.Application.Current.RootVisual);
			RootGrid.Children.Remove((MessageBox)sender);
		}
		PuzzleState State;
		void PuzzleTable_FinishLoadingState(object sender, EventArgs e)
		{
			//Event fires even when the image is already there and loaded, hence the if these sections are here
			PuzzleTable.GoToZoom(State.Zoom, 1);
			PuzzleTable.SetTablePosition(new Point(State.XOffset, State.YOffset));
			State = null;
		}
		public void LoadEntireState()
		{
			State = LoadState();
	
			// The saved pieces must be handed to the table before the puzzle is created, because
			// creation places pieces with ShowSavedPuzzlePiece.
			PuzzleTable.PiecesToLoad = State.Pieces;
			
			//Figure out the image we're loading
			Uri ImageUri = null;
            if (!String.IsNullOrEmpty(State.ImageUrl))
			{
				// A game that has an image URL loads the picture again, a relative one from the
				// package; creation continues in the callback, so nothing after this branch runs
				// for it.
				ImageUri = new Uri(State.ImageUrl, UriKind.RelativeOrAbsolute);
				//Load the image then start the game
				PuzzleLoader.DownloadPuzzle(ImageUri, State.Filename, (o) => BeginCreatingPuzzle(o, ImageUri, State.Filename, State.Count, State.ShowPreview, State.PuzzleId, PuzzleTable.ShowSavedPuzzlePiece));
                return;
			}
			
			// A game without an image URL was saved from a local photo, so the copy kept in
			// isolated storage is used instead.
			Stream image = LoadPhoto();
			ImagePuzzleBrush brush = new ImagePuzzleBrush();
			brush.OpenImage(image);
			BeginCreatingPuzzle(brush, ImageUri, State.Filename, State.Count, State.ShowPreview, State.PuzzleId, PuzzleTable.ShowSavedPuzzlePiece);
		}
		//Crazy super state saving
		bool SaveEntireState(PuzzleState State)
		{
			//If we can't save the puzzle, don't try to save the photo
			if(!SaveState(State))
			{
				return false;
			}
			//Only save the photo if this is a local photo
			if(ImageUri == null && !SavePhoto(PuzzleBrush.GetOriginalStream()))
			{
				// The game file alone cannot be resumed without its photo, so a failed photo save
				// also removes the game just written.
				DeleteSavedGame();
				return false;
			}
			return true;
		}
		bool SaveEntireState(System.IO.Stream SerializedState)
		{
			//If we can't save the puzzle, don't try to save the photo
			if(!SaveState(SerializedState))
			{
				return false;
			}
			//Only save the photo if this is a local photo
			if(ImageUri == null && !SavePhoto(PuzzleBrush.GetOriginalStream()))
			{
				// The game file alone cannot be resumed without its photo, so a failed photo save
				// also removes the game just written.
				DeleteSavedGame();
				return false;
			}
			return true;
		}
		bool SaveEntireState()
		{
			return SaveEntireState(GetCurrentState());
		}
		PuzzleState GetCurrentState()
		{
			//Get the data from the puzzle
			PuzzleState State = new PuzzleState();
			State.Filename = Filename;
			State.Count = Count;
			if(ImageUri != null) 
			{
				State.ImageUrl = ImageUri.ToString();
			}
			State.ShowPreview = ShowPreview;
			State.PuzzleId = this.SharePackage.PuzzleId;
			State.Zoom = Zoom.Value;
			Point TablePosition = PuzzleTable.GetTablePosition();
			State.XOffset = TablePosition.X;
			State.YOffset = TablePosition.Y;
			// Elapsed time is rounded to whole seconds, so 12.6 seconds is saved as 13.
			State.TimeInSeconds = Convert.ToInt32(Math.Round(DateTime.Now.Subtract(StartTime).TotalSeconds));
			State.Cheated = PuzzleTable.Cheated;
			State.Pieces = PuzzleTable.GetPiecesState();
			return State;
		}
		//Save local photos (can't directly use Uri because it may go away)
		bool SavePhoto(Stream Stream)
		{
			return Helper.SaveToIsolatedStorage(Stream, File_LastPhoto, IsolatedStorageFile.GetUserStoreForApplication());
		}
		Stream LoadPhoto()
		{
			using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if(file.FileExists(File_LastPhoto))
				{
					// The file is copied into memory so the returned stream stays usable after
					// isolated storage is disposed; the caller receives it rewound.
					using(IsolatedStorageFileStream stream = new IsolatedStorageFileStream(File_LastPhoto, FileMode.Open, file))
					{
						MemoryStream source = new MemoryStream();
						Helper.CopyStream(stream, source);
						source.Flush();
						source.Position = 0;
						return source;
					}
				}
				return null;
			}
		}
		public static void DeleteSavedGame()
		{
			using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if(file.FileExists(File_LastGame)) file.DeleteFile(File_LastGame);
				if(file.FileExists(File_LastPhoto)) file.DeleteFile(File_LastPhoto);
			}
		}
		public static bool SavedGameExists(string PuzzleId)
		{
			try
			{
			using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if(PuzzleId == null)
				{
					return file.FileExists(File_LastGame);
				}
				else
				{
					// LoadState returns null when no game file exists; the resulting exception is
					// caught below and reported as false.
					PuzzleState State = LoadState();
					return State.PuzzleId == PuzzleId;
				}
			}
			}
			catch { return false; }
		}
		static bool SaveState(PuzzleState State)
		{
			using(Stream serializedState = State.Serialize())
			{
				return SaveState(serializedState);
			}
		}
		static bool SaveState(System.IO.Stream SerializedState)
		{
			return Helper.SaveToIsolatedStorage(SerializedState, File_LastGame, IsolatedStorageFile.GetUserStoreForApplication());
		}
		static PuzzleState LoadState()
		{
			using(IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if(file.FileExists(File_LastGame))
				{
					using(IsolatedStorageFileStream stream = new IsolatedStorageFileStream(File_LastGame, FileMode.Open, file))
					{
						return PuzzleState.Load(XmlReader.Create(stream, new XmlReaderSettings() {IgnoreProcessingInstructions = true, IgnoreComments = true, IgnoreWhitespace = true}));
					}
				}
				return null;
			}
		}
		#endregion
		
		//Workaround for a Silverlight bug with the ToolTipService.ToolTip property.
		//This is necessary to ensure that the share panel does not become obscured
		//if the player selects the sharing controls accidentally while playing a
		//puzzle.  If you attempt to implement the tooltip-based part by putting
		//<ToolTipService.ToolTip> elements on each of the buttons, they will appear
		//briefly until the mouse moves out of any of the buttons even though the
		//tooltips are otherwise configured for manual opening and closing.  Since
		//tooltips on the buttons are otherwise not required, we can resize the
		//buttons and therefore their backgrounds to cover the region occupied by
		//the visible UI.  This way, we don't have to apply the tooltips directly
		//to the controls.
		double? ShareContainerDesiredSize;
		void ShareOuterContainer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			//Wait for the initial layout to be performed.
			if (ShareContainerDesiredSize.HasValue)
			{
				UpdateSharePanelDisplay(e.NewSize.Width);
			}
		}
		void ShareInnerContainer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			//Stop listening for layout-initiated changes.
			ShareInnerContainer.SizeChanged -= ShareInnerContainer_SizeChanged;
			// This width is measured once, when all share labels are visible, and is then used as
			// the width they need.
			ShareContainerDesiredSize = ShareInnerContainer.ActualWidth;
			//Trigger an automatic resize.
			UpdateSharePanelDisplay(ShareOuterContainer.ActualWidth);
		}
		void UpdateSharePanelDisplay(double ShareOuterContainerWidth)
		{
			//Work around the bug described above.
			if (ShareOuterContainerWidth < ShareContainerDesiredSize && ShareContainerDesiredSize.HasValue)
			{
				TweetThis.Visibility = Visibility.Collapsed;
				FacebookThis.Visibility = Visibility.Collapsed;
				EmailThis.Visibility = Visibility.Collapsed;
				LinkThis.Visibility = Visibility.Collapsed;
			}
			else
			{
				TweetThis.Visibility = Visibility.Visible;
				FacebookThis.Visibility = Visibility.Visible;
				EmailThis.Visibility = Visibility.Visible;
				LinkThis.Visibility = Visibility.Visible;
			}
		}
		
		private void BackgroundImage_ImageOpened(object sender, RoutedEventArgs e)
		{
			FallbackBackgroundImage.Visibility = Visibility.Collapsed;
		}

		private void PuzzleTable_CountPiece(object sender, EventArgs e)
		{
			IdentificationCount++;
		}
		/// <summary>
		/// The count is reset when a puzzle finishes creating, and incremented once for each
		/// CountPiece event.
		/// </summary>
		int IdentificationCount;
		
		private void Backdrop_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			((UIElement)sender).Clip = new RectangleGeometry() { Rect = new Rect(new Point(0,0), e.NewSize), RadiusX = 30, RadiusY = 30 };
		}
	}
}
