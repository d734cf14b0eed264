namespace Zenronor.ChessProblems
{
    /// <summary>
    /// What a player reports to the page while it searches.
    /// </summary>
    public interface UILayer
    {
        void resetProgressBar(int maxValue);

        void updatedProgressBar(int value);
    }
}
