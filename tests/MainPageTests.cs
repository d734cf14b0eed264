/*
 * Drives the app end to end through PhoneRun and checks the printed screen text. Each Run starts a
 * fresh process that replays the listed taps from a new start, while storage carries progress and
 * options from one run to the next. Pieces print as "Control (row,col)", with row 0 the eighth
 * rank and column 0 the a-file, so PB1's queen on b5 prints as (3,1). One test skips the device
 * and drives MainViewModel directly to check move counting and the undo and redo notifications.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenronor.ChessProblems.Engine;
using Zenronor.ChessProblems.ViewModels;

namespace Zenronor.ChessProblems.Tests
{
    /// <summary>
    /// The main page driven through the device: start, play, the results, hint, undo, reset, skip,
    /// promotion and a restart.
    /// </summary>
    public class MainPageTests
    {
        /// <summary>
        /// Colour of the rectangle the first hint tap draws on the square of the piece to move.
        /// </summary>
        private const string Select = "#FFB4B434";
        /// <summary>
        /// Colour that marks the valid target squares of a selected piece while "Show valid moves"
        /// is on.
        /// </summary>
        private const string Highlight = "#FF858585";

        [Fact]
        public void StartShowsTheFirstProblemItsPiecesAndTheAppBar()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                string screen = phone.Run().Screen;
                // A fresh storage starts at problem 1, which is PB1 with its depth of 1.
                Assert.Contains("TextBlock: Problem 1: mate in 1\n", screen);
                Assert.Contains("TextBlock: White to play\n", screen);
                foreach (string piece in new[] { "BlackKingControl (0,0)", "BlackRookControl (0,4)", "WhiteKingControl (1,2)", "BlackPawnControl (2,4)", "WhiteQueenControl (3,1)" })
                {
                    Assert.Contains(piece, screen);
                }
                // Undo and reset start disabled because no move has been played yet.
                Assert.Contains("AppBarButton: hint\nAppBarButton: undo (disabled)\nAppBarButton: reset (disabled)\nAppBarButton: skip\n", screen);
                Assert.Contains("MenuItem: problems\nMenuItem: options\nMenuItem: about\n", screen);
            }
        }

        [Fact]
        public void MateSolvesTheProblemAndProgressSurvivesARestart()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // Tapping b5 selects the queen and tapping a4 plays b5a4, PB1's best move, which
                // lands the queen on (4,0).
                string screen = phone.Run("tap b5", "tap a4").Screen;
                Assert.Contains("TextBlock: Solved!\n", screen);
                Assert.Contains("WhiteQueenControl (4,0)", screen);
                // Once the problem is solved, the app bar disappears.
                Assert.DoesNotContain("AppBarButton", screen);

                // Each Run starts over, so the mate is replayed before tapping the next problem.
                Assert.Contains("Problem 2: mate in 1", phone.Run("tap b5", "tap a4", "tap next problem").Screen);
                screen = phone.Run("tap problems").Screen;
                Assert.Contains("Button: 1 #FF008000\n", screen);
                Assert.Contains("Button: 2 #FF808080\n", screen);
                // A run with no commands opens at problem 2, the problem last loaded.
                Assert.Contains("Problem 2: mate in 1", phone.Run().Screen);
            }
        }

        [Fact]
        public void HintBlinksThenPlaysAndTheComputerDefends()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // On problem 77 the first hint only marks the square of the piece to move, (3,3)
                // or d5.
                Assert.Contains("Rectangle " + Select + " (3,3)", phone.Run("tap problems", "tap 77", "tap hint").Screen);

                string screen = phone.Run("tap problems", "tap 77", "tap hint", "tap hint").Screen;
                // A second hint plays the move (the king goes to e6, (2,4)), and the computer's
                // reply hands the turn back to white.
                Assert.Contains("WhiteKingControl (2,4)", screen);
                Assert.Contains("TextBlock: White to play\n", screen);

                screen = phone.Run("tap problems", "tap 77", "tap hint", "tap hint", "tap hint", "tap hint").Screen;
                // Two more hints, one to mark and one to play, finish the mate.
                Assert.Contains("TextBlock: Solved!\n", screen);
            }
        }

        [Fact]
        public void MateInTooManyMovesAndStalemateShowTheirResults()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // Qc6+ leaves black only Ka7; Qb7 mates in two moves where one was asked.
                string screen = phone.Run("tap b5", "tap c6", "tap c6", "tap b7").Screen;
                Assert.Contains("BlackKingControl (1,0)", screen);
                Assert.Contains("TextBlock: Mate, but in too many moves.\nTextBlock: Try to mate within the number of moves given.\n", screen);
                // In the list, a problem mated in too many moves gets its own colour, distinct
                // from the solved and unplayed ones.
                Assert.Contains("Button: 1 #FFFFA500\n", phone.Run("tap problems").Screen);

                screen = phone.Run("tap problems", "tap 17", "tap g6", "tap h6").Screen;
                Assert.Contains("TextBlock: Stalemate! The problem is lost.\n", screen);
                // A stalemate marks the problem as failed, with yet another colour.
                Assert.Contains("Button: 17 #FFFF0000\n", phone.Run("tap problems").Screen);
            }
        }

        [Fact]
        public void UndoLeavesBlacksReplyToTheUserResetReloadsAndSkipMovesOn()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // Undo takes back only the computer's reply, so white's Ke6 stays on the board and
                // black's move is left to the user.
                string screen = phone.Run("tap problems", "tap 77", "tap d5", "tap e6", "tap undo").Screen;
                Assert.Contains("TextBlock: Black to play\n", screen);
                Assert.Contains("TextBlock: Select a move for black\n", screen);
                Assert.Contains("WhiteKingControl (2,4)", screen);
                Assert.Contains("BlackKingControl (0,4)", screen);

                screen = phone.Run("tap problems", "tap 77", "tap d5", "tap e6", "tap reset").Screen;
                // Reset restores the starting position of the problem, with the king back on d5,
                // and disables itself again.
                Assert.Contains("WhiteKingControl (3,3)", screen);
                Assert.Contains("AppBarButton: reset (disabled)", screen);

                // Skip moves on to the next problem even when the current one is unsolved.
                Assert.Contains("Problem 78: mate in", phone.Run("tap problems", "tap 77", "tap d5", "tap e6", "tap skip").Screen);
            }
        }

        [Fact]
        public void TakingBackAndRedoingPliesKeepsTheMoveCount()
        {
            // The view model is used directly here, without the device, so no storage or screen is
            // involved.
            MainViewModel model = new MainViewModel();
            model.LoadGame(77);
            List<string> seen = new List<string>();
            model.PropertyChanged += (sender, e) =>
            {
                // Only the undo and redo availability changes are recorded, each with the value
                // read at the time it is raised.
                if (e.PropertyName == "CanUndo" || e.PropertyName == "CanRedo")
                {
                    seen.Add(e.PropertyName + " " + (e.PropertyName == "CanUndo" ? model.CanUndo : model.CanRedo));
                }
            };
            Assert.True(model.MakeMove(MoveHelper.GetMoveFromUCIString(model.Position, "d5e6")));
            Assert.True(model.MakeMove(MoveHelper.GetMoveFromUCIString(model.Position, "c6c5")));
            // MoveCount counts white's moves, so the two plies d5e6 and c6c5 count as 1.
            Assert.Equal(1, model.MoveCount);
            // Each MakeMove raises CanUndo and then CanRedo.
            Assert.Equal(new[] { "CanUndo True", "CanRedo False", "CanUndo True", "CanRedo False" }, seen);
            seen.Clear();
            model.UnmakeMove();
            // Taking back black's ply leaves the count at 1, and taking back white's ply drops it
            // to 0.
            Assert.Equal(1, model.MoveCount);
            model.UnmakeMove();
            Assert.Equal(0, model.MoveCount);
            model.RedoMove();
            model.RedoMove();
            Assert.Equal(1, model.MoveCount);
            Assert.Equal(Color.White, model.PlayerToPlay);
            // Undo raises CanUndo before CanRedo, while redo raises them the other way round.
            // CanUndo turns false only when both plies are taken back, and CanRedo turns false
            // only when both are redone.
            Assert.Equal(new[] { "CanUndo True", "CanRedo True", "CanUndo False", "CanRedo True", "CanRedo True", "CanUndo True", "CanRedo False", "CanUndo True" }, seen);
        }

        [Fact]
        public void PromotionAsksForThePieceAndPlaysTheOneTapped()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // Problem 182 promotes on c8. The popup is opened by the move, and the rook is
                // chosen from it.
                string output = phone.Run("tap problems", "tap 182", "tap c7", "tap c8", "tap WhiteRookControl", "tap undo").Output;
                // The popup is searched from its header onwards in the whole run's output, because
                // the final screen no longer shows it.
                string popup = output.Substring(output.IndexOf("--- popup", StringComparison.Ordinal));
                // The four choices must appear in this order at columns 0 to 3 of the popup's own
                // row 0. Any lines may appear between the prompt and the pieces.
                Assert.Matches("TextBlock: Promote the pawn to\n(.*\n)*.*WhiteQueenControl \\(0,0\\)\n.*WhiteRookControl \\(0,1\\)\n.*WhiteBishopControl \\(0,2\\)\n.*WhiteKnightControl \\(0,3\\)", popup);
                // Undo takes back black's reply, so the promoted piece shows on c8.
                string screen = phone.Screen;
                Assert.Contains("WhiteRookControl (0,2)", screen);
                // The pawn is gone from c7, (1,2), and the popup is closed.
                Assert.DoesNotContain("WhitePawnControl (1,2)", screen);
                Assert.DoesNotContain("--- popup", screen);
            }
        }
    }
}
