// Stand-in for the DevExpress WPF suite (not served here): drag/drop data types of DevExpress.Xpf.Core.
namespace DevExpress.Xpf.Core
{
    public enum DropPosition { Before, After, Inside }

    public class RecordDragDropData
    {
        internal RecordDragDropData(object[] records)
        {
            Records = records;
        }

        public object[] Records { get; }
    }
}
