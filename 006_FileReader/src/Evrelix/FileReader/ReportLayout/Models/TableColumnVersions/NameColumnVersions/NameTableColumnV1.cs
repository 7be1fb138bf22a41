/*
 * Version-1 JSON shape of a name table column, built with version 1 and the Name discriminator
 * passed to its base; ConvertToLatestModelVersion wraps its Label in a NameTableColumn.
 */
namespace Evrelix.FileReader.ReportLayout.Models.TableColumnVersions.NameColumnVersions
{
    using global::FileReader.Json;
    using System.Text.Json.Serialization;

    public class NameTableColumnV1 : VersionedPolymorphicJsonModel<ITableColumn>
    {
        public NameTableColumnV1() : base(version: 1, discriminator: (int)TableColumnType.Name)
        { }

        public string Label { get; set; }

        
        internal override ITableColumn ConvertToLatestModelVersion()
        {
            return new NameTableColumn(Label);
        }
    }
}
