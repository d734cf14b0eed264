namespace Zenronor.ChessProblems.Engine
{
    /// <summary>
    /// Side to move values, compared with Position.ToMove.
    /// </summary>
    public class Color
    {
        public const int White = 1;
        public const int Black = 0;
    }
}
