using Microsoft.Phone.Controls;

namespace Zenronor.ChessProblems
{
    public enum FunctionCode
    {
        ApplicationIdMenu
    }

    /// <summary>
    /// Keeps the orientation chosen from a page's function bar.
    /// </summary>
    public static class NewFunctionBar
    {
        private static int orientationChoice;

        public static int startOrientation()
        {
            return orientationChoice;
        }

        public static void SetOrientationChoice(PhoneApplicationPage page, int choice)
        {
            orientationChoice = choice;
        }
    }
}
