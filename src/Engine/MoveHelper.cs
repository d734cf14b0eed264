/*
 * Packs chess moves into 16-bit values and converts them to and from text. Squares use a
 * 0x88-style index: row times 16 plus column, with row 0 as the eighth rank. A move keeps the from
 * column and row in bits 0–5, the to column and row in bits 6–11, and a special-move code in the
 * top four bits. Captured, GetMoveFromUCIString and GetNiceString read the board or the generated
 * valid moves, so the position passed in must be the one before the move is played.
 */
namespace Zenronor.ChessProblems.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class MoveHelper
    {
        /// <summary>
        /// The flags are whole codes in bits 12–15 (en passant 2, king castle 4, queen castle 5,
        /// knight 7, bishop 8, rook 9, queen 10). Callers therefore mask with MoveFlags and compare
        /// for equality rather than testing single bits.
        /// </summary>
        public const ushort EnPassent = 1 << 13;
        public const ushort CastleKing = 1 << 14;
        public const ushort CastleQueen = (1 << 14) + (1 << 12);
        public const ushort PromoteKnight = (1 << 14) + (1 << 13) + (1 << 12);
        public const ushort PromoteBishop = (1 << 15);
        public const ushort PromoteRook = (1 << 15) + (1 << 12);
        public const ushort PromoteQueen = (1 << 15) + (1 << 13);
        public const ushort MoveFlags = (15 << 12);
        public const ushort Invalid = 0xffff;

        public static int From(ushort move)
        {
            // Takes the low three bits as the column and moves bits 3–5 up one place into the row
            // nibble; for e2e4, packed as 0x934, this gives 4 | 0x60 = 0x64.
            return move & 7 | ((move << 1) & 0x70);
        }

        public static int To(ushort move)
        {
            // Unpacks bits 6–11 the same way: the column comes from bits 6–8, and bits 9–11 land
            // in the row nibble after a shift of five.
            return ((move >> 6) & 7) | ((move >> 5) & (0x70));
        }

        public static byte Captured(Position position, ushort move)
        {
            // Reads the target square before the move is made, so zero means the square is empty.
            // An en passant capture also lands on an empty square, which is why GetNiceString
            // checks the flag separately.
            return position.Board[To(move)];
        }

        public static ushort GenMove(int from, int to, int flags)
        {
            // Drops the unused 0x88 bit so row and column fit in six bits. e2 (0x64) becomes 0x34,
            // and e4 (0x44) becomes 0x24, shifted to 0x900, giving 0x934.
            int tmpMove = (from & 7) | ((from & 0x70) >> 1);
            tmpMove |= (((to & 7) | ((to & 0x70) >> 1)) << 6);
            return (ushort)(tmpMove | flags);
        }

        public static ushort GetMoveFromUCIString(Position position, string uciString)
        {
            // Expects at least four characters, each square a file letter then a rank digit; "e2"
            // gives (7-1)*16+4 = 0x64.
            byte from = (byte)((7 - (uciString[1] - '1')) * 16 + (uciString[0] - 'a'));
            byte to = (byte)((7 - (uciString[3] - '1')) * 16 + (uciString[2] - 'a'));
            ushort promotion = 0;
            // An unrecognised fifth character leaves promotion at zero, which then matches any
            // flags.
            if (uciString.Length == 5)
            {
                char promoteTo = Char.ToLower(uciString[4]);
                switch(promoteTo)
                {
                    case 'q':
                        promotion = PromoteQueen; break;
                    case 'n':
                        promotion = PromoteKnight; break;
                    case 'b':
                        promotion = PromoteBishop; break;
                    case 'r':
                        promotion = PromoteRook; break;
                }
            }
            // Returns the first generated move with matching squares; with no promotion letter,
            // that is whichever promotion the generator lists first.
            foreach (ushort move in position.GenerateValidMoves())
            {
                if (From(move) == from && To(move) == to && (promotion == 0 || (move & MoveFlags) == promotion)) return move;
            }
            throw new Exception("Didn't find a valid move");
        }

        public static string GetUCIString(ushort move)
        {
            string tmp = "";
            int from = From(move);
            int to = To(move);
            tmp += SquareHelper.CoordToString(from);
            tmp += SquareHelper.CoordToString(to);
            // Promotions add a lower-case letter, so e7e8 promoting to a queen gives "e7e8q".
            tmp += PromotionString(move).ToLower();
            return tmp;
        }

        public static string GetICCFString(ushort move)
        {
            int from = From(move);
            int to = To(move);
            // Square coordinates in our engine are hex-coded: column in the low nibble,
            // row in the high nibble counted from the eighth rank (0x77 is h1).
            // In ICCF format, a square is the file digit followed by the rank digit (81 for h1).
            from = ((from & 0xF) + 1) * 10 + (7 - ((from & 0xF0) >> 4)) + 1;
            to = ((to & 0xF) + 1) * 10 + (7 - ((to & 0xF0) >> 4)) + 1;
            // Then, add them to a string.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", from, to);
            // Finally, add promotion flags
            switch (move & MoveFlags)
            {
                case PromoteBishop: sb.Append("3"); break;
                case PromoteKnight: sb.Append("4"); break;
                case PromoteQueen: sb.Append("1"); break;
                case PromoteRook: sb.Append("2"); break;
            }
            return sb.ToString();
        }

        public static string GetNiceString(Position position, ushort move)
        {
            string tmp = "";
            if ((move & MoveFlags) == CastleKing) tmp = "O-O";
            else if ((move & MoveFlags) == CastleQueen) tmp = "O-O-O";
            else
            {
                int from = From(move);
                int to = To(move);
                int movePiece = position.Board[from] & 7;
                // Indexes by the low three bits of the board byte. Index 1 is a space, so pawns
                // get no letter after Trim, and 2 to 6 give N, B, R, Q, K.
                tmp += "  NBRQK "[movePiece];
                tmp = tmp.Trim();

                // Records the distinct columns and rows of every valid move of the same piece kind
                // to the same target, this move included, so a count above one means another piece
                // could also reach it.
                Dictionary<int, bool> fromCol = new Dictionary<int, bool>();
                Dictionary<int, bool> fromRow = new Dictionary<int, bool>();
                foreach (ushort curMove in position.GenerateValidMoves())
                {
                    int fromSquare = From(curMove);
                    if (To(curMove) == to && (position.Board[fromSquare] & 7) == (position.Board[from] & 7))
                    {
                        fromCol[fromSquare & 0xf] = true;
                        fromRow[fromSquare >> 4] = true;
                    }
                }
                bool usedFrom = false;
                // Columns are preferred. Two differing columns add the first character of the from
                // square, so knights on b1 and f1 going to d2 give "Nbd2"; three or more add the
                // whole square. Only when all share a column are rows used the same way, with the
                // second character.
                if (fromCol.Keys.Count > 1)
                {
                    if (fromCol.Keys.Count > 2)
                    {
                        usedFrom = true;
                        tmp += SquareHelper.CoordToString(from);
                    }
                    else
                    {
                        usedFrom = true;
                        tmp += SquareHelper.CoordToString(from)[0];
                    }
                }
                else if (fromRow.Keys.Count > 1)
                {
                    if (fromRow.Keys.Count > 2)
                    {
                        usedFrom = true;
                        tmp += SquareHelper.CoordToString(from);
                    }
                    else
                    {
                        usedFrom = true;
                        tmp += SquareHelper.CoordToString(from)[1];
                    }
                }
                byte captured = Captured(position, move);
                if (captured != 0 || (move & MoveFlags) == EnPassent)
                {
                    // A pawn capture without disambiguation names its from-square's first
                    // character, as in "exd5".
                    if (movePiece == 1 && !usedFrom) tmp += SquareHelper.CoordToString(from)[0];
                    tmp += "x";
                }
                tmp += SquareHelper.CoordToString(to);
                tmp += PromotionString(move);
            }
            return tmp;
        }

        private static string PromotionString(ushort move)
        {
            switch (move & MoveFlags)
            {
                case PromoteKnight: return "N";
                case PromoteBishop: return "B";
                case PromoteRook: return "R";
                case PromoteQueen: return "Q";
                default: return "";
            }
        }
    }
}
