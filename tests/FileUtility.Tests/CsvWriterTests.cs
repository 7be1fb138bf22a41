/*
 * Checks CsvWriter output for one sensor whose data rows, event markers and metrics table share
 * lines side by side. Also checks that PopulatedGrid keeps decimal commas when cells are separated
 * by semicolons.
 */
using Evrelix.FileReader.MetricsTable.Enums;
using FileUtility.File_System;
using FileUtility.File_Writers.Csv;
using FileUtility.File_Writers.Csv.Csv_Grid;
using System.Globalization;

namespace FileUtility.Tests;

public class CsvWriterTests
{
    [Fact]
    public void WritesSensorHeadersDataMarkersAndMetricsSideBySide()
    {
        // The delegate turns a unit into its header text, here "VOLTS".
        var writer = new CsvWriter(new ProjectInformation("FileUtility.Tests", "1.0"), unit => unit.ToString());
        writer.AddComponent(new TestComponent("Sensor 1", [new TestChannel(TestTrial.Emg, "EMG 1", 2000, 27)]));
        writer.AppendData([new() { [TestTrial.Emg] = [(0, 0.25), (0.0005, 0.5)] }]);
        // The markers are passed latest first but are expected in time order, so "Early" comes
        // first.
        writer.AddEventMarkers([new TestMarker("Late", 2.5), new TestMarker("Early", 1.5)]);
        var t1 = new TestColumn("T1", FileColumnType.T1);
        var rms = new TestColumn("RMS", FileColumnType.RMS);
        writer.AddMetricsTableColumns([t1, rms]);
        writer.AddMetricsTableRows([new TestRow(new() { [t1.ColumnId] = 1.5, [rms.ColumnId] = 0.3 })]);
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.csv");

        writer.WriteDataToFile(path, new DateTime(2024, 5, 1), 10);

        var lines = File.ReadAllLines(path);
        Assert.Equal("Application, FileUtility.Tests (1.0)", lines[0]);
        Assert.Equal("Sensor 1 (7)", lines[3]);
        Assert.Equal("Sensor Mode: 5", lines[4]);
        Assert.Equal("EMG 1 (VOLTS)", lines[5]);
        Assert.Equal("2000 Hz", lines[6]);
        // "0.0005 s" matches one sample period at 2000 Hz. Empty columns separate the data, marker
        // and metrics blocks.
        Assert.Equal("0.0005 s, , Type, Name, Label, Time (s), , T1, RMS", lines[7]);
        Assert.Equal("0.25, , General, Early, E1, 1.5, , 1.5, 0.3", lines[8]);
        // There is only one metrics row, so the second line ends with empty metric cells.
        Assert.Equal("0.5, , General, Late, E1, 2.5, , , ", lines[9]);
    }

    [Fact]
    public void GridKeepsDecimalCommasWhenSemicolonSeparates()
    {
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        var previous = CultureInfo.CurrentCulture;
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.csv");
        try
        {
            // The current culture is restored in finally, so later tests in the process keep the
            // original culture even if writing throws.
            CultureInfo.CurrentCulture = culture;
            new PopulatedGrid<string>([["RMS; left", "1,5"]]).WriteToFile(path);
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }

        // The semicolon inside the cell becomes a space, cells are joined with "; ", and "1,5"
        // keeps its comma.
        Assert.Equal(["RMS  left; 1,5"], File.ReadAllLines(path));
    }
}
