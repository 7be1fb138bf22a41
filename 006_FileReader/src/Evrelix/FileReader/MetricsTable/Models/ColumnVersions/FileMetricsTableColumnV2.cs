using Evrelix.FileReader.MetricsTable.Enums;
using FileReader.Json;
using System;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.MetricsTable.Models.ColumnVersions
{
    /// <summary>
    /// Version two of <see cref="global::FileReader.MetricsTable.Models.FileMetricsTableColumn"/>.
    /// </summary>
    public class FileMetricsTableColumnV2 : VersionedJsonModel<global::FileReader.MetricsTable.Models.FileMetricsTableColumn>
    {
        /// <summary>
        /// Must match the version case the column converter uses for this type, or files written as
        /// version 2 will not reach this class.
        /// </summary>
        private const int VERSION = 2;

        /// <summary>
        /// Constructs a new <see cref="FileMetricsTableColumnV2"/>.
        /// </summary>
        public FileMetricsTableColumnV2()
            : base(VERSION)
        {
        }

        /// <summary>
        /// A identifier for the column. For extended columns (<see cref="global::FileReader.MetricsTable.Models.FileMetricsTableColumn.Type">Type</see>
        /// of <see cref="FileColumnType.ExtendedColumn">ExtendedColumn</see>), the guid represents the id of the
        /// <see cref="ColumnCalculations.CalculatedColumn">Calculated column</see>. For report metrics tables and native columns
        /// (<see cref="global::FileReader.MetricsTable.Models.FileMetricsTableColumn.Type">Type</see>
        /// of <see cref="FileColumnType.ReportColumn">ReportColumn</see> or <see cref="FileColumnType.NativeColumn">NativeColumn</see>),
        /// the guid represents the id of the channel associated with that column.
        /// </summary>
        public Guid ColumnId { get; set; }

        /// <summary>
        /// If the column allows hiding and showing in the table.
        /// </summary>
        public bool IsHidable { get; set; }

        /// <summary>
        /// If the column should currently be shown in the table.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// A column name that must exactly match the name of the column calculation in the sensor file, if one is present, and is not
        /// intended to be user visible.
        /// Lowercased to support versioning.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A human-readable name for the column, which will generally be capitalized and may have spaces.
        /// </summary>
        public string Label { get; set; }

        /// <inheritdoc cref="global::FileReader.MetricsTable.Models.FileMetricsTableColumn.Type"/>
        public FileColumnType Type { get; set; }

        /// <summary>
        /// Gives the column order across the table, with <see langword="0"/> being the first column.
        /// </summary>
        public int Index { get; set; }

        /// <inheritdoc/>
        internal override global::FileReader.MetricsTable.Models.FileMetricsTableColumn ConvertToLatestModelVersion()
        {
            // Files with no label fall back to the internal name, so the converted column always
            // has the name when the label is missing.
            return new global::FileReader.MetricsTable.Models.FileMetricsTableColumn(
                ColumnId,
                IsHidable,
                IsSelected,
                Name,
                Label ?? Name,
                Type,
                Index);
        }
    }
}
