/*
 * Carries the outcome of a load: Error stays null after the parameterless constructor, which marks
 * success, and holds the exception on failure.
 */
using System;

namespace PuzzleEngine
{
    public class FinishDownloadEventArgs : EventArgs
    {   
        public FinishDownloadEventArgs()
        {
        }

        public FinishDownloadEventArgs(Exception Error)
        {
            _Error = Error;
        }

        private Exception _Error;
        public Exception Error
        {
            get
            {
                return _Error;
            }
        }
    }
}
