/*
 * Maps a board byte (a piece type OR'd with the White or Black flag) to a new control that draws
 * that piece, and makes the control ignore taps.
 */
using System;
using System.Windows.Controls;
using Zenronor.ChessProblems.PieceControls;

namespace Zenronor.ChessProblems
{
    /// <summary>
    /// Makes the control that shows a board byte (type | colour flag).
    /// </summary>
    public class ChessPieceFactory
    {
        /// <summary>
        /// Only the twelve colour-and-type combinations are accepted; 0, a bare type or a byte with
        /// both colour flags throws ArgumentException, so callers pass occupied squares only. Each
        /// call returns a new control.
        /// </summary>
        public static UserControl CreatePiece(int piece)
        {
            UserControl control;
            switch (piece)
            {
                // The case values are the board bytes themselves, e.g. White | Knight = 0x08 | 2 =
                // 10 and Black | King = 0x10 | 6 = 22.
                case ChessPieceType.White | ChessPieceType.Pawn: control = new WhitePawnControl(); break;
                case ChessPieceType.White | ChessPieceType.Knight: control = new WhiteKnightControl(); break;
                case ChessPieceType.White | ChessPieceType.Bishop: control = new WhiteBishopControl(); break;
                case ChessPieceType.White | ChessPieceType.Rook: control = new WhiteRookControl(); break;
                case ChessPieceType.White | ChessPieceType.Queen: control = new WhiteQueenControl(); break;
                case ChessPieceType.White | ChessPieceType.King: control = new WhiteKingControl(); break;
                case ChessPieceType.Black | ChessPieceType.Pawn: control = new BlackPawnControl(); break;
                case ChessPieceType.Black | ChessPieceType.Knight: control = new BlackKnightControl(); break;
                case ChessPieceType.Black | ChessPieceType.Bishop: control = new BlackBishopControl(); break;
                case ChessPieceType.Black | ChessPieceType.Rook: control = new BlackRookControl(); break;
                case ChessPieceType.Black | ChessPieceType.Queen: control = new BlackQueenControl(); break;
                case ChessPieceType.Black | ChessPieceType.King: control = new BlackKingControl(); break;
                default: throw new ArgumentException("Unknown piece " + piece);
            }
            // The board's squares take the taps, not the pieces on them.
            control.IsHitTestVisible = false;
            return control;
        }
    }
}
