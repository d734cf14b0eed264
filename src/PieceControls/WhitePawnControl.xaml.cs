/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class WhitePawnControl : UserControl
    {
        public WhitePawnControl()
        {
            InitializeComponent();
        }
    }
}
