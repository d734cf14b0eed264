/*
 * User control whose constructor loads its content from its XAML markup.
 */
using System.Windows.Controls;

namespace Zenronor.ChessProblems.PieceControls
{
    public partial class WhiteBishopControl : UserControl
    {
        public WhiteBishopControl()
        {
            InitializeComponent();
        }
    }
}
