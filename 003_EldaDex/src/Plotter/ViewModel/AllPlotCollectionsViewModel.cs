/*
 * Hosts all plot areas of a cross-sectional window in one view: maize and avanti plot collections,
 * an optional big-number collection, and side panes for event markers and a metrics table. The
 * constructor makes its view the only child of the given panel. Later view changes go through the
 * view's Dispatcher, so callers need not be on the UI thread. Plot collections stay in a list so
 * Clear and ResetPlotSizes can reach them. The big-number collection can be hidden and shown
 * again, and showing it again rebuilds a new view model from the old one.
 */
using EldaDex.Plotter.Utility;
using EldaDex.Plotter.View;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.Overlay;
using Plotter.ViewModel.CrossSectional.BigNumber;
using Plotter.ViewModel.Plots;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using EldaDex.Events.EventMarkers;
using EldaDex.Plotter.ViewModel.Abstract;

namespace EldaDex.Plotter.ViewModel
{
    internal class AllPlotCollectionsViewModel : PropertyChangedBase
    {
        private readonly AllPlotCollectionsView _view;
        /// <summary>
        /// Every collection added, in the order added; nothing removes entries, not even Clear.
        /// </summary>
        private readonly List<PlotCollectionViewModel> _plotCollections;

        private PlotCollectionView secondaryPlotView;
        /// <summary>
        /// Both pane view models are kept so that adding one pane can check whether the other
        /// exists and is docked before showing their shared splitter.
        /// </summary>
        private MasterBridgeEventMarkersViewModel _eventMarkersVM;
        private MasterBridgeMetricsTableViewModel _metricstableVM;

        /// <summary>
        /// Clearing the panel first leaves this view as its only child; Invoke runs the change on
        /// the panel's thread and waits for it.
        /// </summary>
        public AllPlotCollectionsViewModel(Grid plotPanel, OverlayViewModel overlay)
        {
            _view = new AllPlotCollectionsView
            {
                DataContext = this
            };

            plotPanel.Dispatcher.Invoke(() =>
            {
                plotPanel.Children.Clear();
                plotPanel.Children.Add(_view);
            });

            _plotCollections = new List<PlotCollectionViewModel>();
            Overlay = overlay;
        }

        public OverlayViewModel Overlay { get; }

        public BigNumberCollectionViewModel BigNumberCollectionVM { get; private set; }

        #region Plot Collections
        public void AddPlotCollection(MaizePlotCollectionViewModel plotCollection)
        {
            _plotCollections.Add(plotCollection);

            // Runs on every add, over all maize collections in order. When two neighbours have the
            // same column count, the earlier one loses its x axis, so only the last of a run of
            // matching collections keeps one. For example, counts 3, 3, 2 strip only the first,
            // and counts 2, 2, 2 strip the first two.
            var maizePlotCollections = _plotCollections.Where(pc => pc is MaizePlotCollectionViewModel).ToList();
            
            if(maizePlotCollections.Count > 1)
            {
                for(int i = 0; i < maizePlotCollections.Count - 1; i++)
                {
                    if(maizePlotCollections[i].NumberOfColumns == maizePlotCollections[i + 1].NumberOfColumns)
                        ((MaizePlotCollectionViewModel)maizePlotCollections[i]).RemoveXAxisFromCollection();
                }
            }

            _view.Dispatcher.Invoke(() => _view.AddMaizeCollection(plotCollection.View, plotCollection.NumberOfColumns));
        }

        public void AddPlotCollection(AvantiPlotCollectionViewModel plotCollection)
        {
            _plotCollections.Add(plotCollection);
            _view.Dispatcher.Invoke(() => _view.AddAvantiCollection(plotCollection.View, plotCollection.NumberOfColumns));
        }


        #endregion

        #region Big Number Collection
        public void AddBigNumberCollection(BigNumberCollectionViewModel collection)
        {
            BigNumberCollectionVM = collection;
            _view.Dispatcher.Invoke (() => _view.AddBigNumberCollection(collection.View));
        }

        public void AddView(global::Plotter.View.Plots.CustomStackedPlot plot, bool hasBigNumber = false)
        {
            _view.Dispatcher.Invoke(() => _view.AddView(plot));
            
            // this is to make sure the header gets placed correctly after the bignumber plots are added
            if (hasBigNumber)
                _view.Dispatcher.BeginInvoke(new Action(() => _view.SetValue(Grid.RowProperty, 1)));
        }

        public void AddActiveBigNumberCollection(BigNumberCollectionViewModel collection)
        {
            BigNumberCollectionVM = collection;

            // The full add is used only when the collection should be shown (IsOpen) and its
            // popout window is not open; otherwise the view's quiet variant is called.
            if(!BigNumberCollectionVM.View.WindowOpen && BigNumberCollectionVM.IsOpen)
            {
                _view.Dispatcher.Invoke(() => _view.AddBigNumberCollection(collection.View));
            }
            else
                _view.Dispatcher.Invoke(() => _view.AddBigNumberCollectionQuiet(collection.View));
        }

        /// <summary>
        /// Only takes the collection out of the view; BigNumberCollectionVM stays set, so
        /// SetBigNumberVisibility can show it again later.
        /// </summary>
        public void RemoveBigNumberCollection()
        {
            if (BigNumberCollectionVM is null) return;

            _view.Dispatcher.Invoke(() => _view.RemoveBigNumberCollection());
        }

        /// <summary>
        /// Builds a fresh BigNumberCollectionViewModel that takes over the old one's number view
        /// models, event subscribers, window position and OpenWindowOnLoad. Each number view model
        /// gets a new expanded view before SetPlots attaches it, so no old view is reused. The new
        /// instance starts with IsOpen true from its constructor.
        /// </summary>
        private void ResetBigNumberCollection()
        {
            if (BigNumberCollectionVM is null) return;

            var oldVM = BigNumberCollectionVM;
            BigNumberCollectionVM = new BigNumberCollectionViewModel();

            oldVM.CopyContentsTo(BigNumberCollectionVM);


            foreach(var viewModel in oldVM._numberViewModels)
            {
                viewModel.View = new global::Plotter.View.BigNumber.ExpandedMultiChannelBigNumberView();
            }

            BigNumberCollectionVM.SetPlots(oldVM._numberViewModels);
            // SetPlots leaves IsActive alone, so plots switched off by DeactivatePlots when hiding
            // are switched back on here.
            BigNumberCollectionVM.ReactivatePlots();
            BigNumberCollectionVM.OpenWindowOnLoad = oldVM.OpenWindowOnLoad;
        }

        #endregion


        /// <summary>
        /// Empties each collection's plots, takes the big-number collection out of the view, then
        /// clears the view; the collection objects themselves stay referenced.
        /// </summary>
        public void Clear()
        {
            foreach (var plotCollection in _plotCollections)
            {
                plotCollection.ClearPlots();
            }

            RemoveBigNumberCollection();

            _view.Dispatcher.Invoke(() => _view.ClearView());
        }

        public void ClearNumberWindow()
        {
            BigNumberCollectionVM?.ClosePopoutWindowQuiet();
        }

        /// <summary>
        /// Toggles the big-number collection and returns its new IsOpen state, or false when none
        /// was ever added. Hiding removes it from the view, deactivates its plots and closes its
        /// popout window, which raises CloseWindowEvent. Showing rebuilds it through
        /// ResetBigNumberCollection and then adds it back.
        /// </summary>
        public bool SetBigNumberVisibility()
        {
            if (BigNumberCollectionVM is not null)
            {
                if (BigNumberCollectionVM.IsOpen)
                {
                    RemoveBigNumberCollection();
                    BigNumberCollectionVM.DeactivatePlots();
                    BigNumberCollectionVM.ClosePopoutWindow();
                    BigNumberCollectionVM.IsOpen = false;
                }
                else
                {
                    ResetBigNumberCollection();
                    AddBigNumberCollection(BigNumberCollectionVM);
                    BigNumberCollectionVM.IsOpen = true;
                }

                return BigNumberCollectionVM.IsOpen;
            }
            else
                return false;
        }

        /// <summary>
        /// Needs a big-number collection added first; otherwise BigNumberCollectionVM is null.
        /// </summary>
        public void ToggleBigNumberWindow()
        {
            BigNumberCollectionVM.TogglePopoutWindow();
        }

        public void ToggleMarkerMetricsPaneVisibility(bool isEventMarkersOpen)
        {
            _view.Dispatcher.Invoke(() =>
                _view.ToggleMarkerMetricsPaneVisibility(isEventMarkersOpen));
        }

        #region EventMarkers

        /// <summary>
        /// RemoveEventMarkers clears the container first, so a second call replaces the previous
        /// markers view rather than stacking it. Rows at 1 star each split the height equally. The
        /// splitter appears only when the metrics table exists and is not in its own window.
        /// </summary>
        public void AddEventMarkers(MasterBridgeEventMarkersViewModel vm)
        {
            _eventMarkersVM = vm;

            RemoveEventMarkers();
            _view.Dispatcher.Invoke(() => _view.EventMarkersContainer.Children.Add(vm.View));
            _view.Dispatcher.Invoke(() => _view.EventMarkersRow.Height = new GridLength(1, GridUnitType.Star));
            if(_metricstableVM != null && !_metricstableVM.WindowOpen)
            {
                _view.Dispatcher.Invoke(() => _view.MarkerMetricsGridSplitter.Visibility = Visibility.Visible);
                _view.Dispatcher.Invoke(() => _view.MetricsTableRow.Height = new GridLength(1, GridUnitType.Star));
            }
        }

        /// <summary>
        /// Mirror of AddEventMarkers for the metrics table, with the splitter shown only if the
        /// event markers pane is present and not popped out.
        /// </summary>
        public void AddMetricsTable(MasterBridgeMetricsTableViewModel vm)
        {
            _metricstableVM = vm;

            RemoveMetricsTable();
            _view.Dispatcher.Invoke(() => _view.MetricsTableContainer.Children.Add(_metricstableVM.View));
            _view.Dispatcher.Invoke(() => _view.MetricsTableRow.Height = new GridLength(1, GridUnitType.Star));

            if (_eventMarkersVM != null && !_eventMarkersVM.WindowOpen)
            {
                _view.Dispatcher.Invoke(() => _view.MarkerMetricsGridSplitter.Visibility = Visibility.Visible);
                _view.Dispatcher.Invoke(() => _view.EventMarkersRow.Height = new GridLength(1, GridUnitType.Star));
            }
        }

        /// <summary>
        /// Collapses the shared splitter even if the metrics table is still shown; a 0-star row
        /// takes no height.
        /// </summary>
        public void RemoveEventMarkers()
        {
            _view.Dispatcher.Invoke(() => _view.EventMarkersContainer.Children.Clear());
            _view.Dispatcher.Invoke(() => _view.EventMarkersRow.Height = new GridLength(0, GridUnitType.Star));
            _view.Dispatcher.Invoke(() => _view.MarkerMetricsGridSplitter.Visibility = Visibility.Collapsed);
        }

        public void RemoveMetricsTable()
        {
            _view.Dispatcher.Invoke(() => _view.MetricsTableContainer.Children.Clear());
            _view.Dispatcher.Invoke(() => _view.MetricsTableRow.Height = new GridLength(0, GridUnitType.Star));
            _view.Dispatcher.Invoke(() => _view.MarkerMetricsGridSplitter.Visibility = Visibility.Collapsed);
        }

        #endregion

        /// <summary>
        /// The view resets first, then each collection in the order it was added.
        /// </summary>
        public void ResetPlotSizes()
        {
            _view.Dispatcher.Invoke(() => _view.ResetPlotSizes());
            foreach (var plotCollection in _plotCollections)
            {
                plotCollection.ResetPlotSizes();
            }
        }
    }
}
