/*
 * Code-behind for a user control that loads its markup in the constructor and holds a piece
 * factory and a two-row jagged array of squares as private fields.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zenronor.ChessProblems.Resources;
using System.IO.IsolatedStorage;


using Zenronor.ChessProblems.Model;
using Zenronor.ChessProblems.Localization;



namespace Zenronor.ChessProblems
{
    public partial class PieceSelector : UserControl
    {
        ChessPieceFactory chessPieceFactory = new ChessPieceFactory();

        /// <summary>
        /// Only the outer array of two rows is allocated here; each row stays null until an array
        /// is assigned to it.
        /// </summary>
        Square[][] squares = new Square[2][];


        public PieceSelector()
        {
            InitializeComponent();

          
        }
      
    }
}
