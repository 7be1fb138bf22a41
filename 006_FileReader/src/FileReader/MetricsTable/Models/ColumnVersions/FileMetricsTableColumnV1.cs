using Evrelix.FileReader.MetricsTable.Enums;
using Evrelix.FileReader.MetricsTable.Models.ColumnVersions;
using FileReader.Json;

namespace FileReader.MetricsTable.Models.ColumnVersions
{
    /// <summary>
    /// Version 1 column shape, which has no Type property; the type is recovered from the label
    /// text.
    /// </summary>
    public class FileMetricsTableColumnV1 : VersionedJsonModel<FileMetricsTableColumn>
    {
        private const int VERSION = 1;

        public FileMetricsTableColumnV1()
            : base(VERSION) { }

        public Guid ColumnId { get; set; }
        public bool IsHidable { get; set; }
        public bool IsSelected { get; set; }
        public string? Name { get; set; }
        public string? Label { get; set; }
        public int Index { get; set; }

        internal override FileMetricsTableColumn ConvertToLatestModelVersion()
        {
            // Conversion goes through V2 so any later V2-to-latest step also applies to V1 data.
            return new FileMetricsTableColumnV2
            {
                ColumnId = ColumnId,
                IsHidable = IsHidable,
                IsSelected = IsSelected,
                Name = Name,
                Label = Label,
                Type = TypeFromLabel(Label ?? Name ?? string.Empty),
                Index = Index
            }.ConvertToLatestModelVersion();
        }

        /// <summary>
        /// The column version 1 label value will be The value from the conversion dictionary.  This will
        /// return the type from the label
        /// </summary>
        private FileColumnType TypeFromLabel(string label)
        {
            if (label == null)
                return FileColumnType.Unknown;

            // Reverse lookup by exact, case-sensitive label; FirstOrDefault returns a default pair
            // whose Value is null when nothing matches.
            KeyValuePair<FileColumnType, string> kvp = Conversion
                .FirstOrDefault(kvp => kvp.Value == label);
            // A null Value marks the no-match default pair, so unmatched labels map to Unknown.
            return kvp.Value == null ? FileColumnType.Unknown : kvp.Key;
        }

        /// <summary>
        /// An association between the V2+ file column types and V1 display labels.  When V1 data is read,
        /// the "label" property will be the display name of the column that is associated with
        /// it's ordered position.  We also do not need a typed property, as V1 is only using a single
        /// type.
        /// </summary>
        public static readonly IDictionary<FileColumnType, string> Conversion = new Dictionary<FileColumnType, string>()
        {
            { FileColumnType.Pair, "Pair" },
            { FileColumnType.E1, "E1" },
            { FileColumnType.E2, "E2" },
            { FileColumnType.T1, "T1" },
            { FileColumnType.T2, "T2" },
            { FileColumnType.V1, "V1" },
            { FileColumnType.V2, "V2" },
            { FileColumnType.Sensor, "Sensor" },
            { FileColumnType.Channel, "Channel" },
            { FileColumnType.Units, "Units" },
            { FileColumnType.DeltaT, "ΔT" },
            { FileColumnType.RMS, "RMS" },
            { FileColumnType.PKPK, "PKPK" },
            { FileColumnType.PeakValue, "Peak Value" },
            { FileColumnType.TPK, "TPK" },
            { FileColumnType.Integral, "Integral" },
            { FileColumnType.Unknown, "Unkown" }
        };
    }
}
