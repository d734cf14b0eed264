namespace Zenronor.ChessProblems.Engine
{
    public static class SquareHelper
    {
        /// <summary>
        /// 0x88 square: row = square >> 4 (row 0 is rank 8), column = square &amp; 7; 0x64 gives "e2".
        /// </summary>
        public static string CoordToString(int square)
        {
            return CoordToString(square >> 4, square & 7);
        }

        public static string CoordToString(int row, int column)
        {
            return new string(new char[] { (char)('a' + column), (char)('8' - row) });
        }
    }
}
