/*
 * Forwards metrics table changes to a MetricsTableFileWriter: added or removed columns and rows
 * become the matching writer calls, and SaveFile asks the writer to save. Opening, closing and
 * disposing do nothing, so the injected writer is neither set up nor released by this class.
 */
using SolmeLix.Events;
using EldaDex.API.Data;
using EldaDex.Events.MetricsTable;
using EldaDex.FileManagement.WritingContexts;
using FileReader.Interface;
using FileUtility.File_Writers.MetricsTable;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement.MetricsTable;
internal class MetricsTableFileWritingContext : IFileWritingContext, IHandleMetricsTableChanged
{
    private readonly ILogger<MetricsTableFileWritingContext> _logger;
    private readonly MetricsTableFileWriter _writer;


    public MetricsTableFileWritingContext(ILogger<MetricsTableFileWritingContext> logger, MetricsTableFileWriter writer)
    {
        _logger = logger;
        _writer = writer;
    }

    public void OpenFile()
    {
    }

    public void SaveFile()
    {
        _writer.Save(true);
    }

    public void CloseFile()
    {
    }

    public void Dispose()
    {
    }

    public void OnMetricsTableColumnChanged(object sender, MetricsTableColumnsChangedEventArgs e)
    {
        // Only Add and Remove reach the writer; any other action is logged as a warning and its
        // columns are ignored.
        switch (e.Action)
        {
            case IxdaVik.Enums.ActionType.Add:
                _writer.AddMetricsTableColumns(e.MetricsTableColumns);
                break;
            case IxdaVik.Enums.ActionType.Remove:
                _writer.RemoveMetricsTableColumns(e.MetricsTableColumns);
                break;
            default:
                _logger.LogWarning($"Could not handle '{nameof(IxdaVik.Enums.ActionType)}.{e.Action}'.");
                break;
        }
    }

    public void OnMetricsTableRowChanged(object sender, MetricsTableRowsChangedEventArgs e)
    {
        // Same rule as for columns: rows with an action other than Add or Remove are logged and
        // dropped.
        switch (e.Action)
        {
            case IxdaVik.Enums.ActionType.Add:
                _writer.AddMetricsTableRows(e.MetricsTableRows);
                break;
            case IxdaVik.Enums.ActionType.Remove:
                _writer.RemoveMetricsTableRows(e.MetricsTableRows);
                break;
            default:
                _logger.LogWarning($"Could not handle '{nameof(IxdaVik.Enums.ActionType)}.{e.Action}'.");
                break;
        }
    }
}
