/*
 * A page whose constructor only loads its markup; it has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems
{
    public partial class SetupPosition : PhoneApplicationPage
    {
        public SetupPosition()
        {
            InitializeComponent();
        }
    }
}
