using EldaDex.Plotter.Utility;
using EldaDex.Plotter.View;
using IxdaVik.BaseClasses;
using Plotter.View.Plots;

namespace EldaDex.Plotter.ViewModel.Abstract
{
    /// <summary>
    /// An abstract class that encapsulats a single collection (i.e. column) of plots.
    /// </summary>
    internal abstract class CollectionViewModel : PropertyChangedBase
    {
        /// <summary>
        /// The view is created here, so derived constructors can already use View.Columns.
        /// </summary>
        public CollectionViewModel()
        {
            View = new PlotCollectionView { DataContext = this };
        }
        public PlotCollectionView View { get; }
    }
}
