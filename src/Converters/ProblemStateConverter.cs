/*
 * Turns a problem state into one of five shared solid brushes for data binding. The enum is cast
 * to its integer and used directly as an array index, so the array order must follow the enum
 * values. Conversion back is not supported.
 */
using System;
using System.Windows.Data;

namespace Zenronor.ChessProblems.Converters
{
    public class ProblemStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed ProblemState, or the cast fails.
            int state = (int)((Model.ChessProblem.ProblemState) value);

            return (brushes[state]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Index order matches the enum: 0 NOT_PLAYED gray, 1 SOLVED green, 2 SOLVED_TOO_MANY_MOVES
        /// orange, 3 FAILED red, 4 NOT_FINISHED light gray.
        /// </summary>
        static System.Windows.Media.Brush[] brushes =
        {
            new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Gray ),
            new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Green ),
            new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Orange ),
            new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Red ),
            new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.LightGray )
        };
    }
}
