/*
 * Forwards plot configuration changes to a PlotConfigurationFileWriter. As a change consumer, it
 * passes each new configuration to the writer, and SaveFile calls Save with true. OpenFile,
 * CloseFile and Dispose have empty bodies, so the writer is not released here.
 */
using EldaDex.Events.PlotConfiguration;
using EldaDex.FileManagement.WritingContexts;
using FileReader.Interface;
using FileUtility.File_Writers.PlotConfiguration;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement.PlotConfiguration
{
    internal class PlotConfigurationFileWritingContext : IFileWritingContext, IHandlePlotConfigurationChanged
    {
        private readonly ILogger<PlotConfigurationFileWritingContext> _logger;
        private readonly PlotConfigurationFileWriter _writer;

        public PlotConfigurationFileWritingContext(ILogger<PlotConfigurationFileWritingContext> logger, PlotConfigurationFileWriter writer)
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

        /// <summary>
        /// Receives the manager's change events once this context is registered through
        /// PlotConfigurationSubscriptionManager.AddConsumer.
        /// </summary>
        public void OnPlotConfigurationChanged(object sender, PlotConfigurationChangedEventArgs e)
        {
            _writer.UpdatePlotConfiguration(e.PlotConfiguration);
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
