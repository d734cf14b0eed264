using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Zenronor.ChessProblems.Resources;

namespace Zenronor.ChessProblems.Localization
{
    public static class PageLocalization
    {
        /// <summary>
        /// Makes the page's resource texts follow the phone's display language.
        /// </summary>
        public static void ApplyLocalization(this PhoneApplicationPage page)
        {
            AppResources.Culture = CultureInfo.CurrentUICulture;
        }
    }

    /// <summary>
    /// Sets the texts of a page's named elements.
    /// </summary>
    public static class MyHelper
    {
        public static void SetTitle(FrameworkElement root, string title)
        {
            SetPanelLabel(root, "PageTitle", title);
        }

        public static void SetPanelLabel(FrameworkElement root, string name, string text)
        {
            ((TextBlock)root.FindName(name)).Text = text;
        }
    }
}
