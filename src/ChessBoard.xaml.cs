/*
 * Shows a Position as a grid of squares, with one piece control for each occupied square, and
 * turns taps into moves. Setting Position subscribes to its PositionChanged, so every change
 * rebuilds the piece controls. It then fades in either the moved piece or the whole board and
 * raises AnimationCompleted. A tap on an own piece selects it; a tap on one of its targets is
 * matched against GenerateValidMoves and raised as UserMove, after a promotion popup when needed.
 * The board never changes the position itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems
{
    /// <summary>
    /// The 8x8 board: draws the shared Position and turns taps on its squares into moves.
    /// </summary>
    public partial class ChessBoard : UserControl
    {
        public delegate void UserMoveHandler(UInt16 move);
        public event UserMoveHandler UserMove;

        public delegate void AnimationCompletedHandler();
        public event AnimationCompletedHandler AnimationCompleted;

        /// <summary>
        /// Indexed [row, column]; a 0x88 square s maps to [s &gt;&gt; 4, s &amp; 7].
        /// </summary>
        private Square[,] squares = new Square[8, 8];
        /// <summary>
        /// Indexed by 0x88 square, so only indices with (s &amp; 0x88) == 0 ever hold a control,
        /// e.g. 0x64 for row 6 column 4.
        /// </summary>
        private UserControl[] pieces = new UserControl[128];
        private Position position;
        /// <summary>
        /// The 0x88 square of the selected piece, or -1 when nothing is selected.
        /// </summary>
        private int selectedSquare = -1;

        public ChessBoard()
        {
            InitializeComponent();

            for (int row = 0; row < 8; row++)
            {
                for (int column = 0; column < 8; column++)
                {
                    squares[row, column] = new Square(this, row, column);
                }
            }
        }

        public bool ShowValidMoves { get; set; }

        public bool ShowAttackedSquares { get; set; }

        public Position Position
        {
            get { return position; }
            // value must not be null, because it is subscribed to at once; unsubscribing the old
            // position first keeps its later changes from redrawing this board.
            set
            {
                if (position != null)
                {
                    position.PositionChanged -= OnPositionChanged;
                }
                position = value;
                position.PositionChanged += OnPositionChanged;
                OnPositionChanged(MoveHelper.Invalid);
            }
        }

        /// <summary>
        /// Redraws the pieces; the moved piece fades in after a move, the whole board after any
        /// other change. AnimationCompleted follows when the fade completes.
        /// </summary>
        private void OnPositionChanged(UInt16 move)
        {
            ClearSelection();
            // Every control from the last draw is removed before new ones are added, so no square
            // keeps a stale piece.
            for (int square = 0; square < 128; square++)
            {
                if (pieces[square] != null)
                {
                    LayoutRoot.Children.Remove(pieces[square]);
                    pieces[square] = null;
                }
                // Off-board indices are skipped and empty squares get no control, since
                // CreatePiece throws for 0.
                if ((square & 0x88) == 0 && position.Board[square] != 0)
                {
                    pieces[square] = ChessPieceFactory.CreatePiece(position.Board[square]);
                    Grid.SetRow(pieces[square], square >> 4);
                    Grid.SetColumn(pieces[square], square & 7);
                    LayoutRoot.Children.Add(pieces[square]);
                }
            }

            // After a move, pieces[MoveHelper.To(move)] is the piece that just landed, because the
            // loop above has just redrawn it.
            Storyboard storyboard = FadeIn((move == MoveHelper.Invalid) ? LayoutRoot : pieces[MoveHelper.To(move)]);
            storyboard.Completed += new EventHandler(OnStoryboardCompleted);
            storyboard.Begin();
        }

        private Storyboard FadeIn(UIElement element)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0.0;
            animation.To = 1.0;
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            Storyboard.SetTarget(animation, element);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            return storyboard;
        }

        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            if (AnimationCompleted != null)
            {
                AnimationCompleted();
            }
        }

        /// <summary>
        /// A tap on a piece of the side to move selects it; a tap on one of its targets makes the
        /// move, asking for the piece first when a pawn reaches the last rank.
        /// </summary>
        public void OnSquareClicked(int row, int column)
        {
            // Converts the grid cell to a 0x88 square, e.g. row 6 column 4 gives 6 * 16 + 4 = 100
            // (0x64).
            int square = row * 16 + column;
            int piece = position.Board[square];
            int colour = (position.ToMove == Color.White) ? ChessPieceType.White : ChessPieceType.Black;
            int from = selectedSquare;

            ClearSelection();
            // Tapping any own piece, including the one already selected, starts a new selection
            // instead of a move.
            if ((piece & colour) != 0)
            {
                Select(square);
                return;
            }
            // The first match wins; for a promotion that is the queen move, which AddPromotions
            // lists first, and the popup then picks the piece.
            foreach (UInt16 move in position.GenerateValidMoves())
            {
                if (MoveHelper.From(move) == from && MoveHelper.To(move) == square)
                {
                    // Board[from] still holds the moving pawn here, because the move has not been
                    // made yet.
                    if ((position.Board[from] & 7) == ChessPieceType.Pawn && (row == 0 || row == 7))
                    {
                        AskPromotion(colour, move);
                    }
                    else
                    {
                        SimulateMove(move);
                    }
                    return;
                }
            }
        }

        private void Select(int square)
        {
            selectedSquare = square;
            squares[square >> 4, square & 7].Select = true;
            foreach (UInt16 move in position.GenerateValidMoves())
            {
                int to = MoveHelper.To(move);
                // With ShowValidMoves off, only the selected square is marked; Attackable is set
                // only for occupied targets, i.e. captures other than en passant.
                if (MoveHelper.From(move) == square && ShowValidMoves)
                {
                    squares[to >> 4, to & 7].Highlight = true;
                    squares[to >> 4, to & 7].Attackable = ShowAttackedSquares && position.Board[to] != 0;
                }
            }
        }

        private void AskPromotion(int colour, UInt16 move)
        {
            PromotionControl promotion = new PromotionControl(colour, move);
            Popup popup = new Popup();
            popup.Child = promotion;
            // The move is played when the popup closes, with whatever move PromotionControl holds
            // at that time.
            popup.Closed += delegate(object sender, EventArgs e) { SimulateMove(promotion.Move); };
            popup.IsOpen = true;
        }

        public void ClearSelection()
        {
            selectedSquare = -1;
            foreach (Square square in squares)
            {
                square.Select = false;
                square.Highlight = false;
            }
        }

        /// <summary>
        /// Marks a square and fades its piece in again, as a hint.
        /// </summary>
        public void BlinkSquare(int square)
        {
            // The mark stays until the next ClearSelection, e.g. on the next tap or redraw.
            squares[square >> 4, square & 7].Select = true;
            if (pieces[square] != null)
            {
                FadeIn(pieces[square]).Begin();
            }
        }

        /// <summary>
        /// Plays a move as if the user had made it on the board.
        /// </summary>
        public void SimulateMove(UInt16 move)
        {
            // Without a UserMove handler the move is dropped; any redraw comes only through the
            // Position's PositionChanged.
            if (UserMove != null)
            {
                UserMove(move);
            }
        }
    }
}
