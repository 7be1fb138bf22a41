/*
 * Report table column kinds: a name column (0) or a calculated column (1).
 */
namespace Evrelix.FileReader.ReportLayout.Models;

public enum TableColumnType
{
	Name = 0,
	Calculated = 1
}
