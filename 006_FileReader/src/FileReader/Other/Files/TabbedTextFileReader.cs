/*
 * Turns a tab-separated text recording into an ShpfFileV7 model in one forward pass over a single
 * StreamReader. ParseHeader skips four lines, and ParseData makes one EMG channel per header
 * column and groups every 27 data rows into a frame. CreateComponents then groups those channels
 * into sensor components by column name. The steps share the reader position, CSVTable and
 * _fileBuilder.Channels, so they must run in that order, and the reader is used up after one
 * ParseFile call.
 */
using FileReader.Shpf.Builder.ModelBuilders;
using FileReader.Shpf.Enums;
using System.Data;
namespace FileReader.Other.Files;

/// <summary>
/// Class to parse the contents of Evrelix text files.
/// </summary>
/// 
class TabbedTextFileReader
{
    /// <summary>
    /// default constructor takes the file path of the .txt file to parse.
    /// </summary>
    public TabbedTextFileReader(string stream)
    {
        _reader = new StreamReader(stream);
    }

    public static void VerifyFileType(string stream)
    {

    }

    public ShpfFileV7 _fileBuilder = new();

    //Individual line readers
    protected readonly StreamReader _reader;
    /// <summary>
    /// Split on tab alone keeps empty fields, so an empty cell between two tabs reaches TryParse in
    /// ParseData and becomes 0.
    /// </summary>
    static char[] delimiter = { '\t' };

    /// <summary>
    /// Holds column names only and never rows. CreateComponents uses its IndexOf to find a channel,
    /// because column i and channel i come from the same header.
    /// </summary>
    DataTable CSVTable;
    /// <summary>
    /// String = channel name.
    /// Int = length of the channel
    /// </summary>
    Dictionary<string, Int32> ChannelRanges;
    Dictionary<string, List<double>> ChannelData;


    static double GlobalSampleRate = 2000;
    /// <summary>
    /// Equals GlobalSampleRate divided by GlobalSamplesPerFrame, 2000 / 27 = 74.074..., and
    /// converts TotalNumFrames into CollectionLength.
    /// </summary>
    static double TRIGNO_FRAME_RATE = 74.07407407407408;
    /// <summary>
    /// Rows per frame in ParseData. It must equal the SamplesPerFrame of 27 set on each channel,
    /// because the padding step fills up to the channel's value.
    /// </summary>
    static int GlobalSamplesPerFrame = 27;

    public void ParseFile()
    {
        ParseHeader();
        ParseData();
        CreateComponents();

        _fileBuilder.FrameConcatenationLength = 1;
        _fileBuilder.IsStartTriggerEnabled = false;
        _fileBuilder.StartTriggerOffset = 0;
        _fileBuilder.IsStopTriggerEnabled = false;
        _fileBuilder.StopTriggerOffset = 0;
        // Divides the frame count by the frame rate; for example, 100 frames give about 1.35.
        _fileBuilder.CollectionLength = _fileBuilder.TotalNumFrames / TRIGNO_FRAME_RATE;

        _fileBuilder.MakeMemoryDataStreamFromChannelData();
    }

    private void ParseHeader()
    {
        // Reads and discards the first four lines so that ParseData starts on the column-name
        // line. A file with fewer lines throws, since ReadLine returns null at the end of the
        // stream.
        var demographic = _reader.ReadLine()!.Split(delimiter);
        var head1 = _reader.ReadLine()!.Split(delimiter);
        var head2 = _reader.ReadLine()!.Split(delimiter);
        var head3 = _reader.ReadLine()!.Split(delimiter);
    }

    private void ParseData()
    {
        CSVTable = new DataTable();
        ChannelRanges = new Dictionary<string, int>();
        ChannelData = new Dictionary<string, List<double>>();

        //Builde the table columns in the correct order.
        var head0 = _reader.ReadLine()!.Split(delimiter);
        // The first header cell is replaced with Time whatever it held, so column 0 and its
        // channel are named Time.
        head0[0] = "Time";
        foreach (var head in head0)
        {
            CSVTable.Columns.Add(head);
        }

        //Build the channels in the correct order
        byte channelCount = 0;
        // One channel per header column, Time included. LocalChannelNumber is the column index and
        // later selects each channel's list in tempDataList.
        foreach (var head in head0)
        {
            ShpfChannelV7 channel = new();
            channel.RangeMin = -5.5;
            channel.RangeMax = 5.5;
            channel.SampleRate = GlobalSampleRate;
            channel.Name = head;
            channel.InternalName = head;
            channel.Guid = Guid.NewGuid();
            channel.Origin = ChannelOrigin.Rf;
            channel.LocalChannelNumber = channelCount++;
            channel.Units = Unit.MILLIVOLTS;
            channel.DisplayChannel = true;
            channel.LogThisChannel = true;
            channel.SamplesPerFrame = 27;
            channel.ChannelTiming = ChannelTiming.Fixed;
            channel.ChannelType = ChannelType.EMG;
            _fileBuilder.Channels.Add(channel);
        }
        _fileBuilder.ChannelNum = channelCount;
        var head4 = _reader.ReadLine()!.Split(delimiter);//Empty head.

        //read the data
        var tempDataList = new List<double>[_fileBuilder.ChannelNum];

        //Stream in
        int x = 0;
        // Loops until the end of the stream, where Peek returns -1. x counts the rows in the
        // current frame.
        while (_reader.Peek() > 0)
        {
            var rowLn = _reader.ReadLine()!.Split(delimiter);
            int index = 0;

            foreach (var rowItem in rowLn)
            {
                // A field that fails to parse adds 0 and does not stop the read. index runs in
                // step with the channels, so each row needs one field per header column.
                double.TryParse(rowItem, out double dataItem);
                // Lists are created only on the first row of a frame, because tempDataList is
                // replaced with an array of nulls after every flush.
                if (x == 0)
                {
                    tempDataList[index] = new List<double>();
                }

                tempDataList[index++].Add(dataItem);

            }
            x++;
            //Populate every frame if samples per frame reached.
            if (x == GlobalSamplesPerFrame)
            {
                foreach (var channel in _fileBuilder.Channels)
                {
                    // Each frame is a tuple whose first item is 0 and whose second item holds this
                    // channel's 27 values from the rows just read.
                    channel.Data.Add((0, tempDataList[channel.LocalChannelNumber]));
                }
                tempDataList = new List<double>[_fileBuilder.ChannelNum];
                x = 0;
            }
        }

        //We may have gotten an odd number of samples populate the rest of the frame with zeros
        if (tempDataList[0]?.Count > 0)
        {
            // Runs only when rows remain after the last full frame, since after a flush
            // tempDataList[0] is null. For 100 rows, three frames take 81 rows and the last 19 get
            // 8 zeros to form a fourth frame.
            foreach (var channel in _fileBuilder.Channels)
            {
                var padding = channel.SamplesPerFrame - tempDataList[channel.LocalChannelNumber].Count();
                var paddingBuffer = Enumerable.Repeat<double>(0.0, padding).ToList();
                var endBuffer = tempDataList[channel.LocalChannelNumber].ToList();
                endBuffer.AddRange(paddingBuffer);
                channel.Data.Add((0, endBuffer));
            }
        }


        _fileBuilder.TotalNumFrames = _fileBuilder.Channels[0].Data.Count();
    }

    /// <summary>
    /// Builds three Galileo components of four channels each from twelve fixed column names, then
    /// one Trigno component per remaining column. All twelve names must exist, because IndexOf
    /// returns -1 for a missing column and Channels[-1] throws.
    /// </summary>
    private void CreateComponents()
    {
        ShpfComponentV7 rfd = new();//value is not used when exporting back to csv
        rfd.Guid = Guid.NewGuid();
        rfd.SensorNumber = 0;
        rfd.Name = "RFD Galileo";
        rfd.Type = SensorType.Galileo;
        rfd.DIOSettings = 0b00000010;

        // The component and _fileBuilder.Channels hold the same channel object, so the rename on
        // the next line also shows in the component. InternalName keeps the header text.
        rfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI1")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI1")].Name = "RFD Galileo: dEMG.A 0";

        rfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI2")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI2")].Name = "RFD Galileo: dEMG.B 0";

        rfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI3")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI3")].Name = "RFD Galileo: dEMG.C 0";

        rfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI4")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("RFDI4")].Name = "RFD Galileo: dEMG.D 0";

        ShpfComponentV7 lfd = new();//value is not used when exporting back to csv
        lfd.Guid = Guid.NewGuid();
        lfd.SensorNumber = 1;
        lfd.Name = "LFD Galileo";
        lfd.Type = SensorType.Galileo;
        lfd.DIOSettings = 0b00000010;

        lfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI1")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI1")].Name = "LFD Galileo: dEMG.A 1";

        lfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI2")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI2")].Name = "LFD Galileo: dEMG.B 1";

        lfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI3")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI3")].Name = "LFD Galileo: dEMG.C 1";

        lfd.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI4")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LFDI4")].Name = "LFD Galileo: dEMG.D 1";

        ShpfComponentV7 lta = new();//value is not used when exporting back to csv
        lta.Guid = Guid.NewGuid();
        lta.SensorNumber = 2;
        lta.Name = "LTA Galileo";
        lta.Type = SensorType.Galileo;
        lta.DIOSettings = 0b00000010;

        lta.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA1")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA1")].Name = "LTA Galileo: dEMG.A 2";

        lta.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA2")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA2")].Name = "LTA Galileo: dEMG.B 2";

        lta.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA3")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA3")].Name = "LTA Galileo: dEMG.C 2";

        lta.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA4")]);
        _fileBuilder.Channels[CSVTable.Columns.IndexOf("LTA4")].Name = "LTA Galileo: dEMG.D 2";

        _fileBuilder.Components.Add(rfd);
        _fileBuilder.Components.Add(lfd);
        _fileBuilder.Components.Add(lta);

        // Sensor numbers 0 to 2 belong to the Galileo components, so the rest start at 3. Time is
        // column 0 and so always becomes component 3.
        int i = 3;
        foreach (DataColumn col in CSVTable.Columns)
        {
            // Names are matched by substring, not by equality. Any name containing LTA is skipped,
            // and so is RFDI10 because it contains RFDI1, so such columns join no component.
            if (!col.ColumnName.Contains("LFDI1")
                && !col.ColumnName.Contains("LFDI2")
                && !col.ColumnName.Contains("LFDI3")
                && !col.ColumnName.Contains("LFDI4")
                && !col.ColumnName.Contains("LTA")
                && !col.ColumnName.Contains("RFDI1")
                && !col.ColumnName.Contains("RFDI2")
                && !col.ColumnName.Contains("RFDI3")
                && !col.ColumnName.Contains("RFDI4"))
            {
                ShpfComponentV7 comp;
                comp = new();
                comp.Guid = Guid.NewGuid();
                comp.SensorNumber = i;
                comp.Name = col.ColumnName;
                comp.Channels.Add(_fileBuilder.Channels[CSVTable.Columns.IndexOf(col.ColumnName)]);
                i++;
                comp.Type = SensorType.Trigno;

                _fileBuilder.Components.Add(comp);
            }
        }
    }
}
