using SolmeLix.Channels;
using System;
using System.Collections.Generic;
using System.Drawing;
using Evrelix.FileUtility.File_Writers.Pdf;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using EldaDex.FileManagement.Shpf;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;
using Plotter.Model;
using Plotter.ViewModel.Abstract;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Plot_and_Store.ViewModel.Analytics.Reports;

/// <summary>
/// A Page Layout that generates raw trace data for a variable number configure channels
/// </summary>
public class RawTracePageLayout : IStructuredPageLayout
{
    /// <summary>
    /// The maximum number of traces that can be displayed on one grid
    /// </summary>
    public const int MAX_TRACES_PER_PAGE = 3;

    /// <summary>
    /// Constructs a grid consisting of raw trace plots for a variable
    /// number of channels
    /// </summary>
    /// <param name="plotService">the reference to plot service</param>
    /// <param name="channels">the channels to display</param>
    /// <param name="ytDataStream">The Yt data stream</param>
    /// <param name="trialName">The trial name</param>
    /// <param name="subject">The subject name</param>
    public RawTracePageLayout(AnalyticsPlotService plotService, IList<InputChannelModel> channels,
        IYtDataStream ytDataStream, string trialName, string subject)
    {
        // The page grid is split into MAX_TRACES_PER_PAGE equal bands, so more channels than that
        // would not fit on the page.
        if (channels.Count > MAX_TRACES_PER_PAGE)
        {
            throw new ArgumentException($"Cannot handle more than '{MAX_TRACES_PER_PAGE}' channels");
        }

        HeaderContentInfo =
            new HeaderInfo(
                ReportUtils.GetLogoImage(),
                Resources.RawTraces,
                trialName,
                subject,
                // Plot and Store does not use the measurement date or the wire date
                // So they're not even being passed into this constructor
                $"{Resources.TrialNameAnalyticsHeader}:", $"{Resources.Subject}:");

        Content = GenerateContent(plotService, channels, ytDataStream);
    }

    /// <inheritdoc />
    public HeaderInfo HeaderContentInfo { get; }

    /// <inheritdoc />
    public GridModel Content { get; }

    private static GridModel GenerateContent(AnalyticsPlotService plotService, IList<InputChannelModel> channels,
        IYtDataStream ytDataStream)
    {
        // A 100-row, one-column grid gives fine vertical control over how the page is divided.
        var grid = new GridModel(100, 1);

        // Each channel takes up a third of the page (100 rows)
        var rowsPerTrace = grid.NumRows / MAX_TRACES_PER_PAGE;

        for (var i = 0; i < channels.Count; i++)
        {
            var channel = channels[i];
            // Null epochs ask for the whole recording of this one channel.
            var plotData = ytDataStream.GetYTData(
                startTime: null,
                endTime: null,
                channelGuids: new[] { channel.Channel.Guid });
            var chan = GetPlot(plotService, channel.Channel, channel.Sensor.Name, new[] { plotData });

            // index of the first unused row
            var nextOpenRow = i * rowsPerTrace;

            // Add plot name and plot
            grid.Set(nextOpenRow, 0, new ParagraphModel(channel.Sensor.Name)
            {
                TextAlignment = TextAlignment.Center
            }, 5);

            // The first 5 rows of each band hold the sensor name, and the plot fills the remaining
            // 28 rows.
            grid.Set(nextOpenRow + 5, 0, new PlotImageModel(chan), rowsPerTrace - 5);
        }

        return grid;
    }

    private static GenericPlot GetPlot(
        AnalyticsPlotService plotService,
        IPlotterChannel channel,
        string sensorName,
        Dictionary<Guid, List<(double, double)>>[] plotData)
    {
        // A single black line, since each plot holds exactly one channel.
        Color[] lineColors = { Colors.Black };
        var plotTitleNames = new Dictionary<Guid, string>()
            { { channel.Guid, sensorName } };

        // The chart title is left empty because the sensor name is already set as a paragraph
        // above the plot.
        return plotService.CreateLinePlot(
            plotData, lineColors, plotTitleNames,
            xAxisTitle: Evrelix.Plotter.Properties.Resources.TimeS,
            yAxisTitle: channel.Unit,
            plotTitle: string.Empty);
    }
}
