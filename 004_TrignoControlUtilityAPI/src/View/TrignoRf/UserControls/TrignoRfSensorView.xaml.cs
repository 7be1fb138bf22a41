/*
 * Code-behind for one sensor's view that relays mouse events to view models. Hover and click are
 * reported to the parent TrignoRfControlUtilityViewModel, which is supplied through a dependency
 * property. The sensor's own TrignoRfSensorViewModel data context keeps its IsMouseOver flag. Both
 * the parent view model and a TrignoRfSensorViewModel data context must be in place before the
 * pointer enters or clicks, because the handlers dereference them directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.ViewModel.TrignoRf;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for TrignoRfSensorView.xaml
    /// </summary>
    public partial class TrignoRfSensorView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so its default is null and changes run no callback.
        /// </summary>
        internal static readonly DependencyProperty TrignoControlUtilityViewModelProperty = DependencyProperty.Register(
            "TrignoControlUtilityViewModel",
            typeof(TrignoRfControlUtilityViewModel),
            typeof(TrignoRfSensorView));
        internal TrignoRfControlUtilityViewModel TrignoControlUtilityViewModel
        {
            get { return GetValue(TrignoControlUtilityViewModelProperty) as TrignoRfControlUtilityViewModel; }
            set { SetValue(TrignoControlUtilityViewModelProperty, value); }
        }

        public TrignoRfSensorView()
        {
            InitializeComponent();
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            var sensor = this.DataContext as TrignoRfSensorViewModel;            
            // The parent is notified before the sensor's flag is set, so during that call the
            // sensor still reports its previous IsMouseOver value.
            TrignoControlUtilityViewModel.OnSensorMouseOver(sensor);
            sensor.IsMouseOver = true;
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            var sensor = this.DataContext as TrignoRfSensorViewModel;            
            // Leaving clears only the sensor's own flag; the parent view model receives no
            // matching call.
            sensor.IsMouseOver = false;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var sensor = DataContext as TrignoRfSensorViewModel;
            TrignoControlUtilityViewModel.OnSensorClicked(sensor);            
        }        
    }
}
