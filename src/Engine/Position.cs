/*
 * Holds a chess position on a 0x88 array and keeps it consistent with an incremental Zobrist hash,
 * a material count, castling rights, the en passant square, the king squares and the move
 * counters. Load parses FEN and rebuilds all of these from scratch. DoMove updates them for one
 * ply and pushes a MoveUndoInfo, which UndoMove restores from, so the two must stay in strict
 * pairs. GenerateMoves yields pseudo-legal moves and DoMove rejects those that leave the mover's
 * king attacked, which is how GenerateValidMoves filters legality.
 */
namespace Zenronor.ChessProblems.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The game: a 0x88 board (square = row * 16 + column, row 0 is rank 8), the side to move, the
    /// plies made since the start or FEN (each with its MoveUndoInfo) and the plies taken back that
    /// RedoMove can replay.
    /// </summary>
    public class Position
    {
        /// <summary>
        /// Raised with the move made by MakeMove and RedoMove, and with MoveHelper.Invalid (redraw
        /// the board) by ResetBoard, InitializeFromFen, UnmakePly and UnmakeLastMove.
        /// </summary>
        public delegate void PositionChangedHandler(ushort move);

        public event PositionChangedHandler PositionChanged;

        public const string StartFen = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";

        /// <summary>
        /// Centipawns by piece type, from index 1 (pawn) to 5 (queen); the king counts 0 and index
        /// 0 is the empty square.
        /// </summary>
        internal static readonly int[] PieceValue = { 0, 100, 320, 330, 500, 900, 0 };
        /// <summary>
        /// In 0x88 a row step is 16, so a knight's two rows and one column is ±33 or ±31, and one
        /// row and two columns is ±18 or ±14; a step off the board sets a bit of 0x88 and is
        /// rejected.
        /// </summary>
        private static readonly int[] KnightSteps = { -33, -31, -18, -14, 14, 18, 31, 33 };
        private static readonly int[] KingSteps = { -17, -16, -15, -1, 1, 15, 16, 17 };
        private static readonly int[] BishopSteps = { -17, -15, 15, 17 };
        private static readonly int[] RookSteps = { -16, -1, 1, 16 };
        // Castling rights: 1 white O-O, 2 white O-O-O, 4 black O-O, 8 black O-O-O. A move from or
        // to a square keeps only the rights in its mask.
        private static readonly byte[] CastleMask = new byte[128];
        // Zobrist keys, indexed piece * 128 + square. Piece bytes 0-2 never occur on the board, so
        // row 0 holds the en passant keys, row 1 the castling keys (by rights) and [256] the side.
        private static readonly ulong[] Zobrist = new ulong[32 * 128];

        /// <summary>
        /// Indexed by 0x88 square; the 64 on-board bytes hold piece bytes or 0, and the off-board
        /// ones stay 0 after Load.
        /// </summary>
        public byte[] Board = new byte[128];

        /// <summary>
        /// Color.White (1) or Color.Black (0); 1 - ToMove is the other side, and the value also
        /// indexes kingSquare.
        /// </summary>
        public int ToMove { get; private set; }

        /// <summary>
        /// XOR of the Zobrist keys of every piece on its square, the castling rights, the en
        /// passant square if any, and the side key when white is to move.
        /// </summary>
        internal ulong HashKey;
        // White's material minus black's, in centipawns (MoveUndoInfo.baseEval).
        internal int Material;
        /// <summary>
        /// Plies since the last pawn move or capture; DoMove resets or increments it.
        /// </summary>
        internal int HalfMove;
        private int fullMove;
        private byte castleRights;
        private byte epSquare;  // 0 for none (a8 can never be an en passant square)
        private readonly int[] kingSquare = new int[2];  // by colour, -1 if absent
        /// <summary>
        /// One entry per ply made by DoMove and not yet undone, oldest first; UndoMove pops the
        /// last one.
        /// </summary>
        private readonly List<MoveUndoInfo> history = new List<MoveUndoInfo>();
        /// <summary>
        /// Moves taken back by UnmakePly; RedoMove pops from the end, and a new move or Load clears
        /// the list.
        /// </summary>
        private readonly List<ushort> redo = new List<ushort>();
        /// <summary>
        /// GetPGN replays history from this FEN, so move numbers follow its counters.
        /// </summary>
        private string startFen;

        static Position()
        {
            for (int i = 0; i < 128; i++)
            {
                CastleMask[i] = 15;
            }
            // Example: a move from e1 (0x74) keeps 12, i.e. only black's rights; a move from or to
            // h1 (0x77) keeps 14 and drops white O-O, which also covers a rook captured on its
            // corner.
            CastleMask[0x74] = 12;
            CastleMask[0x77] = 14;
            CastleMask[0x70] = 13;
            CastleMask[0x04] = 3;
            CastleMask[0x07] = 11;
            CastleMask[0x00] = 7;
            // A fixed xorshift sequence, so the keys, and therefore the HashKey values, are the
            // same in every run.
            ulong seed = 0x9E3779B97F4A7C15;
            for (int i = 0; i < Zobrist.Length; i++)
            {
                seed ^= seed << 13;
                seed ^= seed >> 7;
                seed ^= seed << 17;
                Zobrist[i] = seed;
            }
        }

        public Position()
        {
            // A new Position holds the standard start with an empty history.
            Load(StartFen);
        }

        public bool CanUndo
        {
            get { return history.Count > 0; }
        }

        public bool CanRedo
        {
            get { return redo.Count > 0; }
        }

        public void ResetBoard()
        {
            Load(StartFen);
            Changed(MoveHelper.Invalid);
        }

        /// <summary>
        /// Full FEN; missing castling, en passant and move counter fields default to "- - 0 1".
        /// </summary>
        public void InitializeFromFen(string fen)
        {
            Load(fen);
            Changed(MoveHelper.Invalid);
        }

        /// <summary>
        /// Each candidate is tried with DoMove: an accepted move is taken back with UndoMove, and
        /// DoMove has already taken back a rejected one. The board is therefore unchanged on
        /// return, and the list keeps generation order.
        /// </summary>
        public List<ushort> GenerateValidMoves()
        {
            ushort[] moves = new ushort[256];
            int count = GenerateMoves(moves, false);
            bool inCheck = GetInCheck();
            List<ushort> valid = new List<ushort>(count);
            for (int i = 0; i < count; i++)
            {
                if (DoMove(moves[i], inCheck))
                {
                    UndoMove();
                    valid.Add(moves[i]);
                }
            }
            return valid;
        }

        public bool GetInCheck()
        {
            // With no king of that colour the square is -1, and IsAttacked returns false.
            return IsAttacked(kingSquare[ToMove], 1 - ToMove);
        }

        public bool MakeMove(ushort move)
        {
            // Only moves in the legal list are played; anything else, including a pseudo-legal
            // move that leaves the king in check, returns false with no change and no event.
            if (!GenerateValidMoves().Contains(move))
            {
                return false;
            }
            DoMove(move, GetInCheck());
            // Clearing redo here means RedoMove can only replay moves undone since the last new
            // move.
            redo.Clear();
            Changed(move);
            return true;
        }

        public void UnmakePly()
        {
            if (history.Count == 0)
            {
                return;
            }
            // Example: after plies A then B, two UnmakePly calls leave redo = [B, A]; RedoMove
            // takes A first, then B, which restores the original order.
            redo.Add(history[history.Count - 1].move);
            UndoMove();
            Changed(MoveHelper.Invalid);
        }

        public void UnmakeLastMove()
        {
            if (history.Count == 0)
            {
                return;
            }
            // The kept plies follow the one dropped here, so they can no longer be replayed.
            redo.Clear();
            UndoMove();
            Changed(MoveHelper.Invalid);
        }

        public void RedoMove()
        {
            if (redo.Count == 0)
            {
                return;
            }
            ushort move = redo[redo.Count - 1];
            redo.RemoveAt(redo.Count - 1);
            // DoMove's result is not checked, because the move was legal in this same position
            // when UnmakePly stored it.
            DoMove(move, GetInCheck());
            Changed(move);
        }

        /// <summary>
        /// The plies since the start or FEN as PGN movetext, e.g. "1. e4 e5 2. Nf3" or "3... Kh8 4. Qg7".
        /// </summary>
        public string GetPGN()
        {
            // A separate Position is replayed from startFen because GetNiceString needs the
            // position before each ply, while this one holds only the position after them.
            Position replay = new Position();
            replay.Load(startFen);
            StringBuilder text = new StringBuilder();
            foreach (MoveUndoInfo info in history)
            {
                if (text.Length > 0)
                {
                    text.Append(' ');
                }
                if (replay.ToMove == Color.White)
                {
                    text.Append(replay.fullMove).Append(". ");
                }
                else if (text.Length == 0)
                {
                    // Only a black first ply is numbered with "..."; later black plies follow
                    // their white ply without a number.
                    text.Append(replay.fullMove).Append("... ");
                }
                text.Append(MoveHelper.GetNiceString(replay, info.move));
                replay.DoMove(info.move, replay.GetInCheck());
            }
            return text.ToString();
        }

        private void Changed(ushort move)
        {
            if (PositionChanged != null)
            {
                PositionChanged(move);
            }
        }

        private void Load(string fen)
        {
            // Fields are split on runs of spaces and null is read as empty, so at least placement
            // and side to move must be present, or ChessEngineException is thrown.
            string[] parts = (fen ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                throw new ChessEngineException("Invalid FEN: " + fen);
            }
            Array.Clear(Board, 0, Board.Length);
            kingSquare[0] = kingSquare[1] = -1;
            int row = 0, column = 0;
            foreach (char c in parts[0])
            {
                // The index in " pnbrqk" equals the piece type, e.g. 'N' and 'n' give 2; the
                // leading space keeps 0 from being a piece, and -1 means the character is not a
                // piece letter.
                int type = " pnbrqk".IndexOf(Char.ToLower(c));
                if (c == '/')
                {
                    row++;
                    column = 0;
                }
                else if (c >= '1' && c <= '8')
                {
                    column += c - '0';
                }
                else if (type > 0 && row < 8 && column < 8)
                {
                    // Reached only for a piece letter within rows 0-7 and columns 0-7; any other
                    // character throws ChessEngineException below.
                    int colour = Char.IsUpper(c) ? Color.White : Color.Black;
                    Board[row * 16 + column] = (byte)(type | ColourFlag(colour));
                    if (type == ChessPieceType.King)
                    {
                        // A second king of the same colour overwrites this entry.
                        kingSquare[colour] = row * 16 + column;
                    }
                    column++;
                }
                else
                {
                    throw new ChessEngineException("Invalid FEN: " + fen);
                }
            }
            // Any second field other than "b" means white to move.
            ToMove = parts[1] == "b" ? Color.Black : Color.White;
            castleRights = 0;
            foreach (char c in parts.Length > 2 ? parts[2] : "-")
            {
                // Other characters, such as "-", add no right.
                castleRights |= (byte)(c == 'K' ? 1 : c == 'Q' ? 2 : c == 'k' ? 4 : c == 'q' ? 8 : 0);
            }
            epSquare = 0;
            if (parts.Length > 3 && parts[3].Length == 2)
            {
                // Example: "e3" gives (8 - 3) * 16 + ('e' - 'a') = 80 + 4 = 0x54; a field of any
                // other length, such as "-", leaves 0.
                epSquare = (byte)((8 - (parts[3][1] - '0')) * 16 + (parts[3][0] - 'a'));
            }
            // A non-numeric counter makes int.Parse throw FormatException.
            HalfMove = parts.Length > 4 ? int.Parse(parts[4]) : 0;
            fullMove = parts.Length > 5 ? int.Parse(parts[5]) : 1;

            // Starts from the castling key at 128 + castleRights, e.g. [143] for KQkq, then adds
            // the en passant, side and piece keys, matching what DoMove keeps up incrementally.
            HashKey = Zobrist[128 + castleRights] ^ (epSquare != 0 ? Zobrist[epSquare] : 0);
            if (ToMove == Color.White)
            {
                HashKey ^= Zobrist[256];
            }
            Material = 0;
            for (int square = 0; square < 128; square++)
            {
                byte piece = Board[square];
                if ((square & 0x88) == 0 && piece != 0)
                {
                    HashKey ^= Zobrist[piece * 128 + square];
                    Material += (piece & ChessPieceType.White) != 0 ? PieceValue[piece & 7] : -PieceValue[piece & 7];
                }
            }
            // Loading ends the old game, so neither undo nor redo can reach back into it.
            history.Clear();
            redo.Clear();
            startFen = fen;
        }

        private static int ColourFlag(int colour)
        {
            return colour == Color.White ? ChessPieceType.White : ChessPieceType.Black;
        }

        private static int PromotionType(int flags)
        {
            switch (flags)
            {
                case MoveHelper.PromoteQueen: return ChessPieceType.Queen;
                case MoveHelper.PromoteRook: return ChessPieceType.Rook;
                case MoveHelper.PromoteBishop: return ChessPieceType.Bishop;
                case MoveHelper.PromoteKnight: return ChessPieceType.Knight;
                default: return 0;
            }
        }

        /// <summary>
        /// Material from the side to move's point of view.
        /// </summary>
        internal int Evaluate()
        {
            return ToMove == Color.White ? Material : -Material;
        }

        /// <summary>
        /// With square -1, as kingSquare holds for a missing king, nothing is attacked. The test
        /// looks outward from the square for each kind of attacker instead of generating the
        /// attacker's moves.
        /// </summary>
        internal bool IsAttacked(int square, int by)
        {
            if (square < 0)
            {
                return false;
            }
            int flag = ColourFlag(by);
            // A white pawn attacks the two squares diagonally above it (row - 1).
            int pawnRow = square + (by == Color.White ? 16 : -16);
            // Example: for square 0x44 and white attackers, pawnRow is 0x54, so white pawns on
            // 0x53 and 0x55 attack it.
            if (((pawnRow - 1) & 0x88) == 0 && Board[pawnRow - 1] == (flag | ChessPieceType.Pawn))
            {
                return true;
            }
            if (((pawnRow + 1) & 0x88) == 0 && Board[pawnRow + 1] == (flag | ChessPieceType.Pawn))
            {
                return true;
            }
            // KnightSteps and KingSteps both have eight entries, so one loop checks both.
            for (int i = 0; i < 8; i++)
            {
                int to = square + KnightSteps[i];
                if ((to & 0x88) == 0 && Board[to] == (flag | ChessPieceType.Knight))
                {
                    return true;
                }
                to = square + KingSteps[i];
                if ((to & 0x88) == 0 && Board[to] == (flag | ChessPieceType.King))
                {
                    return true;
                }
            }
            return SliderAttacks(square, BishopSteps, flag | ChessPieceType.Bishop, flag | ChessPieceType.Queen)
                || SliderAttacks(square, RookSteps, flag | ChessPieceType.Rook, flag | ChessPieceType.Queen);
        }

        /// <summary>
        /// Walks each ray to its first occupied square; only a matching slider or queen there
        /// attacks, and any other piece blocks the ray.
        /// </summary>
        private bool SliderAttacks(int square, int[] steps, int slider, int queen)
        {
            foreach (int step in steps)
            {
                for (int to = square + step; (to & 0x88) == 0; to += step)
                {
                    if (Board[to] != 0)
                    {
                        if (Board[to] == slider || Board[to] == queen)
                        {
                            return true;
                        }
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pseudo-legal moves of the side to move into moves, returns their count. capturesOnly
        /// gives captures and queen promotions (for the quiescence search).
        /// </summary>
        internal int GenerateMoves(ushort[] moves, bool capturesOnly)
        {
            int count = 0;
            int own = ColourFlag(ToMove);
            // 0x08 ^ 0x18 = 0x10 and the reverse, so enemy is the other colour's flag.
            int enemy = own ^ 0x18;
            bool white = ToMove == Color.White;
            for (int from = 0; from < 128; from++)
            {
                if ((from & 0x88) != 0)
                {
                    // On an off-board index this jumps to the next row, e.g. from 8 becomes 15 and
                    // the loop's ++ gives 16.
                    from += 7;
                    continue;
                }
                int piece = Board[from];
                if ((piece & own) == 0)
                {
                    continue;
                }
                switch (piece & 7)
                {
                    case ChessPieceType.Pawn:
                        int forward = white ? -16 : 16;
                        int to = from + forward;
                        // A pawn on the last rank would step off the board, so it gets no moves.
                        if ((to & 0x88) != 0)
                        {
                            break;
                        }
                        bool promotes = (to >> 4) == (white ? 0 : 7);
                        if (Board[to] == 0)
                        {
                            if (promotes)
                            {
                                // With capturesOnly, a quiet promotion keeps only the queen.
                                count = AddPromotions(moves, count, from, to, capturesOnly);
                            }
                            else if (!capturesOnly)
                            {
                                moves[count++] = MoveHelper.GenMove(from, to, 0);
                                // The double step is allowed only from the start row (6 for white,
                                // 1 for black) and onto an empty square; Board[to] was already
                                // checked above.
                                if ((from >> 4) == (white ? 6 : 1) && Board[to + forward] == 0)
                                {
                                    moves[count++] = MoveHelper.GenMove(from, to + forward, 0);
                                }
                            }
                        }
                        // Captures land beside the square straight ahead, e.g. for a white pawn on
                        // 0x64 that is 0x53 or 0x55; capturesOnly keeps them.
                        for (int side = -1; side <= 1; side += 2)
                        {
                            int target = to + side;
                            if ((target & 0x88) != 0)
                            {
                                continue;
                            }
                            if ((Board[target] & enemy) != 0)
                            {
                                count = promotes ? AddPromotions(moves, count, from, target, capturesOnly)
                                    : Add(moves, count, from, target, 0);
                            }
                            else if (target == epSquare && epSquare != 0)
                            {
                                // The epSquare != 0 test keeps square 0 from being taken as an en
                                // passant target.
                                moves[count++] = MoveHelper.GenMove(from, target, MoveHelper.EnPassent);
                            }
                        }
                        break;
                    case ChessPieceType.Knight:
                        // Knights and kings take one step per direction; bishops, rooks and the
                        // queen, which uses both sets, slide.
                        count = AddSteps(moves, count, from, KnightSteps, false, own, capturesOnly);
                        break;
                    case ChessPieceType.Bishop:
                        count = AddSteps(moves, count, from, BishopSteps, true, own, capturesOnly);
                        break;
                    case ChessPieceType.Rook:
                        count = AddSteps(moves, count, from, RookSteps, true, own, capturesOnly);
                        break;
                    case ChessPieceType.Queen:
                        count = AddSteps(moves, count, from, BishopSteps, true, own, capturesOnly);
                        count = AddSteps(moves, count, from, RookSteps, true, own, capturesOnly);
                        break;
                    case ChessPieceType.King:
                        count = AddSteps(moves, count, from, KingSteps, false, own, capturesOnly);
                        if (!capturesOnly)
                        {
                            count = AddCastling(moves, count, from, white);
                        }
                        break;
                }
            }
            return count;
        }

        private static int Add(ushort[] moves, int count, int from, int to, int flags)
        {
            moves[count] = MoveHelper.GenMove(from, to, flags);
            return count + 1;
        }

        // Queen first: MoveHelper.GetMoveFromUCIString takes the first match, so "e7e8" and
        // "e7e8q" give the queen.
        private static int AddPromotions(ushort[] moves, int count, int from, int to, bool queenOnly)
        {
            count = Add(moves, count, from, to, MoveHelper.PromoteQueen);
            if (!queenOnly)
            {
                count = Add(moves, count, from, to, MoveHelper.PromoteRook);
                count = Add(moves, count, from, to, MoveHelper.PromoteBishop);
                count = Add(moves, count, from, to, MoveHelper.PromoteKnight);
            }
            return count;
        }

        private int AddSteps(ushort[] moves, int count, int from, int[] steps, bool slides, int own, bool capturesOnly)
        {
            foreach (int step in steps)
            {
                for (int to = from + step; (to & 0x88) == 0; to += step)
                {
                    // Own pieces block the ray; an enemy piece is added as a capture and ends it,
                    // and so does the first step of a non-slider.
                    if ((Board[to] & own) != 0)
                    {
                        break;
                    }
                    if (Board[to] != 0 || !capturesOnly)
                    {
                        moves[count++] = MoveHelper.GenMove(from, to, 0);
                    }
                    if (Board[to] != 0 || !slides)
                    {
                        break;
                    }
                }
            }
            return count;
        }

        private int AddCastling(ushort[] moves, int count, int from, bool white)
        {
            int home = white ? 0x74 : 0x04;
            int rook = ColourFlag(ToMove) | ChessPieceType.Rook;
            int them = 1 - ToMove;
            // Castling needs the king on its home square and not in check; the landing square is
            // tested later, when DoMove rejects a move that leaves the king attacked.
            if (from != home || IsAttacked(home, them))
            {
                return count;
            }
            // King side needs f and g empty, the rook on h and f not attacked, e.g. white e1
            // (0x74) to g1 (0x76) with the rook on 0x77.
            if ((castleRights & (white ? 1 : 4)) != 0 && Board[home + 1] == 0 && Board[home + 2] == 0
                && Board[home + 3] == rook && !IsAttacked(home + 1, them))
            {
                count = Add(moves, count, home, home + 2, MoveHelper.CastleKing);
            }
            // Queen side also needs the b square empty, but only d must be unattacked.
            if ((castleRights & (white ? 2 : 8)) != 0 && Board[home - 1] == 0 && Board[home - 2] == 0
                && Board[home - 3] == 0 && Board[home - 4] == rook && !IsAttacked(home - 1, them))
            {
                count = Add(moves, count, home, home - 2, MoveHelper.CastleQueen);
            }
            return count;
        }

        /// <summary>
        /// Makes a pseudo-legal move without raising PositionChanged (the Searcher uses it). If it
        /// leaves the own king in check it is taken back and false returned; otherwise UndoMove
        /// takes it back. inCheck: the side to move is in check now (kept in MoveUndoInfo).
        /// </summary>
        internal bool DoMove(ushort move, bool inCheck)
        {
            int from = MoveHelper.From(move);
            int to = MoveHelper.To(move);
            int flags = move & MoveHelper.MoveFlags;
            int us = ToMove;
            int sign = us == Color.White ? 1 : -1;
            byte piece = Board[from];
            // En passant removes the pawn behind the target: for white (sign 1) at to + 16, e.g.
            // target 0x25 captures on 0x35.
            int captureSquare = flags == MoveHelper.EnPassent ? to + 16 * sign : to;
            byte captured = Board[captureSquare];
            // Saved before any change, so UndoMove restores the hash, material, rights and
            // counters exactly instead of recomputing them.
            history.Add(new MoveUndoInfo(move, HashKey, Material, epSquare, castleRights, captured, inCheck, fullMove, HalfMove));

            // Removes the old castling and en passant keys and flips the side key; the new keys
            // are added at the end, once both values are known.
            ulong hash = HashKey ^ Zobrist[256] ^ Zobrist[128 + castleRights] ^ (epSquare != 0 ? Zobrist[epSquare] : 0);
            if (captured != 0)
            {
                Board[captureSquare] = 0;
                hash ^= Zobrist[captured * 128 + captureSquare];
                // Material is white minus black, so a white capture adds the value of the taken
                // piece and a black capture subtracts it.
                Material += sign * PieceValue[captured & 7];
            }
            byte placed = piece;
            int promoted = PromotionType(flags);
            if (promoted != 0)
            {
                placed = (byte)(promoted | (piece & 0x18));
                // Promotion adds the new piece less the pawn, e.g. a white queen gives +800.
                Material += sign * (PieceValue[promoted] - PieceValue[ChessPieceType.Pawn]);
            }
            Board[from] = 0;
            Board[to] = placed;
            hash ^= Zobrist[piece * 128 + from] ^ Zobrist[placed * 128 + to];
            if ((piece & 7) == ChessPieceType.King)
            {
                kingSquare[us] = to;
                if (flags == MoveHelper.CastleKing || flags == MoveHelper.CastleQueen)
                {
                    // Rook squares are relative to the king's target: on the king side the rook
                    // goes from to + 1 to to - 1, and on the queen side from to - 2 to to + 1.
                    int rookFrom = flags == MoveHelper.CastleKing ? to + 1 : to - 2;
                    int rookTo = flags == MoveHelper.CastleKing ? to - 1 : to + 1;
                    byte rook = Board[rookFrom];
                    Board[rookTo] = rook;
                    Board[rookFrom] = 0;
                    hash ^= Zobrist[rook * 128 + rookFrom] ^ Zobrist[rook * 128 + rookTo];
                }
            }
            // ANDing both squares' masks drops rights when a king or rook leaves its home square
            // or a rook is captured on its corner.
            castleRights &= (byte)(CastleMask[from] & CastleMask[to]);
            bool pawn = (piece & 7) == ChessPieceType.Pawn;
            // A double step sets the square passed over, e.g. 0x64 to 0x44 gives 0x54; every other
            // move clears it.
            epSquare = (byte)(pawn && (to - from == 32 || from - to == 32) ? (from + to) / 2 : 0);
            HalfMove = pawn || captured != 0 ? 0 : HalfMove + 1;
            if (us == Color.Black)
            {
                fullMove++;
            }
            ToMove = 1 - us;
            HashKey = hash ^ Zobrist[128 + castleRights] ^ (epSquare != 0 ? Zobrist[epSquare] : 0);
            // If the mover's king is now attacked by the side to move, the ply is illegal; it is
            // taken back here, so history is unchanged on a false return.
            if (IsAttacked(kingSquare[us], ToMove))
            {
                UndoMove();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes back the last ply made by DoMove, without raising PositionChanged.
        /// </summary>
        internal void UndoMove()
        {
            // Must pair with the last DoMove still in history; with an empty history the index is
            // out of range and this throws.
            MoveUndoInfo info = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            int from = MoveHelper.From(info.move);
            int to = MoveHelper.To(info.move);
            int flags = info.move & MoveHelper.MoveFlags;
            // ToMove is switched back first, so below it names the side that made the ply.
            ToMove = 1 - ToMove;
            byte piece = Board[to];
            // A promoted piece goes back as a pawn of its own colour.
            if (PromotionType(flags) != 0)
            {
                piece = (byte)(ChessPieceType.Pawn | (piece & 0x18));
            }
            Board[from] = piece;
            Board[to] = 0;
            if (info.capturedPiece != 0)
            {
                // The captured piece goes back to its own square: to, or the square behind it for
                // en passant.
                Board[flags == MoveHelper.EnPassent ? to + (ToMove == Color.White ? 16 : -16) : to] = info.capturedPiece;
            }
            if ((piece & 7) == ChessPieceType.King)
            {
                kingSquare[ToMove] = from;
                if (flags == MoveHelper.CastleKing || flags == MoveHelper.CastleQueen)
                {
                    int rookFrom = flags == MoveHelper.CastleKing ? to + 1 : to - 2;
                    int rookTo = flags == MoveHelper.CastleKing ? to - 1 : to + 1;
                    Board[rookFrom] = Board[rookTo];
                    Board[rookTo] = 0;
                }
            }
            // The saved values are restored directly, so the hash and counters match the state
            // before DoMove.
            HashKey = info.hashKey;
            Material = info.baseEval;
            epSquare = info.epSquare;
            castleRights = info.castleRights;
            fullMove = info.fullMove;
            HalfMove = info.halfMove;
        }
    }
}
