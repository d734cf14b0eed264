/*
 * Keeps one MainViewModel for the whole app, created lazily through ViewModel, and ties the phone
 * lifecycle to it: launching and activation load its data, while deactivation and closing save it.
 */
using System.Windows;
using Microsoft.Phone.Shell;
using Zenronor.ChessProblems.ViewModels;

namespace Zenronor.ChessProblems
{
    public partial class App : Application
    {
        private static MainViewModel viewModel = null;

        /// <summary>
        /// The view model that every page shares; made on first use.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // The first get creates the model, and every later get, from any page, returns
                // that same instance.
                if (viewModel == null)
                {
                    viewModel = new MainViewModel();
                }
                return viewModel;
            }
        }

        public App()
        {
            InitializeComponent();
        }

        // LoadData does nothing once the data is loaded.
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            ViewModel.LoadData();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            ViewModel.LoadData();
        }

        /// <summary>
        /// Deactivation and closing both save, so either way of leaving the app writes the view
        /// model's data.
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            ViewModel.SaveData();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            ViewModel.SaveData();
        }
    }
}
