// Stand-in for the DevExpress WPF suite (not served here): the sort order enum of DevExpress.Data.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
}
