/*
 * Page holding a chess board. Once its XAML has been loaded, the page gives the board a newly
 * constructed Position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Zenronor.ChessProblems.Resources;
using Zenronor.ChessProblems.Engine;

namespace Zenronor.ChessProblems
{
    public partial class PlayGround : PhoneApplicationPage
    {
        public PlayGround()
        {
            InitializeComponent();

            // chessBoard is created by InitializeComponent, so this must come after it.
            chessBoard.Position = new Position();
        }
    }
}
