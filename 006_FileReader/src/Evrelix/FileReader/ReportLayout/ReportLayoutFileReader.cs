/*
 * Reads a report layout JSON document into a ReportLayoutFile. The path overload opens the file
 * for shared reading and passes the stream on; the stream overload registers the layout converters
 * and deserializes in one call. Errors are not caught here, so malformed JSON or an unknown model
 * version propagates to the caller.
 */
using Evrelix.FileReader.ReportLayout.Models;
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

namespace Evrelix.FileReader.ReportLayout
{
    public class ReportLayoutFileReader
    {
        public ReportLayoutFile ReadFile(string filePath)
        {
            // The using declaration disposes the file stream after the stream overload returns;
            // the stream overload itself leaves a caller's stream open.
            using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return ReadFile(fileStream);
        }

        public ReportLayoutFile ReadFile(Stream stream)
        {
            var options = new JsonSerializerOptions();

            //If we add a new type of converter, we need to add it here
            options.Converters.Add(new ColorJsonConverter());
            // Converters in options.Converters are tried in order and the first that can handle a
            // type is used, so if two entries claimed the same type only the earlier one would
            // run.
            options.Converters.Add(new ReportLayoutFileJsonConverter());
            options.Converters.Add(new ReportChannelJsonConverter());
            options.Converters.Add(new PageLayoutJsonConverter());
            options.Converters.Add(new InputConfigurationConverter());
            options.Converters.Add(new DisplayJsonConverter());
            options.Converters.Add(new DisplayDataJsonConverter());
            options.Converters.Add(new TableColumnJsonConverter());
            options.Converters.Add(new MetricSourceJsonConverter());
            options.Converters.Add(new MetricSourceBindingJsonConverter());
            options.Converters.Add(new SingleValueMetricSettingConverter());
            options.Converters.Add(new DataSeriesSourceJsonConverter());

            options.AllowTrailingCommas = true;

            // A document that is just the JSON literal null yields null rather than a
            // ReportLayoutFile.
            return JsonSerializer.Deserialize<ReportLayoutFile>(stream, options);
        }
    }
}
