namespace Zenronor.ChessProblems.Resources
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class AppResources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal AppResources()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Zenronor.ChessProblems.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string APP_TITLE
        {
            get { return ResourceManager.GetString("APP_TITLE", resourceCulture); }
        }

        public static string BUTTON_HINT
        {
            get { return ResourceManager.GetString("BUTTON_HINT", resourceCulture); }
        }

        public static string BUTTON_RESET
        {
            get { return ResourceManager.GetString("BUTTON_RESET", resourceCulture); }
        }

        public static string BUTTON_SKIP
        {
            get { return ResourceManager.GetString("BUTTON_SKIP", resourceCulture); }
        }

        public static string BUTTON_UNDO
        {
            get { return ResourceManager.GetString("BUTTON_UNDO", resourceCulture); }
        }

        public static string CTL_PROMOTION_TITLE
        {
            get { return ResourceManager.GetString("CTL_PROMOTION_TITLE", resourceCulture); }
        }

        public static string MAIN_BLACK_PLAY
        {
            get { return ResourceManager.GetString("MAIN_BLACK_PLAY", resourceCulture); }
        }

        public static string MAIN_WHITE_PLAY
        {
            get { return ResourceManager.GetString("MAIN_WHITE_PLAY", resourceCulture); }
        }

        public static string MENU_ABOUT
        {
            get { return ResourceManager.GetString("MENU_ABOUT", resourceCulture); }
        }

        public static string MENU_OPTIONS
        {
            get { return ResourceManager.GetString("MENU_OPTIONS", resourceCulture); }
        }

        public static string MENU_PROBLEMS
        {
            get { return ResourceManager.GetString("MENU_PROBLEMS", resourceCulture); }
        }

        public static string NEXT_PB
        {
            get { return ResourceManager.GetString("NEXT_PB", resourceCulture); }
        }

        public static string PAT
        {
            get { return ResourceManager.GetString("PAT", resourceCulture); }
        }

        public static string PB_SOLVED
        {
            get { return ResourceManager.GetString("PB_SOLVED", resourceCulture); }
        }

        public static string PG_ABOUT_BTN_TEXT1
        {
            get { return ResourceManager.GetString("PG_ABOUT_BTN_TEXT1", resourceCulture); }
        }

        public static string PG_ABOUT_BTN_TEXT2
        {
            get { return ResourceManager.GetString("PG_ABOUT_BTN_TEXT2", resourceCulture); }
        }

        public static string PG_ABOUT_TEXT0
        {
            get { return ResourceManager.GetString("PG_ABOUT_TEXT0", resourceCulture); }
        }

        public static string PG_ABOUT_TEXT1
        {
            get { return ResourceManager.GetString("PG_ABOUT_TEXT1", resourceCulture); }
        }

        public static string PG_ABOUT_TEXT2
        {
            get { return ResourceManager.GetString("PG_ABOUT_TEXT2", resourceCulture); }
        }

        public static string PG_ABOUT_TEXTAPP
        {
            get { return ResourceManager.GetString("PG_ABOUT_TEXTAPP", resourceCulture); }
        }

        public static string PG_ABOUT_TEXTVERSION
        {
            get { return ResourceManager.GetString("PG_ABOUT_TEXTVERSION", resourceCulture); }
        }

        public static string PG_ABOUT_TITLE
        {
            get { return ResourceManager.GetString("PG_ABOUT_TITLE", resourceCulture); }
        }

        public static string PG_MAIN_SELECT_BLACK_MOVE
        {
            get { return ResourceManager.GetString("PG_MAIN_SELECT_BLACK_MOVE", resourceCulture); }
        }

        public static string PG_MAIN_SELECT_WHITE_MOVE
        {
            get { return ResourceManager.GetString("PG_MAIN_SELECT_WHITE_MOVE", resourceCulture); }
        }

        public static string PG_OPTIONS_BLACK
        {
            get { return ResourceManager.GetString("PG_OPTIONS_BLACK", resourceCulture); }
        }

        public static string PG_OPTIONS_BLACK_ME
        {
            get { return ResourceManager.GetString("PG_OPTIONS_BLACK_ME", resourceCulture); }
        }

        public static string PG_OPTIONS_BLACK_WP
        {
            get { return ResourceManager.GetString("PG_OPTIONS_BLACK_WP", resourceCulture); }
        }

        public static string PG_OPTIONS_HL_MOVES
        {
            get { return ResourceManager.GetString("PG_OPTIONS_HL_MOVES", resourceCulture); }
        }

        public static string PG_OPTIONS_LOCKSCREEN
        {
            get { return ResourceManager.GetString("PG_OPTIONS_LOCKSCREEN", resourceCulture); }
        }

        public static string PG_OPTIONS_TITLE
        {
            get { return ResourceManager.GetString("PG_OPTIONS_TITLE", resourceCulture); }
        }

        public static string PG_PROBLEMS_RESET
        {
            get { return ResourceManager.GetString("PG_PROBLEMS_RESET", resourceCulture); }
        }

        public static string PG_PROBLEMS_RESET_TEXT
        {
            get { return ResourceManager.GetString("PG_PROBLEMS_RESET_TEXT", resourceCulture); }
        }

        public static string PG_PROBLEMS_SUBTITLE
        {
            get { return ResourceManager.GetString("PG_PROBLEMS_SUBTITLE", resourceCulture); }
        }

        public static string PG_PROBLEMS_TITLE
        {
            get { return ResourceManager.GetString("PG_PROBLEMS_TITLE", resourceCulture); }
        }

        public static string TOO_MANY_MOVES
        {
            get { return ResourceManager.GetString("TOO_MANY_MOVES", resourceCulture); }
        }

        public static string TOO_MANY_MOVES2
        {
            get { return ResourceManager.GetString("TOO_MANY_MOVES2", resourceCulture); }
        }

        public static string TRY_AGAIN
        {
            get { return ResourceManager.GetString("TRY_AGAIN", resourceCulture); }
        }

        public static string TXT_DESC
        {
            get { return ResourceManager.GetString("TXT_DESC", resourceCulture); }
        }

        public static string TXT_MOVES
        {
            get { return ResourceManager.GetString("TXT_MOVES", resourceCulture); }
        }

        public static string YOU_LOSE
        {
            get { return ResourceManager.GetString("YOU_LOSE", resourceCulture); }
        }
    }
}
