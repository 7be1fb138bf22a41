/*
 * Version-1 JSON shape of a calculated table column, built with version 1 and the Calculated
 * discriminator passed to its base; ConvertToLatestModelVersion turns its label and metric setting
 * into a CalculatedTableColumn.
 */
namespace Evrelix.FileReader.ReportLayout.Models.TableColumnVersions.CalculatedColumnVersions
{
    using global::FileReader.Json;

    public class CalculatedTableColumnV1 : VersionedPolymorphicJsonModel<ITableColumn>
    {
        public CalculatedTableColumnV1() : base(version: 1, discriminator: (int)TableColumnType.Calculated)
        { }

        public DisplayNameTitle Label { get; set; }

        public SingleValueMetricSetting MetricSetting { get; set; }

        internal override ITableColumn ConvertToLatestModelVersion()
        {
            return new CalculatedTableColumn(Label, MetricSetting);
        }
    }
}
