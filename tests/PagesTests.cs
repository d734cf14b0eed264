/*
 * Checks the problems list, the options, the about page and the pages opened by their URI through
 * PhoneRun. Each Run replays its taps in a fresh process that keeps the storage of earlier runs,
 * so later runs see the saved results and options. The last test calls ChessProblems directly to
 * check how the next problem is chosen from the stored states.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using Zenronor.ChessProblems.Model;

namespace Zenronor.ChessProblems.Tests
{
    /// <summary>
    /// The problems list, the options page, the about page and the pages opened by their URI.
    /// </summary>
    public class PagesTests
    {
        [Fact]
        public void ProblemsListLoadsAProblemAndResetsResultsOnlyWhenConfirmed()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                string screen = phone.Run("tap b5", "tap a4", "tap next problem", "tap problems").Screen;
                // The list holds one button for each of the 200 problems, and its loading bar is
                // gone once the list shows.
                Assert.Equal(200, Regex.Matches(screen, "Button: \\d+ #").Count);
                Assert.Contains("Button: 1 #FF008000\n", screen);
                Assert.DoesNotContain("ProgressBar", screen);

                Assert.Contains("Problem 17: mate in", phone.Run("tap problems", "tap 17").Screen);

                // Cancelling the confirmation leaves problem 1's solved colour in place.
                screen = phone.Run("tap problems", "tap reset results", "cancel").Screen;
                Assert.Contains("All results will be cleared. Continue?", phone.Output);
                Assert.Contains("Button: 1 #FF008000\n", screen);

                screen = phone.Run("tap problems", "tap reset results", "ok").Screen;
                // Confirming returns every one of the 200 buttons to the unplayed colour.
                Assert.Equal(200, Regex.Matches(screen, "Button: \\d+ #FF808080").Count);
                // After the reset a fresh start opens at problem 1, even though problem 17 was
                // loaded in an earlier run.
                Assert.Contains("Problem 1: mate in 1", phone.Run().Screen);
            }
        }

        [Fact]
        public void OptionsChooseWhoPlaysBlackAndValidMovesAndAreKept()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // With valid moves shown, selecting the queen on b5 marks a4, (4,0), among its
                // targets.
                Assert.Contains("#FF858585 (4,0)", phone.Run("tap b5").Screen);

                string screen = phone.Run("tap options", "tap The phone plays black", "tap I play black", "tap Show valid moves", "back", "tap b5").Screen;
                Assert.DoesNotContain("#FF858585", screen);

                screen = phone.Run("tap options").Screen;
                // Both choices are still set in a new process.
                Assert.Contains("Button: I play black\n", screen);
                Assert.Contains("CheckBox: [ ] Show valid moves\n", screen);

                // White's move leaves black's reply to the user; black can then mate white.
                screen = phone.Run("tap problems", "tap 11", "tap b2", "tap a2").Screen;
                Assert.Contains("TextBlock: Select a move for black\n", screen);
                // The user plays both sides, and black's g1a1 mates white, which counts as a loss.
                screen = phone.Run("tap problems", "tap 11", "tap b2", "tap a2", "tap b4", "tap c3", "tap a2", "tap a3", "tap g1", "tap a1").Screen;
                Assert.Contains("TextBlock: You lose!\n", screen);
            }
        }

        [Fact]
        public void AboutShowsTheVersionMailsOpensOptionsAndCloses()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                string screen = phone.Run("tap about").Screen;
                Assert.Contains("TextBlock: about\nTextBlock: Chess Problems\n", screen);
                // The version text comes from the app's assembly version.
                Assert.Contains("TextBlock: Version 1.0.0.0\n", screen);

                screen = phone.Run("tap about", "tap contact", "tap options", "back").Screen;
                // Contact opens an email compose task, printed with its recipient and the app name
                // as its subject.
                Assert.Contains("--- EmailComposeTask\nTo: contact@puzzleapps.example\nSubject: Chess Problems\n", phone.Output);
                Assert.Contains("> tap options\n--- /OptionsPage.xaml", phone.Output);
                // Going back from options returns to the about page, which shows a single Close
                // button.
                Assert.Single(Regex.Matches(screen, "AppBarButton: Close"));

                // Close returns to the main page. Screen starts at the last page header, so
                // StartsWith checks which page is on top.
                Assert.StartsWith("--- /MainPage.xaml", phone.Run("tap about", "tap options", "back", "tap Close").Screen);
            }
        }

        [Fact]
        public void PlayGroundAndSetupPositionOpenByTheirUri()
        {
            using (PhoneRun phone = new PhoneRun())
            {
                // RunPage passes the page path as an argument, so the app opens there instead of
                // the main page.
                string screen = phone.RunPage("/PlayGround.xaml").Screen;
                // The play ground shows the full starting position, such as the rook on a8 at
                // (0,0) and the king on e1 at (7,4), indented under its board.
                Assert.Contains("  BlackRookControl (0,0)\n", screen);
                Assert.Contains("  WhiteKingControl (7,4)\n", screen);
                Assert.Contains("--- /SetupPosition.xaml\nPieceSelector\n", phone.RunPage("/SetupPosition.xaml").Output);
            }
        }

        [Fact]
        public void NextProblemSkipsSolvedOnesThenTurnsRandom()
        {
            ChessProblems.Model.ChessProblems problems = new ChessProblems.Model.ChessProblems();
            problems.GetProblem(3).State = ChessProblem.ProblemState.SOLVED;
            problems.GetProblem(4).State = ChessProblem.ProblemState.SOLVED_TOO_MANY_MOVES;
            // Problem 3 is SOLVED and is skipped, but problem 4, solved in too many moves, still
            // counts as unsolved.
            Assert.Equal(4, problems.GetNextProblemID(2));
            problems.GetProblem(4).State = ChessProblem.ProblemState.SOLVED;
            Assert.Equal(5, problems.GetNextProblemID(2));
            for (int id = 1; id <= 200; id++)
            {
                problems.GetProblem(id).State = (id == 1 || id == 200) ? ChessProblem.ProblemState.FAILED : ChessProblem.ProblemState.SOLVED;
            }
            // The search wraps past 200, so from 200 the next unsolved problem is 1.
            Assert.Equal(1, problems.GetNextProblemID(200));
            problems.GetProblem(1).State = ChessProblem.ProblemState.SOLVED;
            problems.GetProblem(200).State = ChessProblem.ProblemState.SOLVED;
            // With every problem solved the choice is random, so it is tried 20 times. Each pick
            // must be a valid ID and never the current one.
            for (int i = 0; i < 20; i++)
            {
                Assert.InRange(problems.GetNextProblemID(7), 1, 200);
                Assert.NotEqual(7, problems.GetNextProblemID(7));
            }
        }
    }
}
