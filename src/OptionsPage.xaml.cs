/*
 * Lets the user pick the game mode. A button shows the current mode, tapping it swaps the button
 * for a list, and choosing an item stores the mode in the shared Settings and swaps back. The mode
 * is the integer in the chosen item's Tag. That integer indexes the two display strings and is
 * also cast to GameMode, so the tags, the string order and the enum values must agree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using System.Resources;
using Zenronor.ChessProblems.Resources;

namespace Zenronor.ChessProblems
{
    public partial class OptionsPage : PhoneApplicationPage
    {
        /// <summary>
        /// Indexed by the integer value of GameMode, so entry 0 and entry 1 must follow the enum's
        /// order.
        /// </summary>
        private String[] gameModeStrings = new String[]
        {
            AppResources.PG_OPTIONS_BLACK_WP,
            AppResources.PG_OPTIONS_BLACK_ME
        };

        public OptionsPage()
        {
            InitializeComponent();
            Initialize();
            this.DataContext = Settings.Instance;
        }

        private void Initialize()
        {
            this.buttonGameMode.Content = gameModeStrings[(int)Settings.Instance.GameMode];
        }

        private void buttonGameModeClicked(object sender, RoutedEventArgs e)
        {
            this.buttonGameMode.Visibility = Visibility.Collapsed;
            // Clearing the selection first lets the same mode be chosen again. The handler ignores
            // the null selection this produces.
            this.listBoxGameModes.SelectedItem = null;
            this.listBoxGameModes.Visibility = Visibility.Visible;
        }

        private void listBoxGameModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(this.listBoxGameModes.SelectedItem != null)
            {
                // The Tag must hold a numeric string that is a valid index into gameModeStrings.
                int gm = int.Parse((String)((ListBoxItem)this.listBoxGameModes.SelectedItem).Tag);
                this.buttonGameMode.Content = gameModeStrings[gm];
                this.buttonGameMode.Visibility = Visibility.Visible;
                this.listBoxGameModes.Visibility = Visibility.Collapsed;

                Settings.Instance.GameMode = (GameMode)gm;
            }
        }
    }
}
