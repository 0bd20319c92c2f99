/*
 * Starts the embedded puzzle player and reports its unhandled errors. On startup it sets a black
 * grid as the root visual and builds a PuzzleConfig, from the host page's init parameters or from
 * a bundled XML file. It then configures a player factory and a loader, and either resumes a saved
 * game or loads the configured puzzle. Outside a debugger, an unhandled exception is sent to a web
 * service with browser details and marked handled. It is then rethrown as a JavaScript Error in
 * the host page on a later dispatcher pass.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Threading;

namespace EmbeddedPlayer
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Grid root = new Grid();
            root.Background = new SolidColorBrush(Colors.Black);
            
            // Silverlight accepts only one RootVisual assignment, so this black grid stays the
            // application's root for its whole run.
            this.RootVisual = root;
            
                PuzzleConfig config;

                // Init parameters win only when they carry PuzzleId. The dictionary Load then also
                // needs ImageUrl, Filename, Count and ShowPreview, and a missing key throws
                // KeyNotFoundException.
                if (e.InitParams.ContainsKey("PuzzleId"))
                {
                    config = PuzzleConfig.Load(e.InitParams);

                }
                else
                {
                    // The relative URI is passed on as a path string and read as a file named
                    // PuzzleConfig.xml relative to the application.
                    config = PuzzleConfig.Load(new Uri("PuzzleConfig.xml", UriKind.Relative));
                }

                


                Player.PuzzlePlayerFactory factory = new Player.PuzzlePlayerFactory()
                {
                     // Look and feel
                     ShowOptions = true, 
                     AllowWinChoices = true,
                     ShowHomeLink = false,
                     WinChoicesMode = Player.WinChoicesEnum.WinChoices_Standard,
                     WinBigSoundUri = new Uri("http://assets.example/cheering1.wma"),
                     WinLittleSoundUri = new Uri("http://assets.example/cheering2.wma"),
                     ClickSoundUri = new Uri("http://assets.example/PuzzleClick.wma"),

                     // this overrides the default game background for all cases.
                     BackgroundUri = new Uri("http://assets.example/images/wood.jpg"),

                     // this can be used for a small screen to help save bandwidth usage
                     FallbackBackgroundUri = new Uri("/Player;component/Images/wood_small.jpg",UriKind.Relative)
                };

                factory.PuzzleSetupFactory = null;
                factory.PuzzleLibrary = null;
                
                // The loader gets a delegate rather than an element, and each call to it creates a
                // new SSME.
                var loader  = new SimplePlayer.PuzzleLoader() 
                {

            // SmoothStreaming in a Silverlight Embedded Player

            
            LoadSmoothStreaming = ()=>{ return new JallaRia.SSME(); },

                    PuzzlePlayerFactory = factory,
                };


                // A game saved for this puzzle is offered first; declined, it is deleted.
                if (Player.MainPage.SavedGameExists(config.PuzzleId))
                {
                    // OK casts the loader's player to MainPage, restores the whole saved state and
                    // returns, so LoadPuzzle is never called. Cancel falls through to the delete
                    // and a fresh load.
                    if (System.Windows.MessageBox.Show("You have a saved game for this puzzle. Do you want to resume it?", "JallaRia", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        ((Player.MainPage)loader.GetPuzzlePlayer()).LoadEntireState();
                        return;
                    }
                    Player.MainPage.DeleteSavedGame();
                }

                // Reached with no saved game or after one was deleted; the five config values are
                // passed in this order.
                loader
                    .LoadPuzzle
                        (
                            config.Source,
                            config.Filename,
                            config.Count,
                            config.ShowPreview,
                            config.PuzzleId
                        );
                
         
        }


        /// <summary>
        /// The report holds the full exception text, a blank line, then browser name, version,
        /// platform and user agent, one per line. It is sent asynchronously, and no completion
        /// handler is attached, so the outcome is not observed here.
        /// </summary>
        private void LogException(Exception e)
        {
            var client = new JallaRia.Proxy.PuzzleServices.PuzzleStoreClient();
            string message = e.ToString();
            message += Environment.NewLine;
            message += Environment.NewLine;
            message += HtmlPage.BrowserInformation.Name + Environment.NewLine;
            message += HtmlPage.BrowserInformation.BrowserVersion + Environment.NewLine;
            message += HtmlPage.BrowserInformation.Platform + Environment.NewLine;
            message += HtmlPage.BrowserInformation.UserAgent + Environment.NewLine;

            client.ReportExceptionAsync(message);
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }


        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            
            // With a debugger attached, nothing is done, so the exception takes the runtime's
            // default course and the debugger can break on it.
            if (!Debugger.IsAttached)
            {
                // Any failure while building or sending the report is swallowed so the handler
                // cannot raise a second exception.
                try
                {
                    LogException(e.ExceptionObject);

                }
                catch
                {
                    // do nothing.
                }

                // Marking the exception handled stops the runtime from treating it as fatal.
                e.Handled = true;

                // Deferred to the dispatcher so the page script runs after this handler has
                // returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }

            
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled first, so the \n sequences added later are not doubled.
                // Double quotes become single quotes so they cannot close the JavaScript string.
                // CRLF is replaced before lone LF or CR, so each line break becomes one \n.
                // Example: a"b then CRLF then c becomes a'b\nc.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");

                // A failure of Eval or of building the message is swallowed, because this already
                // runs in error handling.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
