/*
 * Classifies marker tree nodes as a single marker, a pair or a group.
 */
namespace Plotter.ViewModel.Markers
{
    public enum NodeType
    {
        Marker,
        Pair,
        Group
    }
}
