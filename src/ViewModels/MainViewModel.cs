/*
 * Holds the state of the chess problem being solved and exposes it to a bound page through
 * property-change notifications. The constructor creates a reset Position and a problem
 * collection. LoadData then loads that collection, restores the problem number, skip list and mode
 * from isolated storage settings (or seeds them), and calls LoadGameData, which parses a resource
 * record into the position, a hint move and a move count. The move methods forward to Position and
 * keep MoveCount counting full moves. GetHint returns the stored best move or runs a search, and
 * SaveData writes the state back.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.IO.IsolatedStorage;

using Zenronor.ChessProblems.Resources;


using Zenronor.ChessProblems.Engine;


namespace Zenronor.ChessProblems.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
       
        /// <summary>
        /// The board is reset here so bindings see a position before LoadData replaces it with a
        /// problem's FEN.
        /// </summary>
        public MainViewModel()
        {
            position = new Position();
            position.ResetBoard();

            problems = new Model.ChessProblems();
        }

        /// <summary>
        /// Set only by LoadGameData, which makes LoadData a one-time operation.
        /// </summary>
        public bool IsDataLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Persisted as the enum value itself together with the problem number and the skip list.
        /// </summary>
        private enum Mode
        {
            MODE_NORMAL,
            MODE_SKIP_LIST,
            MODE_RANDOM
        } ;
        
        private Mode mode;
        /// <summary>
        /// Problem numbers start at 1; the number also builds the resource key, e.g. 12 reads the
        /// record "PB12".
        /// </summary>
        private int currentProblem = 1;
        /// <summary>
        /// Holds problem numbers, each followed by ';', e.g. skipping 3 and then 7 gives "3;7;".
        /// </summary>
        private string skipList = string.Empty;
        /// <summary>
        /// Separates skip-list entries and also the fields of a problem record.
        /// </summary>
        const char skipListSeparator = ';';

        /// <summary>
        /// Does nothing once IsDataLoaded is true. The presence of "Problem" is taken to mean
        /// "SkipList" and "Mode" were stored with it, as InitIsolatedStorage and SaveData write the
        /// three together.
        /// </summary>
        public void LoadData()
        {
            if (!IsDataLoaded)
            {
                problems.Load();
                // if data storage contains game info, restore otherwise (re)initialize data storage info

                if (IsolatedStorageSettings.ApplicationSettings.Contains("Problem"))
                {
                    currentProblem = (int)IsolatedStorageSettings.ApplicationSettings["Problem"];
                    skipList = (string)IsolatedStorageSettings.ApplicationSettings["SkipList"];
                    mode = (Mode)IsolatedStorageSettings.ApplicationSettings["Mode"];
                }
                else
                {
                    // First run: stores problem 1, an empty skip list and the default mode.
                    InitIsolatedStorage();
                }

                // Load first game position
                LoadGameData(GetProblemID(false));
            }
        }

        /// <summary>
        /// Given a record such as "FEN;bm e2e4;dm 2", split[0] is the FEN, "bm e2e4" gives the hint
        /// move and "dm 2" sets SolveCount to 2. Fields are trimmed before their two-letter tag is
        /// matched, and each value starts at offset 3, after the tag and one space.
        /// </summary>
        private void LoadGameData(int id)
        {
            currentProblem = id;

            MoveCount=0;  // We let MakeMove() handle that

            string problemData = PGN.PB.ResourceManager.GetString("PB" + id);
            // The FEN cannot contain ';', since everything before the first separator is taken as
            // the FEN.
            string[] split = problemData.Split(skipListSeparator);            

            string fen = split[0]; 
            // A record without "bm" leaves no stored best move, so GetHint searches.
            hintMove = 0;
            
            // The position is set up before the fields are parsed because the bm move is decoded
            // against this position.
            Position.InitializeFromFen(fen);

            for (int index = 1; index < split.Length; index++)
            {
                string value = split[index].Trim();

                if (value.StartsWith("bm"))
                {
                    // Substring(3) drops "bm ", e.g. "bm e7e5 d7d5" leaves "e7e5 d7d5", which is
                    // cut to "e7e5" below.
                    string moveString = value.Substring(3);
                    if (moveString.Contains(" "))
                    { 
                        string[] moveStringSplit = moveString.Split(' ');
                        // When 2 moves are found, take the first one as a BEST MOVE
                        moveString = moveStringSplit[0];
                    }
                    // This is the best move
                    hintMove = MoveHelper.GetMoveFromUCIString(position,moveString);

                }
                else if (value.StartsWith("dm"))
                {
                    // This is the number of moves
                    string moves = value.Substring(3);
                    // int.Parse throws on a non-numeric count; setting the property also refreshes
                    // ProblemDesc.
                    SolveCount = int.Parse(moves);
                }
                else if (value.StartsWith("pv"))
                {
                    // This is the game to solve
                    string game = value.Substring(3);
                }
            }

            // Reached only after the whole record is parsed, so an exception above leaves LoadData
            // free to try again on its next call.
            IsDataLoaded = true;
        }

        /// <summary>
        /// false returns the current problem number; true asks the application's problem list for
        /// the one after it.
        /// </summary>
        private int GetProblemID(bool nextProblem)
        {
            if (nextProblem == false)
            {
                return currentProblem;
            }

            // New problem required
            return App.ViewModel.Problems.GetNextProblemID(currentProblem);
        }

        /// <summary>
        /// Clear removes every application setting, not only these three keys, before they are
        /// seeded.
        /// </summary>
        private void InitIsolatedStorage()
        {
            IsolatedStorageSettings.ApplicationSettings.Clear();
            IsolatedStorageSettings.ApplicationSettings.Add("Problem", currentProblem);
            IsolatedStorageSettings.ApplicationSettings.Add("SkipList", skipList);
            IsolatedStorageSettings.ApplicationSettings.Add("Mode", mode);
        }

        /// <summary>
        /// Only appends to the list in memory, which SaveData later persists; skipping the same
        /// problem twice adds it twice.
        /// </summary>
        public void SkipCurrentProblem()
        {
            skipList += currentProblem.ToString();
            skipList += skipListSeparator;
        }
        
        /// <summary>
        /// The indexer adds keys that are missing and replaces existing ones; the settings are
        /// saved before the problem list.
        /// </summary>
        public void SaveData()
        {
            IsolatedStorageSettings.ApplicationSettings["Problem"] = currentProblem;
            IsolatedStorageSettings.ApplicationSettings["SkipList"] = skipList;
            IsolatedStorageSettings.ApplicationSettings["Mode"] = mode;
            IsolatedStorageSettings.ApplicationSettings.Save();

            problems.Save();
        }



        // ViewModel
        private Position position;
        /// <summary>
        /// 0 means no stored best move, which sends GetHint to the searcher.
        /// </summary>
        private ushort hintMove;

        public Position Position
        {
            get { return position; }
            // NextPlayer is also notified because the side to move comes from the position.
            set { position = value; NotifyPropertyChanged("Position"); NotifyPropertyChanged("NextPlayer"); }
        }

        private int solveCount;

        public int SolveCount
        {
            get { return solveCount; }
            // ProblemDesc embeds the count, so it is refreshed as well.
            set { solveCount = value; NotifyPropertyChanged("SolveCount"); NotifyPropertyChanged("ProblemDesc"); }            
        }
        public string NextPlayer
        {
            // Any value other than Black shows the White text.
            get { return (PlayerToPlay == Color.Black) ?  AppResources.MAIN_BLACK_PLAY : AppResources.MAIN_WHITE_PLAY; }
            
        }

        public string ProblemDesc
        {
            // TXT_DESC receives the problem number as its first argument and the move count as its
            // second, e.g. "12" and 3.
            get { return String.Format(AppResources.TXT_DESC, currentProblem.ToString(), solveCount); }
        }

        public int ProblemID {
            get { return currentProblem; }
        }

        private int moveCount;

        public int MoveCount
        {
            get { return moveCount; }
            set { moveCount = value; NotifyPropertyChanged("MoveCount"); }
        }

        /// <summary>
        /// These have no notifications of their own; the move methods raise CanUndo and CanRedo by
        /// name after each change.
        /// </summary>
        public bool CanUndo { get { return position.CanUndo; } }
        public bool CanRedo { get { return position.CanRedo; } }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify the page that a data property in the view model has changed
        private void NotifyPropertyChanged(string propertyName)
        {
            // Skipped when nothing has subscribed, since invoking a null event would throw.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged Members


        #region Data manipulation
        /// <summary>
        /// Read after a move to learn who just moved: Black to move means White moved.
        /// </summary>
        public int PlayerToPlay { get { return position.ToMove; } }

        /// <summary>
        /// Resets only the board; the problem number, counts and hint are left as they are.
        /// </summary>
        public void NewGame()
        {
            position.ResetBoard();
            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("NextPlayer");
            NotifyPropertyChanged("CanUndo");
            NotifyPropertyChanged("CanRedo");            
        }
        /// <summary>
        /// Restarts the current problem from its record.
        /// </summary>
        public void ReloadGame()
        {
            LoadGame(currentProblem);
        }
        /// <summary>
        /// Gets the next problem's number; LoadGameData then makes it the current problem.
        /// </summary>
        public void LoadNextGame()
        {
            LoadGame(GetProblemID(true));
        }

        /// <summary>
        /// The board is reset first, then the record's FEN replaces it; the four notifications
        /// refresh the page once both steps are done.
        /// </summary>
        public void LoadGame(int id)
        {
            Position.ResetBoard();
            LoadGameData(id);

            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("NextPlayer");
            NotifyPropertyChanged("CanUndo");
            NotifyPropertyChanged("CanRedo");
        }

        /// <summary>
        /// Counts full moves: when Position accepts the move and Black is now to move, White has
        /// just moved, e.g. from 0 the count is 1 after 1.e4 and stays 1 after 1...e5. A rejected
        /// move changes nothing and returns false.
        /// </summary>
        public bool MakeMove(ushort move)
        {
            if ( position.MakeMove(move) == true)
            {
                if (PlayerToPlay == Color.Black)
                {
                    MoveCount++;
                }

                NotifyPropertyChanged("Position");
                NotifyPropertyChanged("NextPlayer");
                NotifyPropertyChanged("CanUndo");
                NotifyPropertyChanged("CanRedo");
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// The side is checked before the ply is undone, because only then does Black to move show
        /// that the ply being removed is White's.
        /// </summary>
        public void UnmakeMove()
        {
            // As in UnmakeLastMove, the count only changes when White's move is the one undone.
            if (PlayerToPlay == Color.Black)
            {
                MoveCount--;
            }
            position.UnmakePly();

            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("NextPlayer");
            NotifyPropertyChanged("CanUndo");
            NotifyPropertyChanged("CanRedo");
        }
        /// <summary>
        /// Uses the same count rule as UnmakeMove, but undoes through Position.UnmakeLastMove.
        /// </summary>
        public void UnmakeLastMove()
        {            
            if (PlayerToPlay == Color.Black)
            {
                MoveCount--;
            }
            position.UnmakeLastMove();
            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("NextPlayer");
            NotifyPropertyChanged("CanUndo");
            NotifyPropertyChanged("CanRedo");
        }
        /// <summary>
        /// Unlike the undo methods, the side is checked after the ply is replayed, since only then
        /// does Black to move show that a White ply was redone.
        /// </summary>
        public void RedoMove()
        {
            position.RedoMove();
            // As in MakeMove, a redone White ply counts the move again.
            if (PlayerToPlay == Color.Black)
            {
                MoveCount++;
            }

            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("NextPlayer");
            NotifyPropertyChanged("CanRedo");
            NotifyPropertyChanged("CanUndo");
        }

        /// <summary>
        /// The stored best move is returned only while MoveCount is 0 and a bm field was present.
        /// In every other case a new Searcher runs on the current position, limited by the time and
        /// depth from Settings.
        /// </summary>
        public ushort GetHint()
        {

            if ((MoveCount == 0)&&(hintMove != 0))  // First move, search for first move 
            {
                return hintMove;
            }

            // Perform the search
            Searcher searcher = new Searcher(position);
            searcher.AllottedTime = Settings.Instance.AllottedTime;
            searcher.MaxPly = Settings.Instance.MaxPly;
            return searcher.Search();
        }

        public string GetPGNGame()
        {
            return position.GetPGN();
        }


        #endregion
        // Problems



        private Model.ChessProblems problems;

        public Model.ChessProblems Problems
        {
            get { return problems; }
        }

        /// <summary>
        /// After recording the state, only the problem number is saved to settings, not the skip
        /// list or mode.
        /// </summary>
        public void UpdateProblemState(Model.ChessProblem.ProblemState state)
        {
            Problems.SetProblemStatus(currentProblem, state);
            IsolatedStorageSettings.ApplicationSettings["Problem"] = currentProblem;
            IsolatedStorageSettings.ApplicationSettings.Save();
        }

        /// <summary>
        /// Returns to problem 1, clears the stored results and reloads the game; the skip list and
        /// mode are left unchanged.
        /// </summary>
        public void ResetResults()
        {
            currentProblem = 1;
            Problems.ResetResults();
            IsolatedStorageSettings.ApplicationSettings["Problem"] = currentProblem;
            IsolatedStorageSettings.ApplicationSettings.Save();
            ReloadGame();

        }
    }
}
