/*
 * Produces a text panel showing one metric value for a single metric source: the title, an
 * optional channel name, the value in large underlined type, its unit, and an optional sample
 * count n. MetricSourceBinding must be set before GetPdfContentAsync is called. The value, unit
 * and n come from MetricSetting for that source. The same call replaces Data with a one-row CSV
 * holding a label and the value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using SolmeLix.Channels;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Analytics;
using Color = System.Windows.Media.Color;

namespace Plot_and_Store.ViewModel.Analytics.Display;

public class BigNumberDisplay : IReportDisplay
{
    public int RowSpan { get; set; } = 1;

    public int ColumnSpan { get; set; } = 1;

    public SingleValueMetricSetting MetricSetting { get; init; } = new SingleValueMetricSetting();

    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    public bool IncludeChannelName { get; set; } = true;

    public bool IncludeNValue { get; set; } = true;

    public BigNumberDisplay()
    {
        // The title text follows the metric setting's current name.
        Title = new DisplayNameModel(() => MetricSetting.MetricName);
    }

    public DisplayNameModel Title { get; }

    public bool UseChannelColor { get; set; }

    /// <summary>
    /// Write-only: it forwards straight to the title's tooltip, which the export copies onto the
    /// title text.
    /// </summary>
    public string? MetricTooltip
    {
        set => Title.Tooltip = value;
    }

    public MetricSourceBinding? MetricSourceBinding { get; set; }

    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        if (MetricSourceBinding == null)
        {
            throw new InvalidOperationException("Channel information not initalized");
        }

        const double fontSize = 16;
        // One line-break instance is added to the list several times; it is shared rather than
        // duplicated.
        var lineBreak = new LineBreakModel();
        var text = new List<ITextModel>();

        var titleTextModel = new TextModel(Title.Name);
        text.Add(titleTextModel);
        text.Add(lineBreak);

        if (Title.Tooltip != null)
        {
            titleTextModel.Tooltip = Title.Tooltip;
        }

        // Stays empty when the channel name is excluded, so the CSV label then has an empty slot
        // between the title and the unit.
        var channelName = string.Empty;
        if (IncludeChannelName)
        {
            channelName = MetricSourceBinding.MetricSource.Name ?? string.Empty;
            text.Add(new TextModel(channelName));
            text.Add(lineBreak);
        }

        var (value, unit, n) = await MetricSetting.GetValueAsync(metricCalculator, MetricSourceBinding.MetricSource);

        // A single row: a label combining title, channel, unit, n and the display type, followed
        // by the formatted value.
        Data = new PopulatedGrid<string>(
        [
            [
                $"{Title.Name} {channelName} {Channel.GetUnitName(unit)} (n={n}) ({Resources.BigNumber})",
                ReportCsvUtility.ConvertDouble(value)
            ]
        ]);
        // The value is drawn at twice the 16-point base size (32), tinted with the binding's
        // colour only when UseChannelColor is set, otherwise left at the default colour.
        var formattedText = new TextModel(ReportFormat.ToString(value))
        {
            Font =
            {
                Size = 2 * fontSize,
                Color = UseChannelColor ? MetricSourceBinding.Color.ToColor() : null,
            },
            Decoration = TextDecoration.Underline
        };
        text.Add(formattedText);
        var unitText = new TextModel(" " + Channel.GetUnitName(unit));
        text.Add(unitText);
        text.Add(lineBreak);
        if (IncludeNValue)
        {
            text.Add(new TextModel($"n={n}"));
        }

        return new ParagraphModel(text.ToArray())
        {
            TextAlignment = Evrelix.FileUtility.File_Writers.Pdf.Model.TextAlignment.Left,
            Font = { Size = fontSize },
            Margins =
            {
                TopPoints = IncludeChannelName && IncludeNValue ? 0 : 15,
                LeftPoints = 25
            }
        };
    }
}
