/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;



namespace Zenronor.ChessProblems.Model
{
    public class PGNFile
    {

        public PGNFile()
        {

        }
    }
}
