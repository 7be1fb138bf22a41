/*
 * Names one placeholder channel of a report by its Guid; both values are fixed in the constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    public class ReportChannel
    {
        public int Version { get; } = 1;

        public ReportChannel(Guid placeholderId, string name)
        {
            PlaceholderId = placeholderId;
            Name = name;
        }

        public Guid PlaceholderId { get; }

        public string Name { get; }
    }
}
