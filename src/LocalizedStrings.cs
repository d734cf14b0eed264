using Zenronor.ChessProblems.Resources;

namespace Zenronor.ChessProblems
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// One shared resource instance serves every LocalizedStrings object, so bindings see the
        /// same strings.
        /// </summary>
        private static AppResources localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return localizedResources; } }
    }
}
