/*
 * Interfaces for a resettable puzzle setup and a factory that supplies one.
 */
using PuzzleClient;

namespace Player
{
    public interface IPuzzleSetup
    {
        void Reset();
    }

    public interface IPuzzleSetupFactory
    {
        IPuzzleSetup GetPuzzleSetup();
    }
}
