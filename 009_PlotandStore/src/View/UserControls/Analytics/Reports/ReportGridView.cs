/*
 * Builds a report grid from a GridModel with one equal-star row per model row and one equal-star
 * column per model column. Each non-null cell becomes a ReportContentView placed by its row and
 * column spans. A tinted, rounded background sits behind the top rows.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UserControl = System.Windows.Controls.UserControl;

namespace Plot_and_Store.View.UserControls.Analytics.Reports;

class ReportGridView : ManuallyComposedGrid<GridModel>
{
    protected override void ComposeGrid(GridModel grid)
    {
        var backgroundRect = new Border
        {
            Background = new SolidColorBrush(Color.FromRgb(68, 119, 170)),
            CornerRadius = new CornerRadius(25),
            Opacity = 0.25,
        };
        SetRow(backgroundRect, 0);
        SetColumn(backgroundRect, 0);
        // The background spans every column but starts one row high, and it is stretched downward
        // only when paragraph cells appear.
        SetColumnSpan(backgroundRect, grid.NumCols);
        SetZIndex(backgroundRect, -1);
        Children.Add(backgroundRect);
        for (int i = 0; i < grid.NumRows; i++)
        {
            RowDefinitions.Add(new()
            {
                Height = new(1, GridUnitType.Star)
            });
        }
        for (int j = 0; j < grid.NumCols; j++)
        {
            ColumnDefinitions.Add(new()
            {
                Width = new(1, GridUnitType.Star)
            });
        }
        for (int i = 0; i < grid.NumRows; i++)
        {
            for (int j = 0; j < grid.NumCols; j++)
            {
                var content = grid.Get(i, j);
                if (content is null)
                    continue;
                // Each paragraph cell resets the background to end at that cell's last row. For
                // example, a paragraph at row 2 spanning 2 gives RowSpan 4. The last paragraph
                // visited wins, not necessarily the deepest.
                if (content.Content is ParagraphModel)
                    SetRowSpan(backgroundRect, i + content.RowSpan);
                ReportContentView grd = new()
                {
                    DataContext = content.Content,
                    Padding = new(0, 4, 20, 0)
                };
                SetRow(grd, i);
                SetRowSpan(grd, content.RowSpan);
                SetColumn(grd, j);
                SetColumnSpan(grd, content.ColumnSpan);
                Children.Add(grd);
            }
        }
    }
}
