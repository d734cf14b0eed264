/*
 * Draws one board cell as a rectangle with a coordinate label, both placed in the owning
 * ChessBoard's LayoutRoot grid at the given row and column. Three flags (select, attackable,
 * highlight) are combined into one fill brush by UpdateHighlight, which every flag setter calls so
 * the rectangle shows the latest state. Left clicks on either visual are passed to the board as
 * row and column.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Input;
using Zenronor.ChessProblems.Engine;
using Color = System.Windows.Media.Color;

namespace Zenronor.ChessProblems
{
    public class Square
    {
        /// <summary>
        /// Owning board; it supplies the grid the visuals are added to and receives click
        /// notifications.
        /// </summary>
        private ChessBoard parent;

        private Rectangle squareRect;
        private int row;
        private int column;
        /// <summary>
        /// When several of these flags are set, UpdateHighlight gives select priority, then
        /// attackable, then highlight.
        /// </summary>
        private bool highlight = false;
        private bool attackable = false;
        private bool select = false;

        private TextBlock coordinatesText;

        private SolidColorBrush brushWhite = new SolidColorBrush(Color.FromArgb(255,200,173,166)); //C8ADA6
        private SolidColorBrush brushWhiteHighlight = new SolidColorBrush(Color.FromArgb(255,133,133,133));
        private SolidColorBrush brushBlack = new SolidColorBrush(Color.FromArgb(255,176,142,104)); //B08E68
        private SolidColorBrush brushBlackHighlight = new SolidColorBrush(Color.FromArgb(255,116,116,116));
        private SolidColorBrush brushCoordinates = new SolidColorBrush(Color.FromArgb(255,66,93,115)); //425d73
        private SolidColorBrush brushSelect = new SolidColorBrush(Color.FromArgb(255,180,180,52));
        private SolidColorBrush brushAttackable = new SolidColorBrush(Colors.Red);

        public Square(ChessBoard parent, int row, int column)
        {
            this.row = row;
            this.column = column;

            squareRect = new Rectangle();
            squareRect.Stroke = brushCoordinates;
            squareRect.Fill = GetFillColor();
            UpdateHighlight();
            Grid.SetRow(squareRect, row);
            Grid.SetColumn(squareRect, column);
            squareRect.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);

            coordinatesText = new TextBlock();
            coordinatesText.VerticalAlignment = VerticalAlignment.Center;
            coordinatesText.HorizontalAlignment = HorizontalAlignment.Center;
            coordinatesText.Foreground = brushCoordinates;
            coordinatesText.Text = Engine.SquareHelper.CoordToString(row, column);

            Grid.SetRow(coordinatesText, row);
            Grid.SetColumn(coordinatesText, column);
            // The label sits over the rectangle in the same cell, so it needs its own handler or
            // clicks on the label would not reach the board.
            coordinatesText.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);

            this.parent = parent;
            // The rectangle is added before the label so the label draws above it in the shared
            // cell.
            this.parent.LayoutRoot.Children.Add(squareRect);
            this.parent.LayoutRoot.Children.Add(coordinatesText);
        }

        public void ToggleCoordinates()
        {
            // Any state other than Visible, including Hidden, becomes Visible on the next call.
            coordinatesText.Visibility = (coordinatesText.Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        private Brush GetFillColor()
        {
            // Alternates colours by coordinate parity: row 0, column 1 sums to 1 and gives the
            // dark brush, while row 3, column 5 sums to 8 and gives the light one.
            if ((row + column) % 2 != 0)
            {
                return brushBlack;
            }
            else
            {
                return brushWhite;
            }
        }

        private Brush GetHighlightColor()
        {
            if ((row + column) % 2 != 0)
            {
                return brushBlackHighlight;
            }
            else
            {
                return brushWhiteHighlight;
            }
        }

        public bool Select
        {
            get
            {
                return select;
            }
            set
            {
                select = value;
                UpdateHighlight();
            }
        }

        public bool Highlight
        {
            get
            {
                return highlight;
            }
            set
            {
                highlight = value;
                // Clearing highlight also clears attackable, so turning Highlight off removes a
                // red mark too; setting it true leaves attackable as it was.
                if (!highlight)
                {
                    attackable = false;
                }
                UpdateHighlight();
            }
        }

        public bool Attackable
        {
            get
            {
                return attackable;
            }
            set
            {
                // Does not set highlight, so a square can turn red without being highlighted.
                attackable = value;
                UpdateHighlight();
            }
        }

        private void UpdateHighlight()
        {
            // This order decides which state wins: a square that is both selected and attackable
            // shows the select brush.
            if (select)
            {
                squareRect.Fill = brushSelect;
            }
            else if (attackable)
            {
                squareRect.Fill = brushAttackable;
            }
            else if (highlight)
            {
                squareRect.Fill = GetHighlightColor();
            }
            else
            {
                squareRect.Fill = GetFillColor();
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The rectangle and the label both route here, so the board gets the same coordinates
            // whichever one was clicked.
            parent.OnSquareClicked(row, column);
        }
    }
}
