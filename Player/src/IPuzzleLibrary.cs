/*
 * Contract for loading stock puzzles: callers start a load, check it or wait on it or its
 * completion event, then read the puzzles.
 */
using System;
using System.Collections.Generic;

namespace Player
{
    public interface IPuzzleLibrary
    {
        event EventHandler LoadingStockPuzzlesCompleted;

        bool IsStockPuzzlesLoaded();

        bool IsPendingStockPuzzlesLoad();

        void LoadStockPuzzles();

        void WaitForStockPuzzles();

        IEnumerable<PuzzleClient.StockPuzzle> GetStockPuzzles();
    } 
}
