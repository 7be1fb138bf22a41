/*
 * Collects bar chart collection view models for a display refreshed on a timer. Each collection
 * added to Collections has its plot view model copied into Plots. Each timer tick asks every
 * collection to display its values. The layout switches from one to two columns once Plots holds
 * more than one plot.
 */
using IxdaVik.BaseClasses;
using Plotter.ViewModel.Plots.BarCharts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Plotter.ViewModel.CrossSectional.BarCharts
{
    public class BarChartCollectionsViewModel : PropertyChangedBase, Evrelix.WpfToolkit.BaseClasses.IDispatcherTimerModel
    {
        private int _windowColumns;

        public BarChartCollectionsViewModel(bool isPost)
        {
            if (isPost)
            {
                UpdateInterval = new TimeSpan(0, 0, 0, 0, 50); //20HZ
            }
            else
            {
                UpdateInterval = new TimeSpan(0, 0, 0, 0, 50); //20HZ
            }

            Collections = new ObservableCollection<BarChartCollectionViewModel>();
            Plots = new ObservableCollection<BarChartPlotViewModel>();
            Collections.CollectionChanged += Collections_CollectionChanged;
            // The handler is attached first, so WindowColumns starts at one and only the change
            // handler raises it later.
            WindowColumns = 1;
        }

        private void Collections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals and resets carry a null NewItems, so they add nothing here, and Plots keeps
            // the plots of removed collections.
            foreach (BarChartCollectionViewModel plotCol in e.NewItems ?? new List<BarChartCollectionViewModel>())
            {
                Plots.Add(plotCol.PlotViewModel);
            }

            //i think multiple collections = plotter, and not a CS plot/Collection
            if(Plots.Count > 1)
            {
                // For example, adding a second collection makes Plots.Count 2 and gives two
                // columns; nothing here sets the value back to one.
                WindowColumns = 2;
            }
        }

        public int WindowColumns
        {
            get
            {
                return _windowColumns;
            }
            set
            {
                SetProperty(ref _windowColumns, value, nameof(WindowColumns));
            }
        }

        public ObservableCollection<BarChartCollectionViewModel> Collections { get; set; }

        public ObservableCollection<BarChartPlotViewModel> Plots { get; set; }

        public TimeSpan UpdateInterval { get; set; }

        public void OnTimerTick()
        {
            // Each collection is told to display its values, in collection order.
            foreach (BarChartCollectionViewModel col in Collections ?? new ObservableCollection<BarChartCollectionViewModel>())
            {
                col.DisplayValues();
            }
        }
    }
}
