/*
 * Internal static holder for one shared double constant used by the plotter.
 */
namespace Evrelix.Plotter.Utility
{
    static class Constants
    {
        public const double FRAME_INTERVAL = 0.0135;
    }
}
