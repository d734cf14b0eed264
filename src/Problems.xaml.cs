/*
 * Page listing the problems in rows of five, built from App.ViewModel.Problems.SplitInPart. The
 * rows are bound only when the page loads, and the progress bar is hidden once the list has
 * loaded. Pressing a problem button loads that problem and returns to the previous page. A
 * confirmed reset clears all results and rebinds fresh rows.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Zenronor.ChessProblems.Resources;
using Zenronor.ChessProblems.Model;

namespace Zenronor.ChessProblems
{
    public partial class Problems : PhoneApplicationPage
    {
        // Constructor
        public Problems()
        {
            InitializeComponent();

            splitted = App.ViewModel.Problems.SplitInPart(5);
            this.Loaded += new RoutedEventHandler(Problems_Loaded);
        }

        private IEnumerable<IEnumerable<ChessProblem>> splitted;

        private void Problems_Loaded(object sender, RoutedEventArgs e)
        {
            list.Loaded += new RoutedEventHandler(list_Loaded);
            list.ItemsSource = splitted;
        }

        void list_Loaded(object sender, RoutedEventArgs e)
        {
            progressBar.Visibility = Visibility.Collapsed;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The button text is read as the problem number, so a button whose text is not a
            // number makes int.Parse throw.
            int selection = int.Parse(btn.Content.ToString());
            App.ViewModel.LoadGame(selection);
            this.NavigationService.GoBack();
        }

        private void buttonResetResultsClicked(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(AppResources.PG_PROBLEMS_RESET_TEXT, AppResources.PG_PROBLEMS_RESET, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                App.ViewModel.ResetResults();
                // Fresh rows are assigned to ItemsSource so the list rebinds and shows the cleared
                // states.
                splitted = App.ViewModel.Problems.SplitInPart(5);
                list.ItemsSource = splitted;
            }
        }
    }
}
