namespace Zenronor.ChessProblems.Players
{
    /// <summary>
    /// The user: its moves come from the board, so SearchMove has nothing to do.
    /// </summary>
    public class HumanPlayer : Player
    {
    }
}
