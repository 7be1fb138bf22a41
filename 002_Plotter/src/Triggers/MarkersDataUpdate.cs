/*
 * Trigger action that brackets bulk marker tree changes. It hooks the manager's update-start and
 * update-end delegates to BeginDataUpdate and EndDataUpdate on the tree, so the tree defers its
 * refresh until the batch ends.
 */
using Plotter.ViewModel.Markers;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace Plotter.Triggers
{
    public class MarkersDataUpdate : TargetedTriggerAction<TreeViewControl>
    {
        protected override void Invoke(object parameter)
        {
            var markerViewModel = Target.DataContext as PlotMarkerManager;
            // Each delegate is hooked only when it has no subscriber yet, which keeps repeated
            // invocations from adding duplicate handlers.
            if(markerViewModel.markerTreeDataUpdateStart == null)
            {
                markerViewModel.markerTreeDataUpdateStart += new PlotMarkerManager.MarkerTreeDataUpdateStart(OnDataUpdateStart);
            }
            if(markerViewModel.markerTreeDataUpdateEnd == null)
            {
                markerViewModel.markerTreeDataUpdateEnd += new PlotMarkerManager.MarkerTreeDataUpdateEnd(OnDataUpdateEnd);
            }
        }

        private void OnDataUpdateStart()
        {
            // Each call must be matched by the end callback, or the tree stays in update mode.
            Target.BeginDataUpdate();
        }
        private void OnDataUpdateEnd()
        {
            Target.EndDataUpdate();
        }
    }
}
