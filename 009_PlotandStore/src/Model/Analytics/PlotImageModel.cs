/*
 * Lets a plot act as an image in the PDF model: the base ImageModel is given a generator that
 * renders the stored plot on demand at the requested size.
 */
using System.IO;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using Plot_and_Store.Utility.Analytics;
using Plotter.ViewModel.Abstract;

namespace Plot_and_Store.Model.Analytics;

public class PlotImageModel : ImageModel
{
    public GenericPlot Plot { get; }

    public PlotImageModel(GenericPlot plot) : base(GetImageSource(plot))
    {
        Plot = plot;
    }

    /// <summary>
    /// A static helper builds the source, because a constructor initializer cannot use instance
    /// members.
    /// </summary>
    private static IImageSource GetImageSource(GenericPlot plot) => new PlotGenerator(plot);

    private class PlotGenerator : IImageSource
    {
        private readonly GenericPlot _plot;

        public PlotGenerator(GenericPlot plot)
        {
            _plot = plot;
        }

        /// <summary>
        /// The requested inches are converted to WPF units before the plot view renders the plot to
        /// a stream.
        /// </summary>
        public Stream GetImageStream(double widthInches, double heightInches) =>
            View.UserControls.Analytics.Reports.PlotViewSource.GetImageStream(_plot, widthInches.InchesToWpfUnits(),
                heightInches.InchesToWpfUnits());
    }
}
