/*
 * Picks the DTO for a data series source from two numbers, the model version and the type
 * discriminator, and deserializes it. Turning it into the current model is left to the DTO's
 * ConvertToLatestModelVersion.
 */
using Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions.LinePlotVersions;
using FileReader.Json;
using System.Text.Json;

namespace Evrelix.FileReader.ReportLayout.Models.DisplayDataVersions;

internal class DataSeriesSourceJsonConverter : VersionedPolymorphicJsonConverter<IDataSeriesSource>
{
    protected override VersionedPolymorphicJsonModel<IDataSeriesSource> GetVersionedModel(ref Utf8JsonReader reader, JsonSerializerOptions options, int modelVersion, int discriminator)
    {
        var type = (DataSeriesSourceType)discriminator;

        switch (modelVersion)
        {
            case 1:
            {
                switch (type)
                {
                    case DataSeriesSourceType.Channel: return JsonSerializer.Deserialize<ChannelDataSeriesSourceV1>(ref reader, options);
                    case DataSeriesSourceType.Cycle: return JsonSerializer.Deserialize<CycleDataSeriesSourceV1>(ref reader, options);
                }
                break;
            }
        }

        // Reached when the version is not 1, or when the type is neither Channel nor Cycle. For
        // example, version 2 lands here, and so does a version 1 discriminator with no case, since
        // the unchecked cast lets any int through.
        throw GetUnknownVersionException(modelVersion, discriminator);
    }
}
