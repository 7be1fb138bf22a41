/*
 * Converts plot configuration interfaces into file model records and saves them through a
 * backwards-compatible JSON writer. UpdatePlotConfiguration copies the scalar settings straight
 * into the model but only snapshots the plot and stacked-plot references. Save clears the model's
 * lists and rebuilds them from those snapshots, so each save reflects the latest update. Calling
 * Save before any update writes default values with empty lists.
 */
using FileReader.PlotConfiguration.Models.PlotVersions;
using FileReader.PlotConfiguration.Models.StackedPlotVersions;
using Evrelix.FileUtility.File_Writers.Json;
using FileReader.Interface;

namespace FileUtility.File_Writers.PlotConfiguration
{
  public class PlotConfigurationFileWriter
	{
		private readonly string _filePath;
		/// <summary>
		/// Holds the source plots between update and save; they are converted only in Save.
		/// </summary>
		private readonly List<IFilePlot> _plots = new();
		private readonly List<IFileStackedPlot> _stackedPlots = new();
		private readonly PlotConfigurationFileModel _fileModel = new();

		public PlotConfigurationFileWriter(string filePath)
		{
			_filePath = filePath;
		}

		public void UpdatePlotConfiguration(IPlotConfigurationFile plotConfiguration)
		{
			_fileModel.LowerXAxisVisibility = plotConfiguration.LowerXAxisVisibility;
			_fileModel.UpperXAxisVisibility = plotConfiguration.UpperXAxisVisibility;
			_fileModel.IsAutoScale = plotConfiguration.IsAutoScale;

			// Clearing first makes each update replace the previous lists rather than extend them.
			_plots.Clear();
			_plots.AddRange(plotConfiguration.Plots);

			_stackedPlots.Clear();
			_stackedPlots.AddRange(plotConfiguration.StackedPlots);
		}

		public void Save(bool useIndentedFormatting = true)
		{
			// Clearing here keeps repeated saves from duplicating entries.
			_fileModel.Plots.Clear();
			_fileModel.StackedPlots.Clear();

			foreach (var plot in _plots)
			{
				_fileModel.Plots.Add(ConvertToFilePlot(plot));
			}

			foreach (var stackedPlot in _stackedPlots)
			{
				_fileModel.StackedPlots.Add(ConvertToFileStackedPlot(stackedPlot));
			}

			// The writer is given both the current and the oldest model types, and is disposed
			// when Save returns.
			using var writer = new BackwardsCompatibleWriter<PlotConfigurationFileModel, PlotConfigurationFileModel_2_0_0>(_filePath, useIndentedFormatting);
			writer.Write(_fileModel);
		}

		/// <summary>
		/// Copies channel visibility, thresholds and bounds into new collections so the file model
		/// holds its own collections, not the source's enumerables.
		/// </summary>
		private static FilePlotV2 ConvertToFilePlot(IFilePlot plot)
		{
			var guidVisibilityMap = new Dictionary<Guid, bool>();
			var yThresholds = new List<double>();
			var yAxisBounds = new List<double>();

			foreach (var (guid, visibility) in plot.ChannelGuidVisibility)
			{
				// Dictionary.Add throws if a channel Guid appears twice.
				guidVisibilityMap.Add(guid, visibility);
			}

			foreach (var threshold in plot.YThresholds)
			{
				yThresholds.Add(threshold);
			}

			foreach (var yAxisBound in plot.YAxisBounds)
			{
				yAxisBounds.Add(yAxisBound);
			}

			var convertedToFilePlot = new FilePlotV2()
			{
				PlotId = plot.PlotId,
				PlotTitle = plot.PlotTitle,
				ChannelGuidVisibility = guidVisibilityMap,
				Type = plot.Type,
				YThresholds = yThresholds,
				YAxisBounds = yAxisBounds,
				MarkerNamesVisibility = plot.MarkerNamesVisibility,
			};

			return convertedToFilePlot;
		}

		/// <summary>
		/// Only the inner plot Guids are carried over, in their original order.
		/// </summary>
		private static FileStackedPlotV1 ConvertToFileStackedPlot(IFileStackedPlot plot)
		{
			var innerPlotGuids = new List<Guid>();

			foreach (var guid in plot.InnerPlotGuids)
			{
				innerPlotGuids.Add(guid);
			}

			return new FileStackedPlotV1
			{
				InnerPlotGuids = innerPlotGuids,
			};
		}
	}
}
