/*
 * Code-behind for a black king user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class BlackKingControl : UserControl
    {
        public BlackKingControl()
        {
            InitializeComponent();
        }
    }
}
