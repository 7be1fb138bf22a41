using EldaDex.Plotter.ViewModel.Abstract;
using Plotter.ViewModel.CrossSectional;
using System.Collections.Generic;

namespace EldaDex.Plotter.ViewModel
{
    /// <summary>
    /// This class is responsible for storing a collection of IM collection data for a crossectional data window
    /// </summary>
    class MaizePlotCollectionViewModel : PlotCollectionViewModel
    {
        /// <summary>
        /// Counts columns within a SetPlots call. It is reset at the start of each call, so a
        /// second call starts again from the first column.
        /// </summary>
        private int _currentPlotCount;

        /// <summary>
        /// The plot count is used directly as the number of columns, so each plot gets its own
        /// column.
        /// </summary>
        public MaizePlotCollectionViewModel(int plotCount) : base(plotCount)
        {
            _currentPlotCount = 0;
        }

        public override void SetPlots(List<global::Plotter.View.Plots.CustomStackedPlot> plots)
        {
            ClearPlots();
            _currentPlotCount = 0;

            foreach (var plot in plots)
            {
                // Plot n goes into column n, so a list longer than the column count passed to the
                // constructor is indexed past those columns.
                AddPlotToColumn(plot, _currentPlotCount++);
            }
        }

        public void RemoveXAxisFromCollection()
        {
            foreach (var col in _columns)
                col.RemoveXAxisFromColumn();
        }
    }
}
