using EldaDex.Models;
using System.Threading.Tasks;

namespace EldaDex.FileManagement.Utility
{
    /// <summary>
    /// Class for writing MasterBridgeTrial objects to specified file types.
    /// </summary>
    public abstract class Exporter : TrialProcessor
    {
        /// <summary>
        /// Exports the given trial to the given file location and extension.
        /// </summary>
        /// <param name="exportTo"></param>
        /// <param name="fileUtility"></param>
        /// <param name="trial"></param>
        /// <returns></returns>
        public abstract Task Export(string exportTo, FileUtilityBridge fileUtility, MasterBridgeTrial trial);

        /// <summary>
        /// Gets the file extension of the file this exporter writes.
        /// </summary>
        /// <returns></returns>
        public abstract string GetExtension();

        /// <summary>
        /// These defaults match TrialProcessor, so a derived exporter that passes nothing behaves
        /// like a plain processor.
        /// </summary>
        public Exporter(bool changeTimeStampsOnTrim = true, bool resampleVariableChannels = false, bool removeUndisplayedChannels = true) :
            base(changeTimeStampsOnTrim, resampleVariableChannels, removeUndisplayedChannels)
        {
        }
    }
}
