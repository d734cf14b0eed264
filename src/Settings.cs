using System.IO.IsolatedStorage;

namespace Zenronor.ChessProblems
{
    /// <summary>
    /// The user's options, kept in the application settings when set, with a default when absent.
    /// </summary>
    public class Settings
    {
        private static Settings instance;

        public static Settings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Settings();
                }
                return instance;
            }
        }

        public GameMode GameMode
        {
            get { return Get("GameMode", GameMode.ComputerPlaysBlack); }
            set { Set("GameMode", value); }
        }

        public bool ShowValidMoves
        {
            get { return Get("ShowValidMoves", true); }
            set { Set("ShowValidMoves", value); }
        }

        public bool ShowAttackedSquares
        {
            get { return Get("ShowAttackedSquares", true); }
        }

        public int WhitePlayer
        {
            get { return Players.Players.HumanPlayer; }
        }

        /// <summary>
        /// The computer plays black unless the user has chosen to play black too.
        /// </summary>
        public int BlackPlayer
        {
            get { return (GameMode == GameMode.UserPlaysBlack) ? Players.Players.HumanPlayer : Players.Players.ZenronorChessPlayer; }
        }

        /// <summary>
        /// Milliseconds the computer may think for one move.
        /// </summary>
        public int AllottedTime
        {
            get { return Get("AllottedTime", 10000); }
        }

        public int MaxPly
        {
            get { return Get("MaxPly", 6); }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            return settings.Contains(key) ? (T)settings[key] : defaultValue;
        }

        private static void Set(string key, object value)
        {
            IsolatedStorageSettings.ApplicationSettings[key] = value;
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
