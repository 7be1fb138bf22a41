using EldaDex.API;
using EldaDex.FileManagement;
using EldaDex.Plotter;
using EldaDex.TCU;

namespace EldaDex.Utility
{
    /// <summary>
    /// The collection of modules accessible to static contexts.
    /// </summary>
    public class ModuleCollection
    {
        /// <summary>
        /// The TCU module
        /// </summary>
        public TCUBridge TCU { get; internal set; }
        /// <summary>
        /// The Plotter module
        /// </summary>
        public PlotterBridge Plotter { get; internal set; }
        /// <summary>
        /// The File Utility module
        /// </summary>
        public FileUtilityBridge FileUtility { get; internal set; }
    }
}
