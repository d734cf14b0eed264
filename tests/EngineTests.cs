/*
 * Checks the chess engine through xUnit facts that each build a Position, either from the start or
 * from FEN. Each fact then asserts on the board bytes, the legal move list, the check state, the
 * PGN text or the undo and redo flags. Moves come from UCI strings through MoveHelper, or from raw
 * square bytes through GenMove, and the result of MakeMove tells whether a move was accepted.
 * Small helpers load FEN, play a sequence of moves, list castling moves, detect mate and run a
 * fresh Searcher to a ply limit. The last fact also checks that a search leaves its Position as it
 * found it.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems.Tests
{
    public class EngineTests
    {
        private const string BackRank = "6k1/5ppp/8/8/8/8/5PPP/3R2K1 w - - 0 1";
        private const string Castles = "r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1";
        private const string MateInTwo = "8/3B2K1/2R5/8/5Q2/1k6/8/8 w - - 0 1";

        private static Position Fen(string fen)
        {
            Position position = new Position();
            position.InitializeFromFen(fen);
            return position;
        }

        /// <summary>
        /// All stops at the first move that MakeMove refuses, so later moves are not tried and the
        /// result is false.
        /// </summary>
        private static bool Play(Position position, params string[] moves)
        {
            return moves.All(uci => position.MakeMove(MoveHelper.GetMoveFromUCIString(position, uci)));
        }

        private static string Castlings(Position position)
        {
            // Keeps only the moves whose top four bits match a castling flag and joins them as UCI
            // text, for example "e1g1 e1c1".
            return string.Join(" ", position.GenerateValidMoves().Where(m => (m & 0xf000) == MoveHelper.CastleKing
                || (m & 0xf000) == MoveHelper.CastleQueen).Select(MoveHelper.GetUCIString));
        }

        private static bool IsMate(Position position)
        {
            // Mate needs both conditions, because no legal move without check is stalemate.
            return position.GenerateValidMoves().Count == 0 && position.GetInCheck();
        }

        private static ushort Search(Position position, int maxPly)
        {
            return new Searcher(position) { MaxPly = maxPly }.Search();
        }

        [Fact]
        public void NotationAndSquaresAsTheFirstCommitCallsThem()
        {
            Position position = new Position();
            Assert.Equal("Nf3", MoveHelper.GetNiceString(position, MoveHelper.GetMoveFromUCIString(position, "g1f3")));
            Assert.Equal("e4", MoveHelper.GetNiceString(position, MoveHelper.GetMoveFromUCIString(position, "e2e4")));
            // A square byte holds the row counted from rank 8 in its high nibble and the file in
            // its low nibble: 0x64 is row 6, file 4, so e2; 0x77 is h1; row 0, file 0 is a8.
            Assert.Equal("e2h1a8", SquareHelper.CoordToString(0x64) + SquareHelper.CoordToString(0x77) + SquareHelper.CoordToString(0, 0));
            // 0x03 is row 0, file 3, which is d8, where the start position has the black queen.
            Assert.Equal(ChessPieceType.Black | ChessPieceType.Queen, position.Board[0x03]);

            // Rooks on one file are told apart by rank, pawns on one rank by file.
            position = Fen("4k3/8/8/R2p4/2P1P3/8/8/R3K3 w - - 0 1");
            // The rooks on a1 and a5 can both reach a3, so the origin rank is added: R1a3.
            // Likewise, c4 and e4 can both take on d5, which gives cxd5.
            Assert.Equal("R1a3", MoveHelper.GetNiceString(position, MoveHelper.GetMoveFromUCIString(position, "a1a3")));
            Assert.Equal("cxd5", MoveHelper.GetNiceString(position, MoveHelper.GetMoveFromUCIString(position, "c4d5")));
        }

        [Fact]
        public void BackRankMateSearchPgnUndoRedo()
        {
            Position position = Fen(BackRank);
            ushort move = MoveHelper.GetMoveFromUCIString(position, "d1d8");
            // Three plies are enough for the searcher to find Rd8, which mates at once here.
            Assert.Equal(move, Search(position, 3));
            List<ushort> events = new List<ushort>();
            // The handler is added after the search, so only the make, undo and redo below are
            // recorded.
            position.PositionChanged += m => events.Add(m);
            Assert.True(position.MakeMove(move));
            Assert.True(IsMate(position));
            Assert.Equal("1. Rd8", position.GetPGN());

            // ToArray takes a copy, so the comparison after undo and redo is against the board as
            // it was right after Rd8.
            byte[] board = position.Board.ToArray();
            position.UnmakePly();
            position.RedoMove();
            Assert.Equal(board, position.Board);
            Assert.Equal(Color.Black, position.ToMove);
            // Making and redoing a move report that move, while undoing reports
            // MoveHelper.Invalid.
            Assert.Equal(new ushort[] { move, MoveHelper.Invalid, move }, events);
        }

        [Fact]
        public void FenAndPgn()
        {
            Position position = new Position();
            Assert.True(Play(position, "e2e4", "e7e5", "g1f3"));
            Assert.Equal("1. e4 e5 2. Nf3", position.GetPGN());
            // Loading FEN clears the history and takes the side to move and move number 7 from the
            // FEN, so the PGN opens with "7... e5".
            position.InitializeFromFen("rnbqkbnr/pppppppp/8/8/4P3/8/PPPP1PPP/RNBQKBNR b KQkq e3 0 7");
            Assert.True(!position.CanUndo && position.ToMove == Color.Black);
            Assert.True(Play(position, "e7e5", "g1f3"));
            Assert.Equal("7... e5 8. Nf3", position.GetPGN());
        }

        [Fact]
        public void CheckStalemateAndIllegalMoves()
        {
            // The black king on h8 faces the queen on f7 and the king on g6, so black has no move
            // and is not in check; the searcher then returns Invalid.
            Position position = Fen("7k/5Q2/6K1/8/8/8/8/8 b - - 0 1");
            Assert.Empty(position.GenerateValidMoves());
            Assert.False(position.GetInCheck());
            Assert.Equal(MoveHelper.Invalid, Search(position, 3));

            // The e2 knight is pinned, d1 attacked, g8 black's.
            position = Fen("3rr1k1/8/8/8/8/8/4N3/4K3 w - - 0 1");
            byte[] board = position.Board.ToArray();
            // 0x64 to 0x45 is e2 to f4. Each refused move must leave the board, the history and
            // the check state as they were.
            Assert.False(position.MakeMove(MoveHelper.GenMove(0x64, 0x45, 0)));
            Assert.False(position.MakeMove(MoveHelper.GenMove(0x74, 0x73, 0)));
            Assert.False(position.MakeMove(MoveHelper.GenMove(0x06, 0x07, 0)));
            Assert.Equal(board, position.Board);
            Assert.False(position.CanUndo || position.GetInCheck());
            // After Kf2 the e8 rook takes the knight on e2 and checks the king along the second
            // rank.
            Assert.True(Play(position, "e1f2", "e8e2"));
            Assert.True(position.GetInCheck());
        }

        [Fact]
        public void Castling()
        {
            Position position = Fen(Castles);
            // The expected string also fixes the order in which the moves are generated, kingside
            // first.
            Assert.Equal("e1g1 e1c1", Castlings(position));
            Assert.True(Play(position, "e1g1"));
            // 0x75 is f1, where the rook lands after O-O.
            Assert.Equal(ChessPieceType.White | ChessPieceType.Rook, position.Board[0x75]);
            Assert.Equal("1. O-O", position.GetPGN());

            // A rook move loses its side only; a king move loses both.
            position = Fen(Castles);
            // The h1 rook goes out and back, and the black king does the same, so white loses only
            // its kingside right.
            Assert.True(Play(position, "h1h2", "e8d8", "h2h1", "d8e8"));
            Assert.Equal("e1c1", Castlings(position));
            Assert.True(Play(position, "e1c1"));
            // The list is now black's, and black's king went e8-d8-e8.
            Assert.Equal("", Castlings(position));

            // Not through an attacked square (f1), nor out of check.
            Assert.Equal("e1c1", Castlings(Fen("r3k2r/8/b7/8/8/8/8/R3K2R w KQkq - 0 1")));
            Assert.Equal("", Castlings(Fen("r3k2r/8/8/8/8/8/4r3/R3K2R w KQkq - 0 1")));
        }

        [Fact]
        public void EnPassantAndPromotion()
        {
            Position position = Fen("4k3/3p4/8/4P3/8/8/8/4K3 b - - 0 1");
            Assert.True(Play(position, "d7d5"));
            // After d7d5 the e5 pawn takes on d6 en passant, and the pawn it captures stands on d5
            // (0x33), which must empty and then refill on unmake.
            ushort ep = MoveHelper.GetMoveFromUCIString(position, "e5d6");
            Assert.Equal(MoveHelper.EnPassent, ep & MoveHelper.MoveFlags);
            Assert.True(position.MakeMove(ep));
            Assert.Equal(0, position.Board[0x33]);
            position.UnmakeLastMove();
            Assert.Equal(ChessPieceType.Black | ChessPieceType.Pawn, position.Board[0x33]);

            position = Fen("7k/4P3/8/8/8/8/8/K7 w - - 0 1");
            // A UCI move with no promotion letter is read as a queen promotion.
            Assert.Equal(MoveHelper.PromoteQueen, MoveHelper.GetMoveFromUCIString(position, "e7e8") & MoveHelper.MoveFlags);
            string[] pieces = { "q", "r", "n", "b" };
            for (int i = 0; i < 4; i++)
            {
                Assert.True(position.MakeMove(MoveHelper.GetMoveFromUCIString(position, "e7e8" + pieces[i])));
                // The piece code is expected to equal the letter's index in " pnbrq": q gives 5
                // and n gives 2. 0x04 is e8 and 0x14 is e7.
                Assert.Equal(ChessPieceType.White | " pnbrq".IndexOf(pieces[i]), position.Board[0x04]);
                position.UnmakeLastMove();
                Assert.Equal(ChessPieceType.White | ChessPieceType.Pawn, position.Board[0x14]);
            }
        }

        [Fact]
        public void TakeBackAndRedo()
        {
            Position position = new Position();
            Assert.True(Play(position, "e2e4", "e7e5"));
            byte[] board = position.Board.ToArray();
            position.UnmakePly();
            position.UnmakePly();
            Assert.Equal(new Position().Board, position.Board);
            Assert.False(position.CanUndo);
            position.RedoMove();
            position.RedoMove();
            // Redoing twice replays both plies and leaves nothing more to redo.
            Assert.True(board.SequenceEqual(position.Board) && !position.CanRedo);
            position.UnmakePly();
            // UnmakePly keeps the undone ply for redo, but UnmakeLastMove drops the redo line, so
            // CanRedo is false afterwards.
            position.UnmakeLastMove();
            Assert.False(position.CanRedo);
            Assert.True(Play(position, "d2d4"));
            position.UnmakePly();
            // Playing c2c4 while d4 is waiting for redo replaces that line, so the PGN shows only
            // c4.
            Assert.True(Play(position, "c2c4"));
            Assert.False(position.CanRedo);
            Assert.Equal("1. c4", position.GetPGN());
        }

        [Fact]
        public void SearchMatesInTwoDefendsAndLeavesPosition()
        {
            // Problem MateInTwo + ";bm f4b8;dm 2", played out by the searcher.
            Position position = Fen(MateInTwo);
            // The searcher plays white, then black's defence, then white again, and black must be
            // mated after these three plies.
            for (int ply = 0; ply < 3; ply++)
            {
                Assert.True(position.MakeMove(Search(position, 4)));
            }
            Assert.True(IsMate(position));

            // Black must stop Rd8 mate.
            position = Fen(BackRank.Replace(" w ", " b "));
            // With six plies black sees the threat; after black's move, no white reply may give
            // mate.
            Assert.True(position.MakeMove(Search(position, 6)));
            foreach (ushort move in position.GenerateValidMoves())
            {
                position.MakeMove(move);
                Assert.False(IsMate(position));
                position.UnmakeLastMove();
            }

            position = Fen(MateInTwo);
            // Rc5 and Ka2 are played and one ply is undone, which leaves black to move with Ka2
            // waiting for redo.
            Assert.True(Play(position, "c6c5", "b3a2"));
            position.UnmakePly();
            int events = 0;
            position.PositionChanged += m => events++;
            byte[] board = position.Board.ToArray();
            // The search runs on this same Position, so the board, side to move, undo and redo
            // state and PGN must come back unchanged, and no PositionChanged event may fire.
            ushort reply = Search(position, 6);
            Assert.Equal(board, position.Board);
            Assert.True(position.ToMove == Color.Black && position.CanUndo && position.CanRedo && events == 0);
            Assert.Equal("1. Rc5", position.GetPGN());
            Assert.Contains(reply, position.GenerateValidMoves());
        }
    }
}
