/*
 * Pushes the sensor list's current pixel width into the TrignoLinkDeviceViewModel's ListWidth.
 * This happens once when the data context becomes such a view model, and again whenever the list's
 * width changes, so the view model always holds the width actually rendered.
 */
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.ViewModel.TrignoLink;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls
{
    /// <summary>
    /// TrignoLinkDeviceView.xaml の相互作用ロジック
    /// </summary>
    public partial class TrignoLinkDeviceView : UserControl
    {
        public TrignoLinkDeviceView()
        {
            InitializeComponent();
        }

        private void RootElement_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is TrignoLinkDeviceViewModel viewModel)
            {
                // ActualWidth can be 0 before the first layout pass; the SizeChanged handler then
                // supplies the real width.
                UpdateSensorListWidth(viewModel, this.SensorList.ActualWidth);
            }
        }

        private void SensorList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                TrignoLinkDeviceViewModel viewModel = this.DataContext as TrignoLinkDeviceViewModel;
                if (viewModel != null)
                {
                    UpdateSensorListWidth(viewModel, e.NewSize.Width);
                }
            }
        }

        private void UpdateSensorListWidth(TrignoLinkDeviceViewModel dataContext, double newWidth)
        {
            dataContext.ListWidth = newWidth;
        }
    }
}
