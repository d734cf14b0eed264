/*
 * Code-behind for the white knight piece control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class WhiteKnightControl : UserControl
    {
        public WhiteKnightControl()
        {
            InitializeComponent();
        }
    }
}
