namespace Zenronor.ChessProblems
{
    /// <summary>
    /// A board byte is a type | a colour flag, 0 for an empty square; piece &amp; 7 is the type.
    /// </summary>
    public class ChessPieceType
    {
        public const int Pawn = 1;
        public const int Knight = 2;
        public const int Bishop = 3;
        public const int Rook = 4;
        public const int Queen = 5;
        public const int King = 6;
        public const int White = 0x08;
        public const int Black = 0x10;
    }
}
