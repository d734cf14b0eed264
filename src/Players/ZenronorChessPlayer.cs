/*
 * A computer player that answers SearchMove by running a Searcher over the shared position and
 * reporting the returned move through ApplyMove. Search returns its move directly, so the whole
 * search completes inside SearchMove on the caller's thread. Init must run before any search or
 * any change to AllottedTime, because it creates the Searcher, copies the time and ply limits into
 * it, and subscribes to its per-ply event. Progress goes to the UI layer: the bar is reset to the
 * ply limit, then advanced once per completed ply.
 */
using System;
using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems.Players
{
    class ZenronorChessPlayer : Player
    {
        private Position position;
        private UILayer uiLayer;
        private Searcher searcher;

        /// <summary>
        /// Counts the plies finished in the current search. It is reset before each search, and
        /// each new value is sent to the UI.
        /// </summary>
        private Int32 completedPly;
        private Int32 allottedTime;
        private Int32 maxPly;

        public ZenronorChessPlayer(int allottedTime, int maxPly)
        {
            this.IsComputer = true;
            this.allottedTime = allottedTime;
            this.maxPly = maxPly;
        }

        public override String Name
        {
            get { return ("Computer"); }
        }

        public int AllottedTime
        {
            get { return (allottedTime); }
            set
            {
                allottedTime = value;
                // The new time is passed on to the Searcher created in Init.
                searcher.AllottedTime = allottedTime;
            }
        }

        #region public functions

        public override void Init(UILayer uiLayer, Position position)
        {
            this.uiLayer = uiLayer;
            this.searcher = new Searcher(position);
            this.position = position;
            this.searcher.AllottedTime = this.allottedTime;
            this.searcher.MaxPly = this.maxPly;

            this.searcher.PlyCompleted += new EventHandler(searcher_PlyCompleted);
        }

        void searcher_PlyCompleted(object sender, EventArgs e)
        {
            uiLayer.updatedProgressBar(++completedPly);
        }

        public override void SearchMove(Boolean forceHuman)
        {
            // When forced, the user picks this side's move on the board, so no search runs and
            // nothing is reported.
            if (!forceHuman)
            {
                this.completedPly = 0;
                this.uiLayer.resetProgressBar(this.searcher.MaxPly);
                UInt16 computerMove = this.searcher.Search();

                ApplyMove(computerMove);
            }
        }

        /// <summary>
        /// There is nothing to stop here, because the search has already finished by the time
        /// SearchMove returns.
        /// </summary>
        public override void CancelSeach()
        {
        }

        #endregion
    }
}
