/*
 * Keeps a ReportInput model in memory and serializes it to JSON at a fixed path on demand.
 * UpdateAnalyticsConfiguration replaces the model wholesale. Save writes whatever model is
 * current, which is an empty report with no pages if nothing was set.
 */
using Evrelix.FileReader.ReportLayout.Input;
using Evrelix.FileReader.ReportLayout.Utils;
using FileUtility.File_Writers.Json;
using System.Collections.Generic;
using System.Text.Json;

namespace FileUtility.File_Writers.PlotConfiguration
{
  public class AnalyticsConfigurationFileWriter
  {
    private readonly string _filePath;

    public ReportInput FileModel { get; private set; } = new(new List<PageInput>(), string.Empty);

    public AnalyticsConfigurationFileWriter(string filePath)
    {
      _filePath = filePath;
    }

    public void UpdateAnalyticsConfiguration(ReportInput newModel)
    {
      FileModel = newModel;
    }

    /// <summary>
    /// The indentation flag goes both into the serializer options and to the writer's constructor.
    /// </summary>
    public void Save(bool useIndentedFormatting = true)
    {
      var serializationOptions = new JsonSerializerOptions();
      // Adds the converter for tuples whose members are all double.
      serializationOptions.Converters.Add(new SameTypeTupleJsonConverter<double>());
      serializationOptions.WriteIndented = useIndentedFormatting;

      // The using block disposes the writer right after the write, even if the write throws.
      using (var writer = new Utf8JsonFileWriter<ReportInput>(_filePath, useIndentedFormatting))
      {
        writer.Write(FileModel, serializationOptions);
      }     
    }

  }
}
