/*
 * Reads a report input JSON document into a ReportInput. The path overload opens the file for
 * shared reading and hands the stream to the stream overload, which builds options holding the
 * converters for both the input and layout models and deserializes in one pass. Unlike the layout
 * reader it also registers tuple, input, time filter and metric calculation converters, and it
 * turns any deserialization failure into an empty ReportInput instead of throwing.
 */
using Evrelix.FileReader.ReportLayout.Input;
using Evrelix.FileReader.ReportLayout.Input.AnalyticsChannels;
using Evrelix.FileReader.ReportLayout.Input.TimeFilters;
using Evrelix.FileReader.ReportLayout.Models.ChannelVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayVersions;
using Evrelix.FileReader.ReportLayout.Models.FileVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSettingVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceBindingVersions;
using Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions;
using Evrelix.FileReader.ReportLayout.Models.PageVersions;
using Evrelix.FileReader.ReportLayout.Models.TableColumnVersions;
using Evrelix.FileReader.ReportLayout.Utils;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout;

public class ReportInputFileReader
{
    public ReportInput ReadFile(string filePath)
    {
        // FileMode.Open throws if the file is missing, and this runs outside the try block below,
        // so a bad path still throws; the stream is disposed when the method returns.
        using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        return ReadFile(fileStream);
    }

    public ReportInput ReadFile(Stream stream)
    {
        var options = new JsonSerializerOptions();
        // Lets pairs of doubles be read from two-element arrays, e.g. [0.5, 2.0] becomes (0.5,
        // 2.0).
        options.Converters.Add(new SameTypeTupleJsonConverter<double>());
        options.Converters.Add(new AnalyticsChannelJsonConverter());
        options.Converters.Add(new GroupSelectorJsonConverter());
        options.Converters.Add(new ReportInputJsonConverter());
        options.Converters.Add(new GlobalInputJsonConverter());
        options.Converters.Add(new TemplateInputJsonConverter());
        options.Converters.Add(new TimeFilterJsonConverter());
        options.Converters.Add(new PageInputJsonConverter());
        options.Converters.Add(new GeneratedReportJsonConverter());
        options.Converters.Add(new MetricCalculationJsonConverter());
        options.Converters.Add(new MetricCalculatorJsonConverter());
        options.Converters.Add(new ColorJsonConverter());
        options.Converters.Add(new InputConfigurationConverter());
        options.Converters.Add(new ReportLayoutFileJsonConverter());
        options.Converters.Add(new ReportChannelJsonConverter());
        options.Converters.Add(new PageLayoutJsonConverter());
        options.Converters.Add(new DisplayJsonConverter());
        options.Converters.Add(new DisplayNameTitleJsonConverter());
        options.Converters.Add(new DisplayDataJsonConverter());
        options.Converters.Add(new TableColumnJsonConverter());
        options.Converters.Add(new MetricSourceJsonConverter());
        options.Converters.Add(new MetricSourceBindingJsonConverter());
        options.Converters.Add(new SingleValueMetricSettingConverter());
        options.Converters.Add(new DataSeriesSourceJsonConverter());
        // Accepts a comma after the last item, so [1, 2,] still parses.
        options.AllowTrailingCommas = true;

        try
        {
            return JsonSerializer.Deserialize<ReportInput>(stream, options);
        }
        catch(Exception)
        {
            // Any exception during deserialization, malformed JSON or an unknown model version
            // alike, ends here and yields a ReportInput with no pages and an empty string.
            return new ReportInput(new List<PageInput>(), string.Empty);
        }
    }
}
