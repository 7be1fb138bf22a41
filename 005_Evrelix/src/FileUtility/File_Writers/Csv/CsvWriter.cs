/*
 * Collects sensor components, per-channel time series, event markers and metrics table rows, then
 * writes them as one CSV file whose rows hold data columns, a blank column, event marker columns,
 * another blank column and metrics columns side by side. AddComponent must run first, since it
 * registers the channel ids that AppendData later checks and fills; AppendData concatenates frames
 * into one list per channel. WriteDataToFile writes three metadata lines and five header rows
 * built from the components. It then writes as many rows as the longest of the data series, marker
 * list and metrics rows, padding shorter blocks with empty cells. ClearMetaData resets all of this
 * state.
 */
using Evrelix.FileReader;
using Evrelix.FileReader.MetricsTable.Enums;
using Evrelix.FileUtility.Properties;
using FileUtility.File_System;
using FileReader.Interface;
using FileReader.Shpf.Enums;
using FileReader.EventMarker.Enums;

using System.Text;
using System.Collections;

namespace FileUtility.File_Writers.Csv;

public class CsvWriter
{
    /// <summary>
    /// Data times and values are rounded to this many decimals before writing, e.g. 0.123456789
    /// becomes 0.1234568.
    /// </summary>
    private const int DATA_DECIMAL_PRECISION = 7;
    /// <summary>
    /// Sample rates in the header are rounded to this many decimals, e.g. 2148.148148 Hz is written
    /// as 2148.1481 Hz.
    /// </summary>
    private const int SAMPLE_RATE_DECIMAL_PRECISION = 4;

    private readonly ProjectInformation _projectInformation;
    /// <summary>
    /// Keyed by the text "Name (SensorId)"; its enumeration order sets the order of the sensor
    /// blocks in the header rows.
    /// </summary>
    private readonly Dictionary<string, IFileComponent> _components = [];
    /// <summary>
    /// One time series per registered channel, keyed by channel Guid; each data row's columns
    /// follow this dictionary's enumeration order, which the header rows assume matches the order
    /// channels were added through AddComponent.
    /// </summary>
    private readonly Dictionary<Guid, List<(double time, double value)>> _data = [];
    /// <summary>
    /// Keeps markers ordered by time, so the marker block reads chronologically from the first data
    /// row down.
    /// </summary>
    private readonly EventMarkerCollection _eventMarkers = [];
    private readonly CsvMetricsTable _metricsTable = new();
    /// <summary>
    /// Turns a channel's unit into the text shown in parentheses after its name in the
    /// channel-names header row.
    /// </summary>
    private Func<Unit, string> _unitToNameConverter;

    public CsvWriter(ProjectInformation projectInformation, Func<Unit, string> converter)
    {
        _projectInformation = projectInformation;
        _unitToNameConverter = converter;
    }

    public void AddComponent(IFileComponent comp)
    {
        // Dictionary.Add throws ArgumentException when two components share the same name and
        // sensor id, or, below, when a channel Guid is already registered.
        _components.Add($"{comp.Name} ({comp.SensorId})", comp);
        foreach (var c in comp.FileChannels)
        {
            // Registering an empty list per channel is what lets AppendData require that channel's
            // id and append to it.
            _data.Add(c.Guid, []);
        }
    }

    /// <summary>
    /// Accepts an array of frames, each mapping every registered channel to its points; a null
    /// array throws, an empty one changes nothing, and every frame is checked for missing channel
    /// ids before AppendToFlattenedData appends anything.
    /// </summary>
    public void AppendData(Dictionary<Guid, List<(double time, double value)>>[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // ignore empty data sets
        if (data.Length == 0)
        {
            return;
        }

        // check that channel layout matches
        for (int dataIndex = 0; dataIndex < data.Length; dataIndex++)
        {
            Dictionary<Guid, List<(double time, double value)>> dataSet = data[dataIndex];

            // Only missing ids are caught here; frames with extra ids are rejected by the channel
            // count check in AppendToFlattenedData.
            foreach ((Guid channelId, _) in _data)
            {
                if (!dataSet.ContainsKey(channelId))
                {
                    throw new ArgumentException($"Missing channel id '{channelId}' in Dictionary at index '{dataIndex}'", nameof(data));
                }
            }
        }

        AppendToFlattenedData(_data, data);
    }

    /// <summary>
    /// Appends each frame's points to the matching per-channel list in frame order; e.g. channel A
    /// with [(0, 1), (0.1, 2)] in frame 0 and [(0.2, 3)] in frame 1 ends with three points in that
    /// order. Together with the caller's check for missing ids, the equal count test means each
    /// frame must carry exactly the registered key set.
    /// </summary>
    private static void AppendToFlattenedData(
        Dictionary<Guid, List<(double, double)>> flattened,
        Dictionary<Guid, List<(double, double)>>[] data)
    {
        int channelCount = flattened.Count;
        for (int frameNumber = 0; frameNumber < data.Length; frameNumber++)
        {
            var dict = data[frameNumber];

            var currentChannelCount = dict.Count;
            if (currentChannelCount != channelCount)
            {
                throw new ArgumentException(
                    $"Found inconsistent number of channels at frame with index {frameNumber}. " +
                    $"Expected {channelCount} channels in each frame, but found {currentChannelCount} channels in this frame.",
                    nameof(data));
            }

            try
            {
                foreach (var (id, timeSeries) in dict)
                {
                    flattened[id].AddRange(timeSeries);
                }
            }
            catch (KeyNotFoundException e)
            {
                // An id absent from the registered channels surfaces as KeyNotFoundException from
                // the indexer and is rethrown as ArgumentException naming the frame index.
                throw new ArgumentException(
                    $"Found unknown channel guid for frame with index {frameNumber}. " +
                    $"Expected each dictionary to have the exact same keys.",
                    nameof(data),
                    e);
            }
        }
    }

    /// <summary>
    /// Add an Event Marker to write to the CSV.
    /// </summary>
    /// <param name="eventMarker">Event Marker object to write</param>
    public void AddEventMarker(IFileEventMarker eventMarker)
    {
        CsvEventMarker em = new CsvEventMarker(eventMarker);
        // EventMarkerCollection.Add places the marker by its time, so the order of calls does not
        // decide the row order in the file.
        _eventMarkers.Add(em);
    }

    /// <summary>
    /// Add a collection of Event Markers to write to the CSV.
    /// </summary>
    /// <param name="eventMarkers">Event Marker object to write</param>
    public void AddEventMarkers(IEnumerable<IFileEventMarker> eventMarkers)
    {
        foreach (IFileEventMarker eventMarker in eventMarkers)
        {
            AddEventMarker(eventMarker);
        }
    }

    /// <summary>
    /// Add additional header columns to the metrics table value of the CSV. 
    /// </summary>
    public void AddMetricsTableColumns(System.Collections.Generic.IEnumerable<IFileMetricsTableColumn> metricsTableColumns)
    {
        foreach (IFileMetricsTableColumn metricsColumn in metricsTableColumns)
        {
            if (metricsColumn.Type == FileColumnType.DeltaT)
            {
                // We do not want the parameter name as a column header.
                // Replace it with a string value of DeltaT
                _metricsTable.MetricsTableColumns.Add(new CsvMetricsTableColumn() { Label = Resources.DeltaT, ColumnId = metricsColumn.ColumnId });
                continue;
            }
            _metricsTable.MetricsTableColumns.Add(new CsvMetricsTableColumn(metricsColumn));
        }
    }

    /// <summary>
    /// Add additional rows to the metrics table value of the CSV. 
    /// </summary>
    public void AddMetricsTableRows(IEnumerable<IFileMetricsTableRow> metricsTableRows)
    {
        foreach (IFileMetricsTableRow row in metricsTableRows)
        {
            // Each added row fills one output row of the metrics block, starting beside the first
            // data row.
            _metricsTable.AddRow(new CsvMetricsTableRow(row));
        }
    }

    /// <summary>
    /// Clear metadata for file creation.
    /// </summary>
    public void ClearMetaData()
    {
        _components.Clear();
        // Data lists go together with the components because each series belongs to a registered
        // channel; AddComponent must run again before appending or writing.
        _data.Clear();
        _eventMarkers.Clear();
        _metricsTable.Clear();
    }

    /// <summary>
    /// Combine SensorSettings and Data arrays and write them to a single File.
    /// </summary>
    /// <param name="filePath">Absolute file path with extension where the file should be written.</param>
    /// <param name="recordDate">Record date of the collection session.</param>
    /// <param name="collectionTime">Time of collection session.</param>
    /// <param name="exportX">Include x-values as well into the file.</param>
    /// <param name="csvExcel">Write a byte order mark so the file opens correctly in Excel.</param>
    /// <exception cref="System.InvalidOperationException"></exception>
    public void WriteDataToFile(string filePath, DateTime recordDate, double collectionTime, bool exportX = false, bool csvExcel = false)
    {
        // GenerateSensorInfoLines calls Last on the component dictionary, which throws on an empty
        // sequence, so the empty case is rejected here with a clearer message.
        if (_components.Count == 0)
        {
            throw new
                InvalidOperationException("Could not write file: there are no components");
        }

        // Where the current culture writes decimals with a comma, a number such as 1,5 would split
        // a cell, so the separator becomes a semicolon; both variants carry a trailing space.
        var separator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","
            ? "; "
            : ", ";

        // append: false overwrites any existing file; the UTF8Encoding flag decides whether a byte
        // order mark is written first.
        using var outputFile = new StreamWriter(filePath, append: false, encoding: new UTF8Encoding(csvExcel));

        var applicationLine =
            _projectInformation.ApplicationName
            + " ("
            + _projectInformation.ApplicationVersion
            + ")";
        outputFile.WriteLine($"{Resources.Application}{separator}{applicationLine}");
        outputFile.WriteLine($"{Resources.DateTime}{separator}{recordDate}");
        // Collection length is rounded to four decimals, e.g. 12.345678 s becomes 12.3457.
        outputFile.WriteLine($"{Resources.CollectionLengthSeconds}{separator}{Math.Round(collectionTime, 4)}");

        // Header rows come back in the order sensor names, sensor modes, channel names, sample
        // rates, sample times.
        var sensorInfoLines = GenerateSensorInfoLines(separator, exportX);
        string eventMarkersHeaderLine = GetEventMarkersHeaderLine(separator);
        string metricsTableHeaderLine = GetMetricsTableHeaderLine(separator);

        // write headers
        for (var row = 0; row < sensorInfoLines.Length; row++)
        {
            var namesRow = sensorInfoLines[row];
            // Only the last header row (sample times) carries the event marker and metrics
            // headers; the doubled separator leaves one empty column between blocks, matching the
            // data rows below.
            var headerLine = row == (sensorInfoLines.Length - 1)
                ? namesRow + separator + separator + eventMarkersHeaderLine + separator + separator + metricsTableHeaderLine
                : namesRow;

            outputFile.WriteLine(headerLine);
        }

        // write data
        string[] eventMarkersData = GenerateEventMarkerLines(separator);
        int eventMarkerColumnCount = GetColumnCount(eventMarkersHeaderLine, separator);
        // An empty marker cell block is the separator repeated column count minus one times, so
        // rows past the last marker keep the same number of cells; four marker columns give three
        // separators.
        string eventMarkersEmptyColumnValue = new StringBuilder()
            .Insert(0, separator, eventMarkerColumnCount - 1)
            .ToString();

        string[] metricsTableData = GenerateMetricsTableLines(separator);
        int metricsTableColumnCount = GetColumnCount(metricsTableHeaderLine, separator);
        // With no metrics columns the header is empty, GetColumnCount returns 1 and this filler is
        // an empty string.
        string metricsTableEmptyColumnValue = new StringBuilder()
            .Insert(0, separator, metricsTableColumnCount - 1)
            .ToString();

        var eventMarkersCount = eventMarkersData.Length;
        var metricsTableCount = metricsTableData.Length;

        // _data contains all time series, one per channel
        var lineCount = _data.Max(kvp => kvp.Value.Count);

        // Rows continue until data, event markers and metrics rows are all used up; e.g. 100
        // samples, 3 markers and 120 metrics rows give 120 rows, the last 20 with empty data
        // cells.
        for (var sampleIndex = 0; sampleIndex < Math.Max(Math.Max(eventMarkersCount, metricsTableCount), lineCount); sampleIndex++)
        {
            var currentLine = "";
            var counter = 0;

            // Data
            foreach ((Guid _, List<(double time, double value)> timeSeries) in _data)
            {
                // Channels may differ in length, so each channel is checked at this row on its
                // own.
                var hasValueAtCurrentSampleIndex = sampleIndex < timeSeries.Count;

                if (hasValueAtCurrentSampleIndex)
                {
                    (double time, double value) = timeSeries[sampleIndex];

                    if (exportX)
                    {
                        // With exportX each channel takes two cells, time then value, matching the
                        // extra time column in the channel-names header row.
                        currentLine += $"{Math.Round(time, DATA_DECIMAL_PRECISION)}{separator}";
                    }

                    // ToString uses the current culture, which is why the separator above depends
                    // on the culture's decimal separator.
                    currentLine += Math.Round(value, DATA_DECIMAL_PRECISION).ToString();
                }

                // there is no data
                if (!hasValueAtCurrentSampleIndex && exportX)
                {
                    // A channel that has run out still gets an empty time cell, so a missing pair
                    // spans two cells just like a present one.
                    currentLine += separator;
                }

                // No separator follows the last channel, since the block separators below add
                // their own.
                if (counter != _data.Count - 1)
                {
                    currentLine += separator;
                }

                counter++;
            }

            // Event Markers
            string eventMarkerLine = sampleIndex < eventMarkersData.Length
                ? eventMarkersData[sampleIndex]
                : eventMarkersEmptyColumnValue;
            currentLine = $"{currentLine}{separator}{separator}{eventMarkerLine}";

            // Metrics Table
            string metricsTableLine = sampleIndex < metricsTableData.Length
                ? metricsTableData[sampleIndex]
                : metricsTableEmptyColumnValue;
            currentLine = $"{currentLine}{separator}{separator}{metricsTableLine}";

            outputFile.WriteLine(currentLine);
        }

    }

    /// <summary>
    /// Builds five header rows aligned to the data columns: each channel adds one cell per row, two
    /// with exportX, and each component's name and mode sit in the first cell of its channel block.
    /// E.g. component A (1) with two channels and B (2) with one, without exportX, give the name
    /// row "A (1), , B (2)" with ", " as separator.
    /// </summary>
    private string[] GenerateSensorInfoLines(string csvSeparator, bool exportX)
    {
        // We need to build several lines for sensor names, channel names, sample rates
        string sensorName = "";
        string sensorMode = "";
        string channelNames = "";
        string sampleRates = "";
        string sampleTimes = "";

        // The last component and the last channel receive no separator
        var lastComponent = _components.Last().Value;

        foreach ((string compName, IFileComponent comp) in _components)
        {
            sensorName += compName;
            sensorMode += $"{Resources.SensorMode}{comp.ModeId}";

            // Last throws InvalidOperationException on an empty sequence, so every component needs
            // at least one channel.
            var lastChannel = comp.FileChannels.Last();

            // create names and rates
            foreach (IFileChannel c in comp.FileChannels)
            {
                if (exportX)
                {
                    // With exportX a time column precedes each channel; it gets the channel name
                    // with the time-series suffix and stays blank in the rate and time rows.
                    channelNames += c.Name + Resources.TimeSeriesS + csvSeparator;
                    sampleRates += csvSeparator;
                    sampleTimes += csvSeparator;
                }

                channelNames += $"{c.Name} ({_unitToNameConverter(c.Units)})";

                // Channels without a fixed sample rate have no rate to show.
                if (c.ChannelTiming != ChannelTiming.Fixed)
                {
                    sampleRates += Resources.NA;
                    sampleTimes += Resources.NA;
                }
                else
                {
                    sampleRates += $"{Math.Round(c.SampleRate, SAMPLE_RATE_DECIMAL_PRECISION)} Hz";
                    // Sample time is the reciprocal of the rate and is not rounded, e.g. 100 Hz
                    // gives 0.01 s, while 3 Hz gives a long repeating fraction.
                    sampleTimes += $"{1d / c.SampleRate} s";
                }

                // Separators are added inside the channel loop, so a non-last component's name and
                // mode are followed by one empty cell per channel (two with exportX).
                bool isLastComponent = comp.Equals(lastComponent);
                if (!isLastComponent)
                {
                    sensorName += csvSeparator;
                    sensorMode += csvSeparator;
                    if (exportX)
                    {
                        sensorName += csvSeparator;
                        sensorMode += csvSeparator;
                    }
                }

                bool isLastChannel = c.Equals(lastChannel);
                bool isLastChannelOnLastComponent = isLastComponent && isLastChannel;
                // Only the very last cell of each row goes without a trailing separator; the last
                // channel of an earlier component still needs one before the next component's
                // cells.
                if (isLastChannelOnLastComponent)
                {
                    continue;
                }

                channelNames += csvSeparator;
                sampleRates += csvSeparator;
                sampleTimes += csvSeparator;
            }
        }

        return [sensorName, sensorMode, channelNames, sampleRates, sampleTimes];
    }

    /// <summary>
    /// Counts the positions where the separator text starts and adds one, e.g. "a, b, c" with ", "
    /// gives 2 matches and a count of 3; an empty row counts as one column.
    /// </summary>
    private int GetColumnCount(string csvRow, string csvSeparator)
    {
        var result = 0;

        for (var i = 0; i < csvRow.Length; i++)
        {
            for (var j = 0; j < csvSeparator.Length; j++)
            {
                var current = csvRow[i + j];
                var expected = csvSeparator[j];
                if (expected != current)
                {
                    break;
                }
                if (j == csvSeparator.Length - 1)
                {
                    result += 1;
                }
            }
        }

        return result + 1;
    }

    /// <summary>
    /// Column titles in the same order GenerateEventMarkerLines writes type, name, label and time.
    /// </summary>
    private string GetEventMarkersHeaderLine(string csvSeparator)
    {
        var data = new List<string>
        {
            Resources.Type,
            Resources.Name,
            Resources.Label,
            Resources.TimeS,
        };

        return string.Join(csvSeparator, data);
    }

    /// <summary>
    /// One line per marker in the collection's time order; string.Join formats the type with its
    /// ToString and the time with the current culture's number format.
    /// </summary>
    private string[] GenerateEventMarkerLines(string csvSeparator)
    {
        var data = new List<string>();

        foreach (CsvEventMarker eventMarker in _eventMarkers)
        {
            EventType eventType = eventMarker.Type;
            string eventName = eventMarker.Name;
            string eventLabel = eventMarker.Label;
            double timeStamp = eventMarker.Time;

            string sum = string.Join(csvSeparator, eventType, eventName, eventLabel, timeStamp);
            data.Add(sum);
        }

        return [.. data];
    }

    /// <summary>
    /// Holds the four marker values written to the file, read from the source marker when
    /// constructed.
    /// </summary>
    private class CsvEventMarker
    {
        public CsvEventMarker(IFileEventMarker eventMarker)
        {
            Type = eventMarker.Type;
            Name = eventMarker.Name;
            Label = eventMarker.Label;
            Time = eventMarker.TimeStamp;
        }

        public EventType Type { get; }
        public string Name { get; }
        public string Label { get; }
        public double Time { get; }
    }

    /// <summary>
    /// Keeps markers sorted by ascending time as they are added, so the writer emits them in order
    /// without a separate sort.
    /// </summary>
    private class EventMarkerCollection: ICollection<CsvEventMarker>
    {
        private readonly List<CsvEventMarker> _list = [];
        public CsvEventMarker this[int index]
        {
            get => _list[index];
            set => _list[index] = value;
        }

        public int Count => _list.Count;
        public bool IsReadOnly => ((ICollection<CsvEventMarker>)_list).IsReadOnly;

        /// <summary>
        /// Inserts before the first marker with a strictly later time, so equal times keep their
        /// insertion order; e.g. times 1, 3 plus a new 2 give 1, 2, 3, and another 3 goes after the
        /// existing 3. Each insert scans linearly.
        /// </summary>
        public void Add(CsvEventMarker item)
        {
            for (int i = 0; i < Count; i++)
            {
                CsvEventMarker existingItem = _list[i];
                if (item.Time < existingItem.Time)
                {
                    _list.Insert(i, item);
                    return;
                }
            }

            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }
        public bool Contains(CsvEventMarker item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(CsvEventMarker[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<CsvEventMarker> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public bool Remove(CsvEventMarker item)
        {
            return _list.Remove(item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    private string GetMetricsTableHeaderLine(string csvSeparator)
    {
        // Header cells are the column labels in the table's column order.
        return string.Join(
            csvSeparator,
            _metricsTable.MetricsTableColumns.Select(column => column.Label));
    }

    private string[] GenerateMetricsTableLines(string csvSeparator)
    {
        var data = new List<string>();

        foreach (CsvMetricsTableRow row in _metricsTable.MetricsTableRows)
        {
            // Each row is the ToString of its values, joined in the enumeration order of the row's
            // Values dictionary.
            var sum = string.Join(csvSeparator,
                row.Values.Values.Select(v => v.ToString()));
            data.Add(sum);
        }

        return [.. data];
    }
}
