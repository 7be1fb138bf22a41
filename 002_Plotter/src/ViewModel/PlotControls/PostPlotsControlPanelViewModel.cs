/*
 * Control panel for recorded plots. It iterates the plotter's customPlotsPost list and passes
 * false, so the X axis controls start hidden. Reset zooms every stacked plot to fit, turns Y
 * auto-scale on, and disables itself until the collection mode changes. Undo and redo only step
 * the zoom history of the first plot of the first stacked plot.
 */
using Plotter.ViewModel.Plots;
using System;
using System.Collections.Generic;

namespace Plotter.ViewModel.PlotControls
{
	class PostPlotsControlPanelViewModel : CustomPlotsControlPanelViewModel
	{
		public PostPlotsControlPanelViewModel(PlotterViewModel plotterViewModel) : base(plotterViewModel, Evrelix.Plotter.Properties.Resources.GoToBoundsF2, false)
		{
		}

		protected override List<CustomStackedPlotViewModel> GetStackedPlots() => _plotterViewModel.customPlotsPost;

		public override void OnCollectionModeChanged(object sender, EventArgs e)
        {
			CanResetView = true;
		}

		public override void OnResetView(object commandParameter)
		{
			
			foreach (var customStackedPlot in GetStackedPlots())
			{
				customStackedPlot.PlotViewModel.ViewportManager.InvalidateParentSurface(SciChart.Charting.Model.DataSeries.RangeMode.ZoomToFit);
			}
			IsYAxisAutoScale = true;
			CanResetView = false;
		}

		public override void OnUndoCommand(object commandParameter)
		{
			_plotterViewModel.customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager.Undo();
		}

		public override void OnRedoCommand(object commandParameter)
		{
			_plotterViewModel.customPlotsPost[0].PlotViewModel.Plots[0].View.plotSurface.ZoomHistoryManager.Redo();
		}
	}
}
