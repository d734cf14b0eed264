/*
 * Runs the main puzzle screen, where the board and both players share App.ViewModel.Position. A
 * turn starts in DoTurn, which calls the side-to-move player's SearchMove. A found move, whether
 * from a player or a board tap, goes through OnPlayerMoveFound into the view model's MakeMove. The
 * board's AnimationCompleted handler then either scores a finished problem and shows the result
 * panel, or re-enables the buttons and starts the next turn. Every button action, and leaving the
 * page, cancels the pending turn first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using Zenronor.ChessProblems.Engine;
using Zenronor.ChessProblems.Resources;
using Zenronor.ChessProblems.Model;
using Zenronor.ChessProblems.Players;

namespace Zenronor.ChessProblems
{
    public partial class MainPage : PhoneApplicationPage, UILayer
    {
        #region apptool bar

        /// <summary>
        /// Indexed by the Players constants: slot 0 moves for White and slot 1 for Black. It is
        /// rebuilt on every navigation to the page, so it stays null until the first OnNavigatedTo.
        /// </summary>
        private Player[] players;

        /// <summary>
        /// These three are kept so enableButtons can set each one on its own; the skip button is
        /// reached only through ApplicationBar.Buttons.
        /// </summary>
        private ApplicationBarIconButton buttonUndo = null;
        private ApplicationBarIconButton buttonHint = null;
        private ApplicationBarIconButton buttonReset = null;

        /// <summary>
        /// True until the current turn's first hint is shown. The first press blinks only the
        /// origin square, and later presses hand the whole move to the board. It is set back to
        /// true whenever a new turn starts after an animation.
        /// </summary>
        private Boolean firstHint = true;

        /// <summary>
        /// Set by undo when White was to move at undo time. It makes DoTurn prompt the user for
        /// Black's move and is passed to SearchMove, where the computer player then skips its
        /// search. Any found move clears it.
        /// </summary>
        private Boolean forceHumanMove = false;

        /// <summary>
        /// All four icon buttons start disabled; enableButtons first turns them on after a move
        /// animation finishes.
        /// </summary>
        private void BuildApplicationBar()
        {
            // Set the page's ApplicationBar to a new instance of ApplicationBar.
            this.ApplicationBar = new ApplicationBar();

            // Create a new button and set the text value to the localized string from AppResources.

            this.buttonHint = new ApplicationBarIconButton(new Uri("/Images/appbar_exclamation.png", UriKind.Relative));
            this.buttonHint.IsEnabled = false;
            this.buttonHint.Text = AppResources.BUTTON_HINT;
            this.buttonHint.Click += new EventHandler(hintButton_Click);
            this.ApplicationBar.Buttons.Add(this.buttonHint);

            this.buttonUndo = new ApplicationBarIconButton(new Uri("/Images/appbar_undo.png", UriKind.Relative));
            this.buttonUndo.IsEnabled = false;
            this.buttonUndo.Text = AppResources.BUTTON_UNDO;
            this.buttonUndo.Click += new EventHandler(undoButton_Click);
            this.ApplicationBar.Buttons.Add(this.buttonUndo);

            this.buttonReset = new ApplicationBarIconButton(new Uri("/Images/appbar_reset.png", UriKind.Relative));
            this.buttonReset.IsEnabled = false;
            this.buttonReset.Text = AppResources.BUTTON_RESET;
            this.buttonReset.Click += new EventHandler(resetButton_Click);
            this.ApplicationBar.Buttons.Add(this.buttonReset);

            ApplicationBarIconButton buttonSkip = new ApplicationBarIconButton(new Uri("/Images/appbar_skip.png", UriKind.Relative));
            buttonSkip.IsEnabled = false;
            buttonSkip.Text = AppResources.BUTTON_SKIP;
            buttonSkip.Click += new EventHandler(skipButton_Click);
            this.ApplicationBar.Buttons.Add(buttonSkip);

            //// Create a new menu item with the localized string from AppResources.
            ApplicationBarMenuItem appBarMenuItem = new ApplicationBarMenuItem(AppResources.MENU_PROBLEMS);
            // Menu items are never disabled, because disableButtons and enableButtons touch only
            // Buttons.
            appBarMenuItem.Click += new EventHandler(menuProblems_Click);
            this.ApplicationBar.MenuItems.Add(appBarMenuItem);

            appBarMenuItem = new ApplicationBarMenuItem(AppResources.MENU_OPTIONS);
            appBarMenuItem.Click += new EventHandler(menuOptions_Click);
            this.ApplicationBar.MenuItems.Add(appBarMenuItem);

            appBarMenuItem = new ApplicationBarMenuItem(AppResources.MENU_ABOUT);
            appBarMenuItem.Click += new EventHandler(menuAbout_Click);
            this.ApplicationBar.MenuItems.Add(appBarMenuItem);
        }

        /// <summary>
        /// Runs once per page instance, from the constructor. The board is given the same Position
        /// instance that InitializePlayers hands to both players.
        /// </summary>
        private void InitializeBoard()
        {
            this.chessBoard.UserMove += new ChessBoard.UserMoveHandler(OnChessboardMoveSelected);
            this.chessBoard.AnimationCompleted += new ChessBoard.AnimationCompletedHandler(OnChessBoardAnimationCompleted);

            this.chessBoard.Position = App.ViewModel.Position;

            this.chessBoard.ShowValidMoves = Settings.Instance.ShowValidMoves;
            this.chessBoard.ShowAttackedSquares = Settings.Instance.ShowAttackedSquares;
        }

        /// <summary>
        /// Builds two fresh players from the factory on each navigation and attaches
        /// OnPlayerMoveFound to each, so moves from either side take the same path as board taps.
        /// </summary>
        private void InitializePlayers()
        {
            players = new Player[2];
            players[0] = PlayerFactory.CreateWhitePlayer();
            players[1] = PlayerFactory.CreateBlackPlayer();

            foreach (Player player in players)
            {
                player.Init(this, App.ViewModel.Position);
                player.OnMoveFound += new Player.MoveFound(OnPlayerMoveFound);
            }
        }

        #endregion

        public MainPage()
        {
            InitializeComponent();
            BuildApplicationBar();
            InitializeBoard();

            // The DataContext is set after the board already holds the view model's Position.
            this.DataContext = App.ViewModel;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            InitializePlayers();

            // Settings are read again here because the options page can change them while this
            // page is away.
            this.chessBoard.ShowValidMoves = Settings.Instance.ShowValidMoves;
            this.chessBoard.ShowAttackedSquares = Settings.Instance.ShowAttackedSquares;

            // A fresh navigation starts no turn here. Any other navigation mode restarts the turn
            // that OnNavigatingFrom cancelled.
            if (e.NavigationMode != NavigationMode.New)
            {
                DoTurn();
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Cancelling before leaving means no selection or pending search outlives the page.
            CancelTurn();
            base.OnNavigatingFrom(e);
        }

        private void menuProblems_Click(Object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Problems.xaml", UriKind.Relative));
        }

        private void menuOptions_Click(Object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/OptionsPage.xaml", UriKind.Relative));
        }

        private void menuAbout_Click(Object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void hintButton_Click(Object sender, EventArgs e)
        {
            // The hint is a packed move, and MoveHelper.From extracts its origin square.
            UInt16 hint = App.ViewModel.GetHint();

            if (firstHint == true)
            {
                // Only show the origin of the move.
                firstHint = false;
                this.chessBoard.BlinkSquare(MoveHelper.From(hint));
            }
            else
            {
                this.chessBoard.SimulateMove(hint);
            }
        }

        private void undoButton_Click(Object sender, EventArgs e)
        {
            // The order matters. CancelTurn must run while PlayerToPlay still names the side whose
            // search is pending, and the force flag is computed from the side to move before
            // UnmakeLastMove changes it.
            CancelTurn();
            forceHumanMove = (App.ViewModel.PlayerToPlay == Color.White);
            App.ViewModel.UnmakeLastMove();
        }

        private void resetButton_Click(Object sender, EventArgs e)
        {
            // The pending turn is cancelled before the position is reloaded, as in every other
            // button handler.
            CancelTurn();
            App.ViewModel.ReloadGame();
        }

        private void skipButton_Click(Object sender, EventArgs e)
        {
            CancelTurn();
            // The current problem is marked skipped before the next one is loaded.
            App.ViewModel.SkipCurrentProblem();
            App.ViewModel.LoadNextGame();
        }

        private void tryAgainButton_Click(Object sender, RoutedEventArgs e)
        {
            // This undoes what the result display set up: the bar is visible again, the board is
            // fully opaque, and the result panel gives way to the play text.
            this.ApplicationBar.IsVisible = true;
            this.chessBoard.Opacity = 1.0;

            this.resultGrid.Visibility = Visibility.Collapsed;
            this.txtPlay.Visibility = Visibility.Visible;
            App.ViewModel.ReloadGame();
        }

        private void nextProblemButton_Click(Object sender, RoutedEventArgs e)
        {
            this.ApplicationBar.IsVisible = true;
            this.chessBoard.Opacity = 1.0;

            this.resultGrid.Visibility = Visibility.Collapsed;
            this.txtPlay.Visibility = Visibility.Visible;

            // If more moves were played than SolveCount allows, for example 3 against 2, the
            // problem is marked skipped before moving on; otherwise it keeps the state it was
            // scored with.
            if (App.ViewModel.MoveCount > App.ViewModel.SolveCount)
            {
                App.ViewModel.SkipCurrentProblem();
            }

            App.ViewModel.LoadNextGame();
        }

        /// <summary>
        /// Runs after each move animation and judges the position from the side now to move. No
        /// legal moves while in check is mate, and no legal moves without check is stalemate. In
        /// either case the bar is hidden and the board dimmed.
        /// </summary>
        private void OnChessBoardAnimationCompleted()
        {
            if (App.ViewModel.Position.GenerateValidMoves().Count == 0)
            {
                if (App.ViewModel.Position.GetInCheck() == true)
                {
                    this.ApplicationBar.IsVisible = false;
                    this.chessBoard.Opacity = 0.6;
                    this.txtPlay.Visibility = Visibility.Collapsed;

                    // Black being mated means White delivered mate. That counts as solved, or as
                    // solved too late when MoveCount exceeds SolveCount (3 moves against 2 gives
                    // SOLVED_TOO_MANY_MOVES).
                    if (App.ViewModel.PlayerToPlay == Color.Black)
                    {
                        if (App.ViewModel.MoveCount <= App.ViewModel.SolveCount)
                        {
                            App.ViewModel.UpdateProblemState(ChessProblem.ProblemState.SOLVED);
                            ShowResults(ChessProblem.ProblemState.SOLVED, false);
                        }
                        else
                        {
                            App.ViewModel.UpdateProblemState(ChessProblem.ProblemState.SOLVED_TOO_MANY_MOVES);
                            ShowResults(ChessProblem.ProblemState.SOLVED_TOO_MANY_MOVES, false);
                        }
                    }
                    else
                    {
                        // White being mated means the user lost.
                        App.ViewModel.UpdateProblemState(ChessProblem.ProblemState.FAILED);
                        ShowResults(ChessProblem.ProblemState.FAILED, false);
                    }
                }
                else
                {
                    // Stalemate is scored as FAILED, but the true pat flag makes ShowResults show
                    // the stalemate text instead of the lose text.
                    App.ViewModel.UpdateProblemState(ChessProblem.ProblemState.FAILED);
                    ShowResults(ChessProblem.ProblemState.FAILED, true);
                }
            }
            else
            {
                // The game goes on: the buttons follow the new position, the hint sequence
                // restarts, and the next turn begins.
                enableButtons();
                firstHint = true;
                DoTurn();
            }
        }

        /// <summary>
        /// Chooses which of the three text blocks are visible and what they say, then shows the
        /// result panel. When pat is true the state is ignored. NOT_PLAYED and NOT_FINISHED match
        /// no case and leave the texts as they were.
        /// </summary>
        private void ShowResults(ChessProblem.ProblemState state, Boolean pat)
        {
            if (pat == true)
            {
                this.txtLargeText.Visibility = Visibility.Collapsed;
                this.txtSmallText.Visibility = Visibility.Visible;
                this.txtSmallText.Text = AppResources.PAT;
                this.txtSubText.Visibility = Visibility.Collapsed;
            }
            else
            {
                switch (state)
                {
                    case ChessProblem.ProblemState.SOLVED:
                        this.txtLargeText.Visibility = Visibility.Visible;
                        this.txtLargeText.Text = AppResources.PB_SOLVED;
                        this.txtSmallText.Visibility = Visibility.Collapsed;
                        this.txtSubText.Visibility = Visibility.Collapsed;
                        break;
                    case ChessProblem.ProblemState.SOLVED_TOO_MANY_MOVES:
                        this.txtLargeText.Visibility = Visibility.Collapsed;
                        this.txtSmallText.Visibility = Visibility.Visible;
                        this.txtSmallText.Text = AppResources.TOO_MANY_MOVES;
                        this.txtSubText.Visibility = Visibility.Visible;
                        this.txtSubText.Text = AppResources.TOO_MANY_MOVES2;
                        break;
                    case ChessProblem.ProblemState.FAILED:
                        this.txtLargeText.Visibility = Visibility.Visible;
                        this.txtLargeText.Text = AppResources.YOU_LOSE;
                        this.txtSmallText.Visibility = Visibility.Collapsed;
                        this.txtSubText.Visibility = Visibility.Collapsed;
                        break;
                }
            }

            this.resultGrid.Visibility = Visibility.Visible;
        }

        #region helper functions

        public Player ActivePlayer
        {
            // White maps to slot HumanPlayer (0) and Black to slot ZenronorChessPlayer (1),
            // whatever objects the factory built.
            get { return this.players[App.ViewModel.PlayerToPlay == Color.White ? Players.Players.HumanPlayer : Players.Players.ZenronorChessPlayer]; }
        }

        /// <summary>
        /// Shows a prompt only when the user must pick a move: on White's turn, or on Black's turn
        /// when undo forced it or the settings say the user plays Black. It then starts the active
        /// player's search, passing the force flag along.
        /// </summary>
        private void DoTurn()
        {
            if (App.ViewModel.PlayerToPlay == Color.White)
            {
                this.txtSelect.Visibility = Visibility.Visible;
                this.txtSelect.Text = AppResources.PG_MAIN_SELECT_WHITE_MOVE;
            }
            else if (this.forceHumanMove == true ||
                     Settings.Instance.GameMode == GameMode.UserPlaysBlack)
            {
                this.txtSelect.Visibility = Visibility.Visible;
                this.txtSelect.Text = AppResources.PG_MAIN_SELECT_BLACK_MOVE;
            }
            else
            {
                this.txtSelect.Visibility = Visibility.Collapsed;
            }
            players[App.ViewModel.PlayerToPlay == Color.White ? Players.Players.HumanPlayer : Players.Players.ZenronorChessPlayer].SearchMove(this.forceHumanMove);
        }

        private void CancelTurn()
        {
            // Uses PlayerToPlay to pick the player to cancel, so callers must run this before they
            // change the position.
            this.txtSelect.Visibility = Visibility.Collapsed;
            this.chessBoard.ClearSelection();
            this.players[App.ViewModel.PlayerToPlay == Color.White ? Players.Players.HumanPlayer : Players.Players.ZenronorChessPlayer].CancelSeach();
        }

        /// <summary>
        /// The shared entry point for moves from either player and from the board. It marks the
        /// problem as in progress and disables the bar buttons until enableButtons runs after the
        /// next animation.
        /// </summary>
        private void OnPlayerMoveFound(UInt16 move)
        {
            forceHumanMove = false;
            this.txtSelect.Visibility = Visibility.Collapsed;

            App.ViewModel.UpdateProblemState(ChessProblem.ProblemState.NOT_FINISHED);
            disableButtons();

            App.ViewModel.MakeMove(move);
        }

        private void OnChessboardMoveSelected(UInt16 move)
        {
            // Board taps take exactly the same path as player moves.
            OnPlayerMoveFound(move);
        }

        private void disableButtons()
        {
            foreach (ApplicationBarIconButton appButton in this.ApplicationBar.Buttons)
            {
                appButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Turns every icon button on, then narrows three of them. Hint is allowed only on White's
        /// turn while MoveCount &lt; SolveCount, so move 1 of 2 allows it and move 2 of 2 does not.
        /// Undo follows CanUndo, and reset needs at least one move. The three assignments repeat on
        /// every pass of the loop, but they reach the same final state.
        /// </summary>
        private void enableButtons()
        {
            foreach (Object obj in this.ApplicationBar.Buttons)
            {
                ApplicationBarIconButton appButton = obj as ApplicationBarIconButton;
                // Skip stays on while the game goes on; the three below follow the game.
                appButton.IsEnabled = true;
                this.buttonHint.IsEnabled = (App.ViewModel.PlayerToPlay == Color.White) && (App.ViewModel.MoveCount < App.ViewModel.SolveCount);
                this.buttonUndo.IsEnabled = App.ViewModel.CanUndo;
                this.buttonReset.IsEnabled = (App.ViewModel.MoveCount > 0);
            }
        }

        #endregion

        #region UILayer

        /// <summary>
        /// The engine player reports progress through these UILayer callbacks, and this page
        /// accepts them without showing anything.
        /// </summary>
        public void resetProgressBar(int maxValue)
        {
        }

        public void updatedProgressBar(int value)
        {
        }

        #endregion

    }
}
