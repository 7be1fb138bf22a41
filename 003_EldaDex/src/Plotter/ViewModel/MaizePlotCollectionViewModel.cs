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
        /// Counts columns across SetPlots calls. If ClearPlots does not reset it, a second call
        /// keeps counting from where the first stopped.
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
