/*
 * Code-behind for a bubble standing for one TrignoRfSensorModel; its width is UnitSize times the
 * sensor's Bandwidth. Two command properties are copied, on change, onto named XAML elements:
 * _bubbleButton receives the selection command and _bubbleOnMouseOverAction receives the highlight
 * command. Width is recomputed when UnitSize changes, when the data context changes, and when the
 * current model reports a Bandwidth change. That last case uses a weak subscription, which moves
 * from the old model to the new one whenever the data context changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TrignoControlUtility_API.Model.TrignoRf;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for SystemCapacityBubble.xaml
    /// </summary>
    public partial class SystemCapacityBubble : UserControl
    {
        #region Dependency Properties
        public static readonly DependencyProperty ChangeSelectionStateCommandProperty = DependencyProperty.Register(
            "ChangeSelectionStateCommand",
            typeof(ICommand),
            typeof(SystemCapacityBubble),
            new PropertyMetadata(null, OnChangeSelectionStateCommandPropertyChanged));

        public static readonly DependencyProperty RequestHighlightCommandProperty = DependencyProperty.Register(
            "RequestHighlightCommand",
            typeof(ICommand),
            typeof(SystemCapacityBubble),
            new PropertyMetadata(null, OnRequestHighlightCommandPropertyChanged));

        /// <summary>
        /// Width per bandwidth unit. It defaults to 25, and this callback does not run for the
        /// default, so the first width comes from the data context handler.
        /// </summary>
        public static readonly DependencyProperty UnitSizeProperty = DependencyProperty.Register(
            "UnitSize",
            typeof(double),
            typeof(SystemCapacityBubble),
            new PropertyMetadata(25.0d, OnUnitSizePropertyChanged));

        /// <summary>
        /// The command is assigned directly rather than bound, so the button follows each later
        /// change of this property only through this callback.
        /// </summary>
        private static void OnChangeSelectionStateCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBubble)._bubbleButton.Command = e.NewValue as ICommand;
        }
        public ICommand ChangeSelectionStateCommand
        {
            get { return (ICommand)GetValue(ChangeSelectionStateCommandProperty); }
            set { SetValue(ChangeSelectionStateCommandProperty, value); }
        }
        private static void OnRequestHighlightCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBubble)._bubbleOnMouseOverAction.Command = e.NewValue as ICommand;
        }
        public ICommand RequestHighlightCommand
        {
            get { return (ICommand)GetValue(RequestHighlightCommandProperty); }
            set { SetValue(RequestHighlightCommandProperty, value); }
        }
        private static void OnUnitSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SystemCapacityBubble).RecalculateWidth();
        }
        public double UnitSize
        {
            get { return (double)GetValue(UnitSizeProperty); }
            set { SetValue(UnitSizeProperty, value); }
        }

        #endregion Dependency Properties
        public SystemCapacityBubble()
        {
            InitializeComponent();
        }
        private void RecalculateWidth()
        {
            // Without a TrignoRfSensorModel context the bubble is one unit wide; for example,
            // UnitSize 25 with Bandwidth 3 gives a width of 75.
            this.Width = UnitSize * ((this.DataContext as TrignoRfSensorModel)?.Bandwidth ?? 1);
        }

        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newContext = e.NewValue as TrignoRfSensorModel;
            if (newContext is not null)
            {
                // PropertyChangedEventManager holds the handler weakly and filters by property
                // name, so only Bandwidth changes trigger a recalculation and the model does not
                // keep this view alive.
                PropertyChangedEventManager.AddHandler(newContext, OnDataContextBandwidthChanged, "Bandwidth");
            }

            var oldContext = e.OldValue as TrignoRfSensorModel;
            if (oldContext is not null)
            {
                // Detaching from the previous model keeps its Bandwidth changes from resizing a
                // bubble that now shows another sensor.
                PropertyChangedEventManager.RemoveHandler(oldContext, OnDataContextBandwidthChanged, "Bandwidth");
            }

            // This runs even when the new context is null, which resets the width to a single
            // unit.
            RecalculateWidth();
        }

        private void OnDataContextBandwidthChanged(object sender, PropertyChangedEventArgs e)
        {
            RecalculateWidth();
        }
    }
}
