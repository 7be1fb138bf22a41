/*
 * Backs one channel's entry in the plot legend, holding its fixed guid and label text plus a
 * bindable brush and checked state. DisplaySeriesCommand toggles the visibility of the renderable
 * series passed to the constructor. It then raises ChannelVisibilityChangedEvent with that series'
 * guid and its new visibility. The command neither reads nor writes IsChecked.
 */
using Evrelix.Plotter.Events;
using Plotter.Interface;
using Plotter.View.Annotations;
using Plotter.View.Plots;
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.Utility;
using SciChart.Charting.ViewportManagers;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Plotter.ViewModel.Annotations
{
    public class PlotLegendChannelLabelViewModel : PropertyChangedBase
    {
        #region Private Fields

        private SolidColorBrush _color;

        private readonly DelegateCommand _displaySeries;
        #endregion
        #region Constructors


        /// <summary>
        /// Uses a white brush when no color is given.
        /// </summary>
        public PlotLegendChannelLabelViewModel(Guid channelGuid, string labelText, ITrignoChannelRenderableSeries renderableSeriesViewModel) : this(channelGuid, labelText, Brushes.White, renderableSeriesViewModel) { }

        public PlotLegendChannelLabelViewModel(Guid channelGuid, string labelText, SolidColorBrush color, ITrignoChannelRenderableSeries renderableSeriesViewModel)
        {
            this.ChannelGuid = channelGuid;
            this.Color = color;
            this.Text = labelText;

            // Must be non-null for DisplaySeriesCommand to work, since OnDisplaySeries
            // dereferences it without a check.
            trignoChannelRenderableSeriesViewModel = renderableSeriesViewModel;

            _displaySeries = new DelegateCommand(OnDisplaySeries);
        }

        #endregion

        #region Public Properties

        public ICommand DisplaySeriesCommand
        {
            get => _displaySeries;
        }

        public Guid ChannelGuid { get; }

        public SolidColorBrush Color
        {
            get => _color; 
            set => SetProperty(ref _color, value); 
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public string Text { get; }

        #endregion
        #region Private Methods

        /// <summary>
        /// Event handler for the user clicking on this labels checkbox.
        /// Will turn this Trigno Channel's renderable series visibility to this checkbox's state.
        /// </summary>
        /// <param name="commandParameter">A parameter object that the ICommand interface requires.  Unused.</param>
        private void OnDisplaySeries(object commandParameter)
        {
            // Flips the series' own IsVisible based on its current value, not on this label's
            // IsChecked.
            trignoChannelRenderableSeriesViewModel.IsVisible = !trignoChannelRenderableSeriesViewModel.IsVisible;
            // Raised after the flip, so ChangedVisibility holds the new state: a visible series
            // becomes hidden and the event reports false. The guid comes from the series, not from
            // ChannelGuid.
            ChannelVisibilityChangedEvent?.Invoke(this, new Events.PlotterPlotConfigurationChangedEventArgs(Events.PlotterPlotConfigurationChangedEventArgs.Action.ChannelVisibilityChanged)
            {
                ChangedChannelGuid = trignoChannelRenderableSeriesViewModel.ChannelGuid,
                ChangedVisibility = trignoChannelRenderableSeriesViewModel.IsVisible
            });
        }
        /// <summary>
        /// Set once by the constructor; this is the series that this label shows and hides.
        /// </summary>
        private ITrignoChannelRenderableSeries trignoChannelRenderableSeriesViewModel;

        #endregion
        #region Events

        public event EventHandler<Events.PlotterPlotConfigurationChangedEventArgs> ChannelVisibilityChangedEvent;

        #endregion
    }
}
