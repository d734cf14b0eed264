using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;

namespace Zenronor.ChessProblems
{
    public partial class About
    {
        public About()
        {
            InitializeComponent();

            // The version is read from the app manifest, so the page follows the package instead
            // of a hard-coded string.
            var document = XDocument.Load("WMAppManifest.xml");
            var version = document.Root.Element("App").Attribute("Version").Value;
            this.txtVersion.Text = Resources.AppResources.PG_ABOUT_TEXTVERSION + " " + version;
        }

        private void buttonContact_Click(object sender, RoutedEventArgs e)
        {
            // Opens the phone's mail composer prefilled; the user still sends it.
            var task = new EmailComposeTask() { To = "contact@puzzleapps.example", Subject = "Chess Problems" };
            task.Show();
        }
    }
}
