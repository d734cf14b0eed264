using Zenronor.ChessProblems.Localization;
using Zenronor.ChessProblems.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Zenronor.ChessProblems
{
    public partial class About : PhoneApplicationPage
    {

        /// <summary>
        /// Code-behind for the about page; its app bar buttons and texts are built in the Loaded
        /// handler.
        /// </summary>
        public About()
        {
            InitializeComponent();
        }

        void Options_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/options.xaml", UriKind.Relative));
        }

        // Click Menu Blue
        void _menuBar_FunctionSelected(int idxFunction, int functionCode)
        {
        }

        // Press menu blue
        void _menuBar_FunctionActivated(FunctionCode productivityCode)
        {
            // The returned orientation is not used; only the function code chooses the orientation
            // passed below.
            int nOrientation = NewFunctionBar.startOrientation();
            if (productivityCode == FunctionCode.ApplicationIdMenu)
            {
                NewFunctionBar.SetOrientationChoice(this,3);
            }
            else
            {
                NewFunctionBar.SetOrientationChoice(this, 0);
            }
        }


        // Click en way (or master)
        void _menuBar_FunctionSelected(int functionCode)
        {
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Removes the previous page from the back stack, so Close and the back key skip over
            // it.
            this.NavigationService.RemoveBackEntry();
            this.ApplyLocalization();

            // Buttons are added on every Loaded event, so loading the page twice would add
            // duplicates.
            ApplicationBarIconButton buttonOptions = new ApplicationBarIconButton(new Uri("/Images/local/icons/dark/appbar.settings.rest.png", UriKind.Relative));
            buttonOptions.Text = AppResources.MENU_OPTIONS;
            buttonOptions.Click += new EventHandler(Options_Click);
            this.myApplicationBar.Buttons.Add(buttonOptions);

            ApplicationBarIconButton buttonClose = new ApplicationBarIconButton(new Uri("/Images/local/icons/dark/appbar.arrow.left.rest.png", UriKind.Relative));
            // This label is fixed text, not taken from AppResources like the options label.
            buttonClose.Text = "Close";
            buttonClose.Click += new EventHandler(Close_Click);
            this.myApplicationBar.Buttons.Add(buttonClose);

            // Each call finds a named element under LayoutRoot, so the names must match the XAML.
            MyHelper.SetTitle(this.LayoutRoot, AppResources.PG_ABOUT_TITLE);
            MyHelper.SetPanelLabel(this.LayoutRoot, "btnRoot", AppResources.PG_ABOUT_BTN_TEXT1);
            MyHelper.SetPanelLabel(this.LayoutRoot, "btnLeft", AppResources.PG_ABOUT_BTN_TEXT2);
            MyHelper.SetPanelLabel(this.LayoutRoot, "textBlock", AppResources.PG_ABOUT_TEXT0);
            MyHelper.SetPanelLabel(this.LayoutRoot, "textBlock2", AppResources.PG_ABOUT_TEXT1);
            MyHelper.SetPanelLabel(this.LayoutRoot, "textBlock3", AppResources.PG_ABOUT_TEXT2);
            MyHelper.SetPanelLabel(this.LayoutRoot, "textBlockAppName", AppResources.PG_ABOUT_TEXTAPP);
            MyHelper.SetPanelLabel(this.LayoutRoot, "textBlockAppVer", AppResources.PG_ABOUT_TEXTVERSION);

        }

        private void Close_Click(object sender, System.EventArgs e)
        {
            // Goes back one entry; because the entry before this page was removed, it returns one
            // page further.
            NavigationService.GoBack();
        }

    }
}
