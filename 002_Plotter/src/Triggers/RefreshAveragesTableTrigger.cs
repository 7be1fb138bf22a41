/*
 * Trigger action that hooks the metrics view model's refreshAverages delegate to a refresh of the
 * DataGrid's items.
 */
using Microsoft.Xaml.Behaviors;

using Plotter.ViewModel.Metrics;
using System.Windows.Controls;

namespace Plotter.Triggers
{
    public class RefreshAveragesTableTrigger : TargetedTriggerAction<DataGrid>
    {
        protected override void Invoke(object parameter)
        {
            var vm = Target.DataContext as MetricsTableViewModel;
            // Subscribes only when nothing is attached yet, so repeated invocations do not stack
            // handlers.
            if (vm.refreshAverages == null)
            {
                vm.refreshAverages += new MetricsTableViewModel.RefreshAverages(OnRefreshAverages);
            }
            
        }
        private void OnRefreshAverages()
        {
            // Re-reads the items view, so the grid shows values that were changed in place.
            Target.Items.Refresh();
        }
    }
}
