/*
 * Code-behind for a capacity bar that scales its display to the MaxBandwidth of a
 * SelectedSensorsModel data context. The actual width of the SelectedSensorsDisplay items control
 * divided by MaxBandwidth gives SelectedSensorUnitSize. That value is recomputed when the data
 * context changes and when the control's width changes. RulerItems builds one margin per bandwidth
 * unit for a ruler. Dependency property callbacks re-raise their changes through
 * INotifyPropertyChanged, so bindings to the control itself refresh; the same event announces
 * RulerItems, which has no change tracking of its own.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TrignoControlUtility_API.Model;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for SystemCapacityBar.xaml
    /// </summary>

    public partial class SystemCapacityBar : UserControl, INotifyPropertyChanged
    {
        #region Notify Property Changed
        /// <summary>
        /// Raised for the three dependency properties and for the computed RulerItems, so bindings
        /// that use the control as their source refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region Dependency Properties

        /// <summary>
        /// Width in device-independent units of one bandwidth unit; it stays 0 until a model
        /// arrives and a width is measured.
        /// </summary>
        public static readonly DependencyProperty SelectedSensorUnitSizeProperty = DependencyProperty.Register(
            "SelectedSensorUnitSize",
            typeof(double),
            typeof(SystemCapacityBar),
            new PropertyMetadata(0.0d, OnSelectedSensorUnitSizePropertyChanged));

        public static readonly DependencyProperty RulerHeightProperty = DependencyProperty.Register(
            "RulerHeightProperty",
            typeof(double),
            typeof(SystemCapacityBar),
            new PropertyMetadata(5.0d, OnRulerHeightPropertyChanged));

        public static readonly DependencyProperty SelectedSensorsDisplayHeightProperty = DependencyProperty.Register(
            "SelectedSensorsDisplayHeightProperty",
            typeof(double),
            typeof(SystemCapacityBar),
            new PropertyMetadata(25.0d, OnSelectedSensorsDisplayHeightPropertyChanged));

        private static void OnSelectedSensorUnitSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("SelectedSensorUnitSize");
        }
        public double SelectedSensorUnitSize
        {
            get { return  (double)GetValue(SelectedSensorUnitSizeProperty); }
            set { SetValue(SelectedSensorUnitSizeProperty, value); }
        }

        private static void OnRulerHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("RulerHeight");
        }
        public double RulerHeight
        {
            get { return (double)GetValue(RulerHeightProperty); }
            set { SetValue(RulerHeightProperty, value); }
        }

        private static void OnSelectedSensorsDisplayHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBar).RaisePropertyChanged("SelectedSensorsDisplayHeight");
        }
        public double SelectedSensorsDisplayHeight
        {
            get { return (double)GetValue(SelectedSensorsDisplayHeightProperty); }
            set { SetValue(SelectedSensorsDisplayHeightProperty, value); }
        }
        #endregion Dependency Properties
        public SystemCapacityBar()
        {
            InitializeComponent();
        }

        public Thickness[] RulerItems
        {
            get
            {
                var model = (DataContext as SelectedSensorsModel);
                // There is one entry per bandwidth unit, or a single entry when the data context
                // is not a SelectedSensorsModel. A MaxBandwidth of 0 gives an empty array, and a
                // negative value throws while the array is allocated.
                Thickness[] thickness = new Thickness[model?.MaxBandwidth ?? 1];
                for (int i = 0; i < thickness.Length; i++)
                {
                    // Every entry but the last gets a 1.5 right gap; all entries get a bottom
                    // margin of 1. For MaxBandwidth 3 this gives (0,0,1.5,1), (0,0,1.5,1),
                    // (0,0,0,1).
                    thickness[i] = new
                        Thickness(0, 0, i == thickness.Length - 1 ? 0 : 1.5, 1);
                }
                return thickness;
            }
        }
        private void RootElement_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A context that is not a SelectedSensorsModel, including null, leaves the unit size
            // and ruler as they were.
            var model = e.NewValue as SelectedSensorsModel;
            if (model is not null)
            {
                RecalculateUnitSize(this.SelectedSensorsDisplay, model);
                // RulerItems is rebuilt on each read, so this notification is what makes bindings
                // pick up the new MaxBandwidth.
                RaisePropertyChanged("RulerItems");
            }
        }

        private void SelectedSensorsDisplay_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The unit size depends only on width, so height-only size changes are skipped.
            if (DataContext is not null && e.WidthChanged)
            {
                RecalculateUnitSize(sender as ItemsControl, DataContext as SelectedSensorsModel);
            }            
        }

        private void RecalculateUnitSize(ItemsControl itemsControl, SelectedSensorsModel dataContext)
        {
            // Example: a display 300 wide with MaxBandwidth 12 gives 25 per unit. This is
            // floating-point division, so a MaxBandwidth of 0 yields infinity or NaN instead of
            // throwing.
            SelectedSensorUnitSize = itemsControl.ActualWidth / dataContext.MaxBandwidth;
        }
    }
}
