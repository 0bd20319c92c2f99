namespace Player
{
    /// <summary>
    /// Lists two win choices: the standard one and one for more puzzles.
    /// </summary>
    public enum WinChoicesEnum
    {
        WinChoices_Standard,
        WinChoices_MorePuzzles
    }
}
