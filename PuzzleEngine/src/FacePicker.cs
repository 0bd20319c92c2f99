using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using FaceLight;
using System.Linq;

namespace PuzzleEngine
{
    /// <summary>
    /// Determines where the face is at in a given photo.
    /// </summary>
    public class FacePicker
    {
        /// <summary>
        /// Signature of the handler for GetFacePieceCompleted; the piece arrives in e.Result, and
        /// e.Error is always null here.
        /// </summary>
        public delegate void GetFacePieceCompletedEventHandler(object sender, GetFacePieceCompletedEventArgs e);

        /// <summary>
        /// Occurs when the GetFacePiece function is completed
        /// </summary>
        public event GetFacePieceCompletedEventHandler GetFacePieceCompleted;

        /// <summary>
        /// Gets an InteractivePieceBase corresponding with the location of the face.
        /// </summary>
        /// <param name="PuzzleBrush"></param>
        /// <param name="userstate"></param>
        public void GetFacePieceAsync(IPuzzleBrush PuzzleBrush, object userstate)
        {
            // Face detection runs on the calling thread, and only building the piece is deferred
            // to the dispatcher.
            Point BestPoint;

            // Only an image brush can be searched for a face; any other brush falls back to the
            // centre of the brush.
            if (PuzzleBrush is ImagePuzzleBrush)
            {
                WriteableBitmap wb = ((ImagePuzzleBrush)PuzzleBrush).GetWriteableBitmap();
                if (wb != null)
                {
                    FaceLight.Helper helper = new FaceLight.Helper();
                    // Without a detected face the centre of the brush is used.
                    BestPoint = helper.FindFaceCoords(wb).DefaultIfEmpty(new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2)).First();
                }
                else
                {
                    // With no bitmap the centre is used, e.g. a 1200x900 brush gives (600, 450).
                    BestPoint = new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2);
                }
            }
            else
                BestPoint = new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2);

            System.Action action = new System.Action(() =>
            {
                // Fixed piece size of 300 by 100, since 800/3 is about 266.7 and the height is
                // double division.
                InteractivePieceBase pc = GetPieceAtPosition(PuzzleBrush, 300d, 800d / 3, BestPoint);
                // Layout is forced so the piece has its measured size before subscribers receive
                // it.
                pc.UpdateLayout();
                if (this.GetFacePieceCompleted != null)
                {
                    this.GetFacePieceCompleted(this, new GetFacePieceCompletedEventArgs(null, false, userstate) { Result = pc });
                }
            });
            // Posted to the UI dispatcher, so the event always fires later on the UI thread, even
            // when called from it.
            Deployment.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Gets an InteractivePieceBase corresponding with the location of the face.
        /// </summary>
        /// <param name="PuzzleBrush"></param>
        /// <param name="userstate"></param>
        public void GetFacePieceAsync(IPuzzleBrush PuzzleBrush, int Count, object userstate)
        {
            Point BestPoint;

            if (PuzzleBrush is ImagePuzzleBrush)
            {
                WriteableBitmap wb = ((ImagePuzzleBrush)PuzzleBrush).GetWriteableBitmap();
                if (wb != null)
                {
                    FaceLight.Helper helper = new FaceLight.Helper();
                    BestPoint = helper.FindFaceCoords(wb).DefaultIfEmpty(new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2)).First();
                }
                else
                {
                    BestPoint = new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2);
                }
            }
            else
                BestPoint = new Point(PuzzleBrush.Width / 2, PuzzleBrush.Height / 2);

            System.Action action = new System.Action(() =>
            {
                // Piece size is derived from Count so the piece matches the cell shape of a puzzle
                // with that many pieces.
                InteractivePieceBase pc = GetPieceAtPosition(PuzzleBrush, Count, BestPoint);
                pc.UpdateLayout();
                if (this.GetFacePieceCompleted != null)
                {
                    this.GetFacePieceCompleted(this, new GetFacePieceCompletedEventArgs(null, false, userstate) { Result = pc });
                }
            });
            Deployment.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Gets an InteractivePieceBase at a given position with a given count of pieces.
        /// </summary>
        /// <param name="PuzzleBrush"></param>
        /// <param name="Count"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static InteractivePieceBase GetPieceAtPosition(IPuzzleBrush PuzzleBrush, int Count, Point position)
        {
            double PieceWidth = 300;
            double PieceHeight = 300;

            // A zero Height gives an infinite or NaN ratio, and Convert.ToInt32 below then throws.
            double PotentialAspectRatio = PuzzleBrush.Width / PuzzleBrush.Height;

            // Grid that keeps cells near square; e.g. Count 12 on a 4:3 photo gives
            // round(sqrt(16))=4 columns and round(sqrt(9))=3 rows.
            int horizontalCount = Convert.ToInt32(Math.Round(Math.Sqrt(Count * PotentialAspectRatio)));
            int verticalCount = Convert.ToInt32(Math.Round(Math.Sqrt(Count / PotentialAspectRatio)));

            // Cell aspect ratio of that grid; 4x3 cells of a 1200x900 photo give 300/300 = 1.
            double piecePotentialAspectRatio = (PuzzleBrush.Width / horizontalCount) / (PuzzleBrush.Height / verticalCount);

            // The 300x300 box is shrunk on one side so the piece keeps the cell's aspect ratio
            // inside it.
            bool NotWide = PieceWidth / PieceHeight > piecePotentialAspectRatio;
            PieceHeight = NotWide ? PieceHeight : PieceWidth / piecePotentialAspectRatio;
            PieceWidth = !NotWide ? PieceWidth : PieceHeight * piecePotentialAspectRatio;

            return GetPieceAtPosition(PuzzleBrush, PieceWidth, PieceHeight, position);
        }

        /// <summary>
        /// Gets an InteractivePieceBase at a given position with a given size of pieces.
        /// </summary>
        /// <param name="PuzzleBrush"></param>
        /// <param name="PieceWidth"></param>
        /// <param name="PieceHeight"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static InteractivePieceBase GetPieceAtPosition(IPuzzleBrush PuzzleBrush, double PieceWidth, double PieceHeight, Point position)
        {
            // A throwaway factory for one piece with random shapes; the result is not tied to any
            // shown puzzle.
            PuzzleFactory PuzzleFactory = new PuzzleFactory();
            PuzzleFactory.Randomize = true;
            PuzzleFactory.GetInteractivePiece = () => new InteractivePieceBase();

            PuzzleFactory.PieceHeight = PieceHeight;
            PuzzleFactory.PieceWidth = PieceWidth;
            PuzzleFactory.PuzzleBrush = PuzzleBrush;

            //init puzzle with overlap = 25%
            PuzzleFactory.InitPuzzleForSinglePiece(null, 0.25);

            // The piece is picked by the given point, which is in brush coordinates.
            return PuzzleFactory.GetPiece(position, false);
        }

        /// <summary>
        /// Provides data for the GetFacePieceCompleted event.
        /// </summary>
        public class GetFacePieceCompletedEventArgs : AsyncCompletedEventArgs
        {
            /// <summary>
            /// The InteractivePieceBase corresponding to the face.
            /// </summary>
            public InteractivePieceBase Result;

            public GetFacePieceCompletedEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { }

        }
    }
}
