/*
 * Defines the player base class the page drives. Init hands a player the UI layer and the shared
 * position, SearchMove starts a turn, CancelSeach stops one, and subclasses report their chosen
 * move through ApplyMove, which raises OnMoveFound. The base versions do nothing, so a plain
 * Player never reports a move by itself.
 */
using System;
using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems.Players
{
    /// <summary>
    /// Slot numbers for the page's player array: 0 moves for White and 1 for Black.
    /// </summary>
    public class Players
    {
        public const int HumanPlayer = 0;
        public const int ZenronorChessPlayer = 1;
    }

    public class Player
    {
        public delegate void MoveFound(UInt16 move);
        public event MoveFound OnMoveFound;

        public virtual String Name
        {
            get { return String.Empty; }
        }

        public Boolean IsComputer
        {
            get;
            protected set;
        }

        #region public functions

        public virtual void Init(UILayer uiLayer, Position position)
        {
        }

        public virtual void SearchMove(Boolean forceHuman)
        {
        }

        public virtual void CancelSeach()
        {
        }

        #endregion

        #region private functions

        /// <summary>
        /// Raises the event only when a handler is attached; with none attached, the move is
        /// dropped.
        /// </summary>
        protected void ApplyMove(UInt16 move)
        {
            if (OnMoveFound != null)
            {
                OnMoveFound(move);
            }
        }

        #endregion
    }
}
