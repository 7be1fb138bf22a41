/*
 * Contract exposing an action's bound key and its display text. The nullable key allows no key at
 * all.
 */
using System.Windows.Input;

namespace Evrelix.Plotter.Interface
{
    public interface IPlotterActionKeyBinding
    {
        string BoundKeyRepresentation { get; }
        Key? BoundKey { get; }
    }

}
