using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using SolmeLix.Utils;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Model.Analytics.Display;
using Plot_and_Store.Model.Analytics.Metric;
using Plot_and_Store.Properties;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display;

/// <summary>
/// Builds a metric table with one row per metric source and one column per column model, producing
/// both the PDF table and its CSV grid.
/// </summary>
public class TableDisplay : IReportDisplay
{
    /// <summary>
    ///     The row span in a 1x1 report layout grid that the display will
    ///     take up in the report
    /// </summary>
    public int RowSpan { get; set; } = 1;
    /// <summary>
    ///     The column span in a 1x1 report layout grid that the display will
    ///     be allowed to take up in the report
    /// </summary>
    public int ColumnSpan { get; set; } = 1;

    /// <summary>
    ///     A collection of metric sources, one per row of the table
    /// </summary>
    public ObservableCollection<MetricSourceBinding> MetricSourceBindings { get; init; } = new();

    /// <summary>
    ///     A collection of metric columns to display in the table
    /// </summary>
    public ObservableCollection<ITableColumnModel> Columns { get; init; } = new();

    /// <inheritdoc />
    public ICsvGrid<string> Data { get; private set; } = new EmptyGrid<string>();

    /// <summary>
    /// Each call replaces Data, so the CSV export matches the most recent PDF content; startRep is
    /// not used here.
    /// </summary>
    public async Task<IPdfContent> GetPdfContentAsync(IMetricCalculator metricCalculator, int startRep)
    {
        // A table with no rows cannot be built, so this fails before any metric is calculated.
        if (MetricSourceBindings.Count == 0)
        {
            throw new InvalidOperationException("Channel information not initalized");
        }

        // Generate a datatable, table has shape Columns * Metric Sources
        var dataTable = new List<List<(string CellValue, CalculatedValue? Value)>>();
        foreach (var binding in MetricSourceBindings)
        {
            var rowData = new List<(string CellValue, CalculatedValue? Value)>();
            for (var i = 0; i < Columns.Count; i++)
            {
                var c = Columns[i];
                rowData.Add(await c.GetValueAsync(metricCalculator, binding.MetricSource));
            }
            dataTable.Add(rowData);
        }
        
        // First, resolve the needed unit for each column in the data table
        var columnUnits = new List<Units?>();
        // With no rows FirstOrDefault gives null and the comparison is false, so no units are
        // resolved; this only relies on every row having Columns.Count cells.
        for (int col = 0; col < dataTable.FirstOrDefault()?.Count; col++)
        {
            Units? columnUnit = null;
            for (int row = 0; row < dataTable.Count; row++)
            {
                var cell = dataTable[row][col];
                var unit = cell.Value?.Unit;
                // Cells without a unit, such as text cells, do not constrain the column's unit.
                if (unit is null) continue;

                if (!columnUnit.HasValue)
                {
                    columnUnit = unit;
                }
                else if (!unit.Equals(columnUnit))
                {
                    // A column may hold only one unit because the unit is printed once, in its
                    // header.
                    throw new ArgumentException("Inconsistent units in table column");
                }
            }
            columnUnits.Add(columnUnit);
        }

        // gather per-column tooltips
        var anyTooltips = Columns.Select(c => c.Tooltip).ToArray();

        // transform datatable into format we can feed to report
        var headerRow = new List<string>();
        for (int i = 0; i < Columns.Count; i++)
        {
            // Indexes columnUnits by column, which relies on every row having exactly
            // Columns.Count cells.
            var unitText = columnUnits[i] is null
                ? string.Empty
                : ReportFormat.DisplayUnitText(columnUnits[i]!.Value);
            headerRow.Add(Columns[i].ShowUnit ? Columns[i].Label + unitText : Columns[i].Label);
        }

        var rowModels = new List<RowModel>
        {
            new(headerRow.Select(n => new ParagraphModel(n)).ToArray())
            {
                IsHeader = true
            }
        };
        foreach (var row in dataTable)
        {
            rowModels.Add(new RowModel(row.Select(s => new ParagraphModel(s.CellValue)).ToArray()));
        }

        IEnumerable<IEnumerable<string>> cb = new List<IEnumerable<string>>
        {
            // Table Name
            new[] { Resources.Table },
            // Header Row
            headerRow
        };

        // Add data rows
        cb = cb
            .Concat(dataTable
                .Select(
                    row => row.Select(
                        cell => cell.Value is not null
                            ? ReportCsvUtility.ConvertDouble(cell.Value.Value)
                            : cell.CellValue)));

        // Convert data table to csv grid
        Data = new PopulatedGrid<string>(cb);
        
        NumericTableModel model = new NumericTableModel(headerRow, rowModels, null);
        
        // Any() is true whenever there is at least one column, even if every tooltip is null.
        if (anyTooltips.Any())
        {
            model = new NumericTableModel(headerRow, rowModels, anyTooltips);
        }

        // Style model
        model.Border.Width = 1;
        model.Border.Color = System.Drawing.Color.Black;
        return model;
    }
}
