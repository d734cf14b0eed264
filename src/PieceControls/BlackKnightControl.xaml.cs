/*
 * Code-behind for a black knight user control; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class BlackKnightControl : UserControl
    {
        public BlackKnightControl()
        {
            InitializeComponent();
        }
    }
}
