/*
 * A user control for a black rook; its constructor only loads the control's markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class BlackRookControl : UserControl
    {
        public BlackRookControl()
        {
            InitializeComponent();
        }
    }
}
