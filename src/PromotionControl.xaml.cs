/*
 * Offers the four promotion pieces for a pending move and records the choice in the move's top
 * bits. The constructor places queen, rook, bishop and knight controls in grid columns 0 to 3.
 * Each is built from the piece type OR-ed with the given color, and each tap is wired to a handler
 * that calls PieceSelected with the bare piece type. PieceSelected rewrites Move with the matching
 * promotion flag and closes the Popup that directly hosts this control, so the control must be
 * placed as a Popup's child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems
{
    public partial class PromotionControl : UserControl
    {
        private UserControl pieceQueen;
        private UserControl pieceRook;
        private UserControl pieceBishop;
        private UserControl pieceKnight;

        /// <summary>
        /// The color is combined into each piece type by bitwise OR, giving the single value that
        /// ChessPieceFactory takes.
        /// </summary>
        public PromotionControl(int color, UInt16 move)
        {
            InitializeComponent();

            Move = move;

            pieceQueen = CreatePiece(ChessPieceType.Queen | color);
            gridPieces.Children.Add(pieceQueen);
            Grid.SetColumn(pieceQueen, 0);
            pieceQueen.Tap += new EventHandler<GestureEventArgs>(pieceQueen_Tap);

            pieceRook = CreatePiece(ChessPieceType.Rook | color);
            gridPieces.Children.Add(pieceRook);
            Grid.SetColumn(pieceRook, 1);
            pieceRook.Tap += new EventHandler<GestureEventArgs>(pieceRook_Tap);

            pieceBishop = CreatePiece(ChessPieceType.Bishop | color);
            gridPieces.Children.Add(pieceBishop);
            Grid.SetColumn(pieceBishop, 2);
            pieceBishop.Tap += new EventHandler<GestureEventArgs>(pieceBishop_Tap);

            pieceKnight = CreatePiece(ChessPieceType.Knight | color);
            gridPieces.Children.Add(pieceKnight);
            Grid.SetColumn(pieceKnight, 3);
            pieceKnight.Tap += new EventHandler<GestureEventArgs>(pieceKnight_Tap);
        }

        private UserControl CreatePiece(int pieceType)
        {
            UserControl piece = ChessPieceFactory.CreatePiece(pieceType);
            // The piece is forced to be hit-testable and fully opaque so taps reach it, whatever
            // defaults the factory sets.
            piece.IsHitTestVisible = true;
            piece.Opacity = 1.0;
            return (piece);
        }

        private void pieceQueen_Tap(object sender, GestureEventArgs e)
        {
            PieceSelected(ChessPieceType.Queen);
        }

        private void pieceRook_Tap(object sender, GestureEventArgs e)
        {
            PieceSelected(ChessPieceType.Rook);
        }

        private void pieceBishop_Tap(object sender, GestureEventArgs e)
        {
            PieceSelected(ChessPieceType.Bishop);
        }

        private void pieceKnight_Tap(object sender, GestureEventArgs e)
        {
            PieceSelected(ChessPieceType.Knight);
        }

        /// <summary>
        /// Any piece value other than rook, bishop or knight falls through to the queen flag.
        /// </summary>
        private void PieceSelected(int piece)
        {
            // Keeps the low 12 bits of the move (its squares) and puts the chosen piece's promotion
            // flag in the top four bits.
            int flag = (piece == ChessPieceType.Rook) ? Engine.MoveHelper.PromoteRook
                : (piece == ChessPieceType.Bishop) ? Engine.MoveHelper.PromoteBishop
                : (piece == ChessPieceType.Knight) ? Engine.MoveHelper.PromoteKnight
                : Engine.MoveHelper.PromoteQueen;
            // For example, a move of 0x5ABC keeps 0xABC; whatever bits 12 to 15 held is replaced
            // by the chosen flag.
            Move = (UInt16)(flag | (Move & 0xfff));

            // The direct parent must be a Popup; otherwise the cast gives null and the next line
            // fails.
            var parent = this.Parent as Popup;
            parent.IsOpen = false;
        }

        public UInt16 Move
        {
            get;
            private set;
        }
    }
}
