/*
 * Report template kinds, numbered implicitly from 0 in declaration order, so reordering changes
 * their values.
 */
namespace Evrelix.FileReader.ReportLayout.Enums;

public enum TemplateType
{
    Amplitude,
    Cyclical,
    Symmetry,
	CoActivation
}
