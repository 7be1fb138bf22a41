/*
 * Adapts an AnalyticsConfigurationFileWriter to the writing-context interface. Update passes a
 * report input to the writer, GetCurrentModel returns the writer's FileModel, and SaveFile calls
 * Save with true. OpenFile, CloseFile and Dispose have empty bodies, so disposing this context
 * does not dispose the writer.
 */
using EldaDex.FileManagement.WritingContexts;
using FileUtility.File_Writers.PlotConfiguration;
using Microsoft.Extensions.Logging;
using Evrelix.FileReader.ReportLayout.Input;

namespace EldaDex.FileManagement.PlotConfiguration
{
    public class AnalyticsConfigurationFileWritingContext : IFileWritingContext
    {
        private readonly ILogger<AnalyticsConfigurationFileWritingContext> _logger;
        private readonly AnalyticsConfigurationFileWriter _writer;

        public AnalyticsConfigurationFileWritingContext(ILogger<AnalyticsConfigurationFileWritingContext> logger, AnalyticsConfigurationFileWriter writer)
        {
            _logger = logger;
            _writer = writer;
        }

        public void CloseFile()
        {
        }

        public void Dispose()
        {

        }

        public void Update(ReportInput input)
        {
            _writer.UpdateAnalyticsConfiguration(input);
        }

        public ReportInput GetCurrentModel()
        {
            return _writer.FileModel;
        }

        public void OpenFile()
        {

        }

        public void SaveFile()
        {
            _writer.Save(true);
        }
    }
}
