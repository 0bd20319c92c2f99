/*
 * Lazily created shared instance that forwards tracking calls to a trackPage JavaScript function
 * on the hosting page.
 */
using System.Windows.Browser;

namespace Player
{
    public class Tracker
    {
        private static Tracker tracker;

        public static Tracker Current
        {
            get
            {
                if (tracker == null)
                {
                    tracker = new Tracker();
                }
                return tracker;
            }
        }

        public void Track(string category, string action, string label)
        {
            // HtmlPage is unavailable out of browser, so calls are skipped there; any script
            // failure is swallowed so tracking never breaks the caller.
            if (!System.Windows.Application.Current.IsRunningOutOfBrowser)
            {
                try
                {
                    HtmlPage.Window.Invoke("trackPage", new string[] { category, action, label });
                }
                catch
                {

                }
            }
        }
    }
}
