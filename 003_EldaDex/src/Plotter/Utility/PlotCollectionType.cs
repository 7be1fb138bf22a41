/*
 * Plot collection kinds, numbered 0 to 2 in declaration order.
 */
namespace EldaDex.Plotter.Utility;

public enum PlotCollectionType
{
    Avanti,
    Maize,
    BigNumber
}
