/*
 * Lays out avanti stacked plots in up to four columns, spreading single plots evenly across them.
 * The column count is fixed at construction from the expected plot count. SetPlots then fills the
 * base class's columns and reorders them.
 */
using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.ViewModel.Plots;
using System;
using System.Collections.Generic;
using System.Linq;
using Plotter.ViewModel.CrossSectional;

namespace EldaDex.Plotter.ViewModel
{
    /// <summary>
    /// This class is responsible for storing a collection of Trigno IM collection data for a crossectional data window
    /// </summary>
    class AvantiPlotCollectionViewModel : PlotCollectionViewModel
    {
        private const int MAX_NUMBER_COLUMNS = 4;

        public AvantiPlotCollectionViewModel(int plotCount) : base(GetNumberOfColumns(plotCount))
        {

        }

        /// <summary>
        /// Each plot goes to the column with the fewest single plots, and ties go to the lowest
        /// index; the columns are then sorted fullest first. If each plot counts as one single
        /// plot, 5 plots in 3 columns give counts 2, 2, 1.
        /// </summary>
        public override void SetPlots(List<global::Plotter.View.Plots.CustomStackedPlot> plots)
        {
            ClearPlots();

            foreach (var plot in plots)
            {
                AddPlotToColumn(plot, GetLeastSinglePlotsColumnIndex());
            }

            _columns.Sort(CompareColumns);
        }

        /// <summary>
        /// The negated difference gives descending order by NumberOfSinglePlots; List.Sort is
        /// unstable, so columns with equal counts may swap.
        /// </summary>
        private int CompareColumns(PlotCollectionColumnViewModel col1, PlotCollectionColumnViewModel col2)
            => -1 * (col1.NumberOfSinglePlots - col2.NumberOfSinglePlots);

        private int ComparePlots(global::Plotter.View.Plots.CustomStackedPlot plot1, global::Plotter.View.Plots.CustomStackedPlot plot2)
            => -1 * (GetStackedPlotViewModel(plot1).NumberOfCharts - GetStackedPlotViewModel(plot2).NumberOfCharts);

        private BaseStackedPlotViewModel GetStackedPlotViewModel(global::Plotter.View.Plots.CustomStackedPlot plot)
            => (plot.DataContext as CustomStackedPlotViewModel).PlotViewModel;

        private int GetLeastSinglePlotsColumnIndex()
        {
            var idx = 0;
            for (int i = 1; i < _columns.Count(); i++)
            {
                if (_columns[i].NumberOfSinglePlots < _columns[idx].NumberOfSinglePlots)
                    idx = i;
            }
            return idx;
        }

        /// <summary>
        /// Rounds the square root up and caps it at four. For example, 5 plots give ceil(2.24) = 3
        /// columns, 20 plots give 5 capped to 4, and 0 plots give 0.
        /// </summary>
        private static int GetNumberOfColumns(int numberOfPlots)
        {
            var row = (int)Math.Ceiling(Math.Sqrt(numberOfPlots));
            return row > MAX_NUMBER_COLUMNS ? MAX_NUMBER_COLUMNS : row;
        }
    }
}
