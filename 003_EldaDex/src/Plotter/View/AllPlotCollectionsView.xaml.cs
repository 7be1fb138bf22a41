/*
 * Arranges the plotter's areas in one grid: stacked maize plot collections, a single Avanti slot,
 * a resizable big-number row, event markers and a metrics pane. Callers fill and empty these areas
 * through the public methods. Column widths and row heights use star units, so the areas share
 * space in proportion.
 */
using Plotter.View.Plots;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for AllPlotCollectionsView.xaml
    /// </summary>
    public partial class AllPlotCollectionsView : UserControl
    {
        /// <summary>
        /// Holds the widest width passed to AddMaizeCollection so far. The maize column only widens
        /// to it and is never narrowed here.
        /// </summary>
        private int _maxMaizeCollectionWidth;

        public AllPlotCollectionsView()
        {
            InitializeComponent();
            _maxMaizeCollectionWidth = 0;
        }

        public void AddMaizeCollection(PlotCollectionView collection, int collectionWidth)
        {
            this.MaizePlotCollectionsContainer.Children.Add(collection);

            if (collectionWidth > _maxMaizeCollectionWidth)
            {
                _maxMaizeCollectionWidth = collectionWidth;
                MaizeColumn.Width = new GridLength(_maxMaizeCollectionWidth, GridUnitType.Star);
            }
        }

        /// <summary>
        /// The Avanti container holds at most one child, so any previous collection or plot is
        /// removed before the new one is added.
        /// </summary>
        public void AddAvantiCollection(PlotCollectionView collection, int collectionWidth)
        {
            AvantiPlotCollectionsContainer.Children.Clear();
            AvantiPlotCollectionsContainer.Children.Add(collection);
            AvantiColumn.Width = new GridLength(collectionWidth, GridUnitType.Star);
        }

        public void AddView(CustomStackedPlot plot)
        {
            AvantiPlotCollectionsContainer.Children.Clear();
            AvantiPlotCollectionsContainer.Children.Add(plot);
            AvantiColumn.Width = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Leaves the maize collections and the big-number row untouched.
        /// </summary>
        public void ClearView()
        {
            AvantiPlotCollectionsContainer.Children.Clear();
            EventMarkersContainer.Children.Clear();
            MetricsTableContainer.Children.Clear();
        }

        /// <summary>
        /// Only empties the big-number container and links the collection back to this view. The
        /// collection itself is not added, and the row keeps its current size.
        /// </summary>
        public void AddBigNumberCollectionQuiet(BigNumberCollectionView collection)
        {
            InitBigNumberCollection(collection);
        }

        public void AddBigNumberCollection(BigNumberCollectionView collection)
        {
            InitBigNumberCollection(collection);

            // A WPF element can have only one parent, so the collection is first detached from
            // wherever it sits, such as a popout window's grid.
            collection.Dispatcher.Invoke(() => collection.ClearCollectionFromParent());
            BigNumberCollectionsContainer.Children.Add(collection);

            // With the plot row at 1 star, 0.3 star gives this row about 23% of the shared height,
            // but never less than 110 units.
            BigNumberRow.Height = new GridLength(0.3, GridUnitType.Star);
            BigNumberRow.MinHeight = 110;
            bigNumberGridSplitter.Height = 5;
            bigNumberGridSplitter.IsEnabled = true;
        }

        private void InitBigNumberCollection(BigNumberCollectionView collection)
        {
            BigNumberCollectionsContainer.Children.Clear();
            collection._allPlotCollectionsView = this;
        }

        /// <summary>
        /// Collapses the row and splitter to zero so the plots take the full height.
        /// AddBigNumberCollection reverses this.
        /// </summary>
        public void RemoveBigNumberCollection()
        {
            BigNumberCollectionsContainer.Children.Clear();
            BigNumberRow.MinHeight = 0;
            BigNumberRow.Height = new GridLength(0, GridUnitType.Star);
            bigNumberGridSplitter.Height = 0;
            bigNumberGridSplitter.IsEnabled = false;
        }

        /// <summary>
        /// Does nothing when the big-number row is collapsed to 0, so a removed row stays hidden.
        /// Otherwise it restores the default 0.3 to 1 proportion, undoing any splitter drag.
        /// </summary>
        public void ResetPlotSizes()
        {
            if (BigNumberRow != null)
            {
                if (BigNumberRow.Height.Value != 0)
                {
                    bigNumberGridSplitter.Height = 5;
                    BigNumberRow.Height = new GridLength(0.3, GridUnitType.Star);
                    BigNumberRow.MinHeight = 110;
                    PlotRow.Height = new GridLength(1, GridUnitType.Star);
                }
            }
        }

        public void ToggleMarkerMetricsPaneVisibility(bool isMarkerMetricsPaneOpen)
        {
            MarkerMetricsPane.Visibility = isMarkerMetricsPaneOpen ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
