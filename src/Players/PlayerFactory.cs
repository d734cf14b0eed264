/*
 * Builds the player object for each side from the player type number stored in Settings. A human
 * type yields HumanPlayer. The engine type yields ZenronorChessPlayer, set up with the allotted
 * time and maximum ply from Settings.
 */
using System;

using Zenronor.ChessProblems.Players;

namespace Zenronor.ChessProblems.Players
{
    public class PlayerFactory
    {
        public static Player CreateWhitePlayer()
        {
            int playerType = Settings.Instance.WhitePlayer;
            return CreatePlayer(playerType);
        }

        public static Player CreateBlackPlayer()
        {
            int playerType = Settings.Instance.BlackPlayer;
            return CreatePlayer(playerType);
        }

        private static Player CreatePlayer(int playerType)
        {
            if (playerType == Players.HumanPlayer)
            {
                return new HumanPlayer();
            }
            else if (playerType == Players.ZenronorChessPlayer)
            {
                return new ZenronorChessPlayer(Settings.Instance.AllottedTime, Settings.Instance.MaxPly);
            }

            // Any stored type other than the two known values ends here.
            throw new NotSupportedException("Unknown player type");
        }
    }
}
