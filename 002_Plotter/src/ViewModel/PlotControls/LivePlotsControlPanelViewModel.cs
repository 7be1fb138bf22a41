/*
 * Control panel for the live plots. It iterates the plotter's customPlots list and enables reset
 * whenever the collection mode changes. Reset sends each stacked plot's viewport to the live trace
 * and then disables the button again. Undo and redo do nothing here.
 */
using System;
using System.Collections.Generic;
using Plotter.ViewModel.Plots;

namespace Plotter.ViewModel.PlotControls
{
	class LivePlotsControlPanelViewModel : CustomPlotsControlPanelViewModel
	{
		public LivePlotsControlPanelViewModel(PlotterViewModel plotterViewModel) : base(plotterViewModel, Evrelix.Plotter.Properties.Resources.GoToLiveTraceF2,true)
        {
		}

		protected override List<CustomStackedPlotViewModel> GetStackedPlots() => _plotterViewModel.customPlots;

		public override void OnCollectionModeChanged(object sender, EventArgs e)
		{
			CanResetView = true;
		}

		public override void OnResetView(object commandParameter)
		{
			foreach(var customStackedPlot in GetStackedPlots())
            {
				customStackedPlot.PlotViewModel.ViewportManager.GoToLiveTrace();
			}
			CanResetView = false;
		}

		public override void OnUndoCommand(object commandParameter) { }
		public override void OnRedoCommand(object commandParameter) { }
	}
}
