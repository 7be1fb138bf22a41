/*
 * Lays out a fixed number of equal-width columns in the view's grid, each backed by its own column
 * view model, with a splitter in every column after the first. Subclasses place plots through
 * SetPlots and AddPlotToColumn. ClearPlots and ResetPlotSizes act on every column, and the reset
 * also restores equal column widths.
 */
using System.Collections.Generic;
using Plotter.Model;
using Plotter.View;
using Plotter.View.Plots;
using Plotter.View.UserControls.Splitters;
using Plotter.ViewModel.Plots;
using System.Windows.Controls;
using System.Windows;

namespace EldaDex.Plotter.ViewModel.Abstract
{
    internal abstract class PlotCollectionViewModel : CollectionViewModel
    {
        /// <summary>
        /// The index in this list matches the grid column index of each column's view.
        /// </summary>
        protected readonly List<PlotCollectionColumnViewModel> _columns;

        public abstract void SetPlots(List<CustomStackedPlot> plots);

        public PlotCollectionViewModel(int numberOfColumns)
        {
            _columns = new List<PlotCollectionColumnViewModel>();

            for (int i = 0; i < numberOfColumns; i++)
            {
                var column = new PlotCollectionColumnViewModel();

                // Every column gets a star width of 1, so each takes an equal share: with 3
                // columns, a third each.
                View.Columns.ColumnDefinitions.Add(
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    });

                column.View.SetValue(Grid.ColumnProperty, i);
                View.Columns.Children.Add(column.View);

                if (i != 0)
                {
                    // Add a splitter to the left of all but the first column
                    var splitter = new PlotContainerColumnsGridSplitter();
                    // The splitter shares the grid cell of column i; with 3 columns there are 2
                    // splitters, in cells 1 and 2.
                    splitter.SetValue(Grid.ColumnProperty, i);
                    View.Columns.Children.Add(splitter);
                }

                _columns.Add(column);
            }
        }

        public int NumberOfColumns => _columns.Count;

        /// <summary>
        /// columnIndex must lie in 0 to NumberOfColumns - 1, or the list indexer throws.
        /// </summary>
        protected void AddPlotToColumn(CustomStackedPlot plot, int columnIndex)
        {
            _columns[columnIndex].AddPlot(plot);
        }
        
        public void ClearPlots()
        {
            foreach (var column in _columns)
            {
                column.ClearPlots();
            }
        }
        
        public void ResetPlotSizes()
        {
            // Undoes any widths changed by dragging splitters before the columns reset their own
            // plot sizes.
            foreach (var colDef in View.Columns.ColumnDefinitions)
            {
                colDef.Width = new GridLength(1, GridUnitType.Star);
            }
            
            foreach (var column in _columns)
            {
                column.ResetPlotSizes();
            }
        }
    }
}
