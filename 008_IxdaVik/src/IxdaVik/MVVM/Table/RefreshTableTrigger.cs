/*
 * Trigger action that hooks the table view model's refresh delegate so that it refreshes the
 * target DataGrid's items.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using IxdaVik.BaseClasses;

namespace IxdaVik.MVVM.Table
{
    public class RefreshTableTrigger : TargetedTriggerAction<DataGrid>
    {
        protected override void Invoke(object parameter)
        {
            TableViewModelBase control = Target.DataContext as TableViewModelBase;
            // Subscribes only while the delegate is empty, so repeated invocations add no
            // duplicate handlers.
            if (control.refreshTable == null)
                control.refreshTable += OnRefreshTable;
        }

        private void OnRefreshTable()
        {
            Target.Items.Refresh();
        }
    }
}
