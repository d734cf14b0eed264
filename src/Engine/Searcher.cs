namespace Zenronor.ChessProblems.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Iterative deepening alpha-beta (negamax) on material with mate scores, quiescence search
    /// and check evasion at the horizon. Searches the given position in place with Position's
    /// silent make/unmake, so it raises no PositionChanged and leaves the position as it found it.
    /// </summary>
    public class Searcher
    {
        private const int Mate = 30000;
        private const int Infinite = 32000;
        private const int MaxDepth = 64;

        private readonly Position position;
        private readonly ushort[][] moves = new ushort[MaxDepth + 1][];
        private readonly int[][] order = new int[MaxDepth + 1][];
        private readonly Stopwatch clock = new Stopwatch();
        private int rootDepth;
        private int nodes;
        private bool stopped;

        public Searcher(Position position)
        {
            this.position = position;
            for (int i = 0; i <= MaxDepth; i++)
            {
                moves[i] = new ushort[256];
                order[i] = new int[256];
            }
            AllottedTime = 10000;
            MaxPly = 6;
        }

        /// <summary>
        /// Time for one Search in milliseconds; the first depth always completes.
        /// </summary>
        public int AllottedTime { get; set; }

        /// <summary>
        /// The deepest iteration, in plies.
        /// </summary>
        public int MaxPly { get; set; }

        /// <summary>
        /// Raised after each finished depth.
        /// </summary>
        public event EventHandler PlyCompleted;

        /// <summary>
        /// The best move for the side to move, or MoveHelper.Invalid when it has no legal move.
        /// Stops at MaxPly, when the time is up (taking the best move of the unfinished depth so
        /// far) or when a mate within the finished depth is proved for either side.
        /// </summary>
        public ushort Search()
        {
            List<ushort> rootMoves = position.GenerateValidMoves();
            if (rootMoves.Count == 0)
            {
                return MoveHelper.Invalid;
            }
            clock.Restart();
            stopped = false;
            nodes = 0;
            bool inCheck = position.GetInCheck();
            ushort best = rootMoves[0];
            int maxDepth = Math.Max(1, Math.Min(MaxPly, MaxDepth - 1));
            for (rootDepth = 1; rootDepth <= maxDepth; rootDepth++)
            {
                int alpha = -Infinite;
                int bestIndex = -1;
                for (int i = 0; i < rootMoves.Count; i++)
                {
                    position.DoMove(rootMoves[i], inCheck);
                    int score = -Negamax(rootDepth - 1, -Infinite, -alpha, 1);
                    position.UndoMove();
                    if (stopped)
                    {
                        break;
                    }
                    if (score > alpha)
                    {
                        alpha = score;
                        bestIndex = i;
                    }
                }
                // The first move searched is the last depth's best, so a partial depth's best
                // is at least as good.
                if (bestIndex >= 0)
                {
                    best = rootMoves[bestIndex];
                    rootMoves.RemoveAt(bestIndex);
                    rootMoves.Insert(0, best);
                }
                if (stopped)
                {
                    break;
                }
                if (PlyCompleted != null)
                {
                    PlyCompleted(this, EventArgs.Empty);
                }
                if (alpha >= Mate - rootDepth || alpha <= -Mate + rootDepth || clock.ElapsedMilliseconds >= AllottedTime)
                {
                    break;
                }
            }
            return best;
        }

        private bool TimeUp()
        {
            if ((++nodes & 1023) == 0 && rootDepth > 1 && clock.ElapsedMilliseconds >= AllottedTime)
            {
                stopped = true;
            }
            return stopped;
        }

        private int Negamax(int depth, int alpha, int beta, int ply)
        {
            if (TimeUp())
            {
                return 0;
            }
            if (ply >= MaxDepth)
            {
                return position.Evaluate();
            }
            bool inCheck = position.GetInCheck();
            // At the horizon a side in check still tries all its moves, so mates there are seen.
            if (depth <= 0 && !inCheck)
            {
                return Quiesce(alpha, beta, ply);
            }
            // No mate found from here can beat one already found nearer the root.
            alpha = Math.Max(alpha, -Mate + ply);
            beta = Math.Min(beta, Mate - ply - 1);
            if (alpha >= beta)
            {
                return alpha;
            }

            ushort[] list = moves[ply];
            int count = position.GenerateMoves(list, false);
            ScoreMoves(list, count, ply);
            int best = -Infinite;
            int legal = 0;
            for (int i = 0; i < count; i++)
            {
                ushort move = PickNext(list, order[ply], i, count);
                if (!position.DoMove(move, inCheck))
                {
                    continue;
                }
                legal++;
                int score = -Negamax(depth - 1, -beta, -alpha, ply + 1);
                position.UndoMove();
                if (stopped)
                {
                    return 0;
                }
                if (score > best)
                {
                    best = score;
                    alpha = Math.Max(alpha, score);
                    if (score >= beta)
                    {
                        break;
                    }
                }
            }
            if (legal == 0)
            {
                return inCheck ? -Mate + ply : 0;
            }
            return best;
        }

        /// <summary>
        /// Captures and queen promotions until the position is quiet; all moves when in check.
        /// </summary>
        private int Quiesce(int alpha, int beta, int ply)
        {
            if (TimeUp())
            {
                return 0;
            }
            if (ply >= MaxDepth)
            {
                return position.Evaluate();
            }
            bool inCheck = position.GetInCheck();
            int best = -Infinite;
            if (!inCheck)
            {
                best = position.Evaluate();
                if (best >= beta)
                {
                    return best;
                }
                alpha = Math.Max(alpha, best);
            }
            ushort[] list = moves[ply];
            int count = position.GenerateMoves(list, !inCheck);
            ScoreMoves(list, count, ply);
            int legal = 0;
            for (int i = 0; i < count; i++)
            {
                ushort move = PickNext(list, order[ply], i, count);
                if (!position.DoMove(move, inCheck))
                {
                    continue;
                }
                legal++;
                int score = -Quiesce(-beta, -alpha, ply + 1);
                position.UndoMove();
                if (stopped)
                {
                    return 0;
                }
                if (score > best)
                {
                    best = score;
                    alpha = Math.Max(alpha, score);
                    if (score >= beta)
                    {
                        break;
                    }
                }
            }
            return inCheck && legal == 0 ? -Mate + ply : best;
        }

        // Captures first (most valuable victim, least valuable attacker), then queen promotions,
        // then quiet moves.
        private void ScoreMoves(ushort[] list, int count, int ply)
        {
            int[] scores = order[ply];
            for (int i = 0; i < count; i++)
            {
                ushort move = list[i];
                int victim = position.Board[MoveHelper.To(move)] & 7;
                int flags = move & MoveHelper.MoveFlags;
                if (victim != 0 || flags == MoveHelper.EnPassent || flags == MoveHelper.PromoteQueen)
                {
                    scores[i] = (1 << 24) + Position.PieceValue[victim] * 16 + (flags == MoveHelper.PromoteQueen ? 8000 : 0)
                        - (position.Board[MoveHelper.From(move)] & 7);
                }
                else
                {
                    scores[i] = 0;
                }
            }
        }

        private static ushort PickNext(ushort[] list, int[] scores, int start, int count)
        {
            int bestIndex = start;
            for (int i = start + 1; i < count; i++)
            {
                if (scores[i] > scores[bestIndex])
                {
                    bestIndex = i;
                }
            }
            ushort move = list[bestIndex];
            list[bestIndex] = list[start];
            list[start] = move;
            int score = scores[bestIndex];
            scores[bestIndex] = scores[start];
            scores[start] = score;
            return move;
        }
    }
}
