/*
 * Names three ways to order markers: by name, by timestamp or by hierarchy.
 */
namespace Plotter.Enums;

public enum MarkerSortType
{
    Name,
    TimeStamp,
    Hierarchy
}
