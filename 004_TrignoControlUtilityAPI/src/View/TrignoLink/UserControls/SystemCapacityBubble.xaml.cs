/*
 * Sizes a bubble for one sensor to UnitSize times the sensor's Bandwidth, so it spans as many
 * capacity-bar units as the sensor uses. Width is recomputed on three triggers: UnitSize changing,
 * the data context switching sensors, and the sensor raising PropertyChanged for Bandwidth. The
 * Bandwidth subscription goes through the weak-event PropertyChangedEventManager, so the sensor
 * does not keep the bubble alive. On each data-context swap the subscription moves from the old
 * sensor to the new one.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls
{
    /// <summary>
    /// Interaction logic for SystemCapacityBubble.xaml
    /// </summary>
    public partial class SystemCapacityBubble : UserControl
    {
        /// <summary>
        /// Defaults to a unit width of 25 until a binding supplies the bar's computed unit size.
        /// </summary>
        public static readonly DependencyProperty UnitSizeProperty =
        DependencyProperty.Register("UnitSize", typeof(double), typeof(SystemCapacityBubble),
            new PropertyMetadata((double)25, OnUnitSizePropertyChanged));

        private static void OnUnitSizePropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBubble).RecalculateWidth();
        }

        public double UnitSize
        {
            get { return (double)GetValue(UnitSizeProperty); }
            set { SetValue(UnitSizeProperty, value); }
        }

        public SystemCapacityBubble()
        {
            InitializeComponent();            
        }

        private void RecalculateWidth()
        {
            // A data context that is not an ILinkSensorModel counts as bandwidth 1; for example,
            // UnitSize 25 and Bandwidth 3 give a width of 75.
            this.Width = UnitSize * ((this.DataContext as Model.TrignoLink.ILinkSensorModel)?.Bandwidth ?? 1);
        }

        /// <summary>
        /// Resizes the bubble for the new sensor; after that, width is recalculated when UnitSize or
        /// the sensor's Bandwidth changes.
        /// </summary>
        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Model.TrignoLink.ILinkSensorModel sensor)
            {
                PropertyChangedEventManager.AddHandler(
                        sensor,
                        this.OnDataContextBandwidthChanged,
                        nameof(Model.TrignoLink.ILinkSensorModel.Bandwidth));
            }

            // Detaching from the replaced sensor stops its Bandwidth changes from resizing this
            // bubble.
            if (e.OldValue is Model.TrignoLink.ILinkSensorModel oldSensor)
            {
                PropertyChangedEventManager.RemoveHandler(
                        oldSensor,
                        this.OnDataContextBandwidthChanged,
                        nameof(Model.TrignoLink.ILinkSensorModel.Bandwidth));
            }

            this.RecalculateWidth();
        }

        private void OnDataContextBandwidthChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RecalculateWidth();
        }
    }
}
