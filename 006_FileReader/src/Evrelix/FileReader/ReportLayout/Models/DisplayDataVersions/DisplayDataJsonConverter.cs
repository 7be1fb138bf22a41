/*
 * Reads any display data from JSON using two numbers: the model version selects the set of known
 * shapes, then the discriminator, cast to DisplayDataType, selects one of eight version 1 DTOs.
 * The chosen DTO is deserialized with the same options, so its nested titles, bindings and
 * settings go through whatever converters those options hold. Each DTO then yields current display
 * data through its ConvertToLatestModelVersion.
 */
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BandDeviationPlotVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BarChartVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.BigNumberVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.DonutChartVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.LinePlotVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.TableVersions;
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.TimelineBarChartVersions;
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions;

internal class DisplayDataJsonConverter : VersionedPolymorphicJsonConverter<IDisplayData>
{
    protected override VersionedPolymorphicJsonModel<IDisplayData> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion, int discriminator)
    {
        // The cast accepts any int. Values outside the listed cases do not fail here; they reach
        // the throw below.
        var type = (DisplayDataType)discriminator;

        switch (modelVersion)
        {
            case 1:
            {
                // Adding a display type needs a case here. The eight DTOs pass the numbers 0 to 7,
                // one each, as their second base-constructor argument.
                switch (type)
                {
                    case DisplayDataType.BigNumber: return JsonSerializer.Deserialize<BigNumberDisplayDataV1>(ref reader, options);
                    case DisplayDataType.LinePlot: return JsonSerializer.Deserialize<LinePlotDisplayDataV1>(ref reader, options);
                    case DisplayDataType.BandDeviationPlot: return JsonSerializer.Deserialize<BandDeviationPlotDisplayDataV1>(ref reader, options);
                    case DisplayDataType.BarChart: return JsonSerializer.Deserialize<BarChartDisplayDataV1>(ref reader, options);
                    case DisplayDataType.Table: return JsonSerializer.Deserialize<TableDisplayDataV1>(ref reader, options);
                    case DisplayDataType.Donut: return JsonSerializer.Deserialize<DonutChartDisplayDataV1>(ref reader, options);
                    case DisplayDataType.ComparisonBarChart: return JsonSerializer.Deserialize<ComparisonBarChartDisplayDataV1>(ref reader, options);
                    case DisplayDataType.TimelineBarChart: return JsonSerializer.Deserialize<TimelineBarChartDisplayDataV1>(ref reader, options);
                }
                break;
            }
        }

        // Thrown for any version other than 1, and for a version 1 discriminator with no case;
        // both numbers are passed to build the exception.
        throw GetUnknownVersionException(modelVersion, discriminator);
    }
}
