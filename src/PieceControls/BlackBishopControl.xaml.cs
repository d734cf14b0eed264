/*
 * User control that builds its content from its XAML on construction.
 */
using System.Windows.Controls;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class BlackBishopControl : UserControl
    {
        public BlackBishopControl()
        {
            InitializeComponent();
        }
    }
}
