namespace Zenronor.ChessProblems
{
    /// <summary>
    /// Who plays black; the values index OptionsPage's gameModeStrings.
    /// </summary>
    public enum GameMode
    {
        ComputerPlaysBlack = 0,
        UserPlaysBlack = 1
    }
}
