/*
 * Sizes a capacity bar so that each unit of the device's MaxBandwidth takes an equal horizontal
 * slice of the SelectedSensorsDisplay items control. When the data context becomes a
 * TrignoLinkDeviceViewModel, or the display's width changes, RecalculateUnitSize divides the
 * display's actual width by MaxBandwidth and stores the result in SelectedSensorUnitSize. The
 * dependency-property callbacks then raise PropertyChanged, so bindings to this control see the
 * new values. RulerItems builds one tick edge per bandwidth unit. It is re-announced only on data
 * context changes, because it reads MaxBandwidth and not the width.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.ViewModel.TrignoLink;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls
{
    /// <summary>
    /// Interaction logic for SystemCapacityBar.xaml
    /// </summary>
    public partial class SystemCapacityBar : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Raised both for the dependency properties below and for the computed RulerItems, so
        /// bindings to those names on this control refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Pixel width of one bandwidth unit; it stays 0 until RecalculateUnitSize first runs.
        /// </summary>
        public static readonly DependencyProperty SelectedSensorUnitSizeProperty =
        DependencyProperty.Register("SelectedSensorUnitSize", typeof(double), typeof(SystemCapacityBar),
            new PropertyMetadata((double)0, OnSelectedSensorUnitSizePropertyChanged));

        private static void OnSelectedSensorUnitSizePropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("SelectedSensorUnitSize");
        }

        public double SelectedSensorUnitSize
        {
            get { return (double)GetValue(SelectedSensorUnitSizeProperty); }
            set { SetValue(SelectedSensorUnitSizeProperty, value); }
        }

        /// <summary>
        /// Defaults to 5, and its change callback raises PropertyChanged under the name
        /// RulerHeight.
        /// </summary>
        public static readonly DependencyProperty RulerHeightProperty =
        DependencyProperty.Register("RulerHeightProperty", typeof(double), typeof(SystemCapacityBar),
            new PropertyMetadata((double)5, OnRulerHeightPropertyChanged));

        private static void OnRulerHeightPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("RulerHeight");
        }

        public double RulerHeight
        {
            get { return (double)GetValue(RulerHeightProperty); }
            set { SetValue(RulerHeightProperty, value); }
        }

        /// <summary>
        /// Defaults to 25, and its change callback raises PropertyChanged under the name
        /// SelectedSensorsDisplayHeight.
        /// </summary>
        public static readonly DependencyProperty SelectedSensorsDisplayHeightProperty =
        DependencyProperty.Register("SelectedSensorsDisplayHeightProperty", typeof(double), typeof(SystemCapacityBar),
            new PropertyMetadata((double)25, OnSelectedSensorsDisplayHeightPropertyChanged));

        private static void OnSelectedSensorsDisplayHeightPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("SelectedSensorsDisplayHeight");
        }

        public double SelectedSensorsDisplayHeight
        {
            get { return (double)GetValue(SelectedSensorsDisplayHeightProperty); }
            set { SetValue(SelectedSensorsDisplayHeightProperty, value); }
        }

        public SystemCapacityBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilt on every read rather than stored: one Thickness per unit of MaxBandwidth, or a
        /// single entry when the data context is not a TrignoLinkDeviceViewModel.
        /// </summary>
        public Thickness[] RulerItems
        {
            get
            {
                TrignoLinkDeviceViewModel vm = this.DataContext as TrignoLinkDeviceViewModel;
                var maxBandwidth = vm?.MaxBandwidth ?? 1;
                var rulerItems = new Thickness[maxBandwidth];
                for (int i = 0; i < rulerItems.Length; i++)
                {
                    // Every tick except the last gets a right edge of 1.5, so separators fall only
                    // between units; with MaxBandwidth 4 this gives three (0,0,1.5,1) entries and
                    // one (0,0,0,1).
                    rulerItems[i] = i == rulerItems.Length - 1 ? new Thickness(0, 0, 0, 1) : new Thickness(0, 0, 1.5, 1);
                }
                return rulerItems;
            }
        }

        private void RootElement_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other data context types are ignored and keep the previous unit size.
            if(e.NewValue is TrignoLinkDeviceViewModel dataContext)
            {                
                RecalculateUnitSize(SelectedSensorsDisplay, dataContext);
                // RulerItems has no backing store, so it must be announced explicitly for bindings
                // to rebuild the ticks for the new MaxBandwidth.
                RaisePropertyChanged("RulerItems");
            }
        }

        private void SelectedSensorsDisplay_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // Height-only changes do not affect the per-unit width, so they are skipped.
                if (e.WidthChanged)
                {
                    RecalculateUnitSize(sender as ItemsControl, this.DataContext as TrignoLinkDeviceViewModel);
                }
            }
        }

        private void RecalculateUnitSize(ItemsControl itemsControl, TrignoLinkDeviceViewModel dataContext)
        {
            // Example: ActualWidth 600 and MaxBandwidth 24 give 25 pixels per unit. When this is
            // called from DataContextChanged before layout, ActualWidth can still be 0, and a
            // later width change recomputes the size.
            SelectedSensorUnitSize = itemsControl.ActualWidth / (dataContext.MaxBandwidth);
        }
    }
}
