/*
 * Code-behind for the about page. The constructor reads the app version from the manifest into a
 * text field. The Loaded handler localizes the page and, on its first run only, adds an options
 * button and a back button to the application bar and fills the titles and labels from resources.
 * The button handlers navigate to the options page, open an email composer, or go back. A
 * function-bar handler picks an orientation choice from the function code it receives.
 */
using Zenronor.ChessProblems.Localization;
using Zenronor.ChessProblems.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;

namespace Zenronor.ChessProblems
{
    public partial class About : PhoneApplicationPage
    {

        public About()
        {
            InitializeComponent();

            // The version comes from the Version attribute of the App element under the manifest
            // root; the text shown is the label, a space, and then that value.
            var document = XDocument.Load("WMAppManifest.xml");
            var version = document.Root.Element("App").Attribute("Version").Value;
            this.txtVersion.Text = Resources.AppResources.PG_ABOUT_TEXTVERSION + " " + version;
        }

        private void buttonContact_Click(object sender, RoutedEventArgs e)
        {
            // Opens the platform email composer with the recipient and subject filled in; sending
            // is left to the user.
            var task = new EmailComposeTask() { To = "contact@puzzleapps.example", Subject = "Chess Problems" };
            task.Show();
        }

        void Options_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/OptionsPage.xaml", UriKind.Relative));
        }

        // Click Menu Blue
        void _menuBar_FunctionSelected(int idxFunction, int functionCode)
        {
        }

        // Press menu blue
        void _menuBar_FunctionActivated(FunctionCode functionCode)
        {
            int nOrientation = NewFunctionBar.startOrientation();
            // The application-menu code selects orientation choice 3; any other code selects 0.
            if (functionCode == FunctionCode.ApplicationIdMenu)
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
            // This runs before the guard, so localization is applied on every load, not only the
            // first.
            this.ApplyLocalization();

            // Loaded is raised each time the page is shown (again on return from the options
            // page), so the buttons and the texts below are set up only once.
            if (this.myApplicationBar.Buttons.Count > 0)
            {
                return;
            }
            // Icon paths are relative to the application package.
            ApplicationBarIconButton buttonOptions = new ApplicationBarIconButton(new Uri("/Images/local/icons/dark/appbar.settings.rest.png", UriKind.Relative));
            buttonOptions.Text = AppResources.MENU_OPTIONS;
            buttonOptions.Click += new EventHandler(Options_Click);
            this.myApplicationBar.Buttons.Add(buttonOptions);

            ApplicationBarIconButton buttonClose = new ApplicationBarIconButton(new Uri("/Images/local/icons/dark/appbar.arrow.left.rest.png", UriKind.Relative));
            // This label is a literal rather than a resource, so it is not localized.
            buttonClose.Text = "Close";
            buttonClose.Click += new EventHandler(Close_Click);
            this.myApplicationBar.Buttons.Add(buttonClose);

            // Each call passes an element name under LayoutRoot together with the resource text
            // for that element.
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
            // Goes back to the page that opened this one.
            NavigationService.GoBack();
        }

    }
}
