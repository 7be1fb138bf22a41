using EldaDex.Models;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.DataStream;
using System.Linq;
using System.Threading.Tasks;

namespace EldaDex.FileManagement.Utility
{
    /// <summary>
    /// Class for creating a File given a list of DbTrials to be converted. Creation constructs an object
    /// used for writing Evrelix Trigno data to a file type. Classes that inherit from FileUtility
    /// implement their own create and write methods based on the method being used.
    /// </summary>
    public class HpfExporter : Exporter
    {
        /// <summary>
        /// This field backs ResampleInputConfig. It starts false, so unless SetUp runs, resampling
        /// proceeds without syncing rates.
        /// </summary>
        private bool _syncSampleRates;

        /// <summary>
        /// Default constructor for the HpfWriter class
        /// </summary>
        public HpfExporter() :
            base(true, true, true)
        {
            _syncSampleRates = false;
        }

        /// <summary>
        /// Whether the sampling rates are synchronized when resampling. Setting null keeps the current value.
        /// </summary>
        public override bool? ResampleInputConfig { 
            get => _syncSampleRates;
            set
            {
                // A null value is ignored, so the getter never returns null and resampling always
                // runs for HPF.
                if (value != null)
                {
                    _syncSampleRates = (bool)value;
                }
            }
        }

        /// <summary>
        /// Writes an hpf file with the given parameters, with the components ordered by sensor number.
        /// </summary>
        /// <param name="exportTo"></param>
        /// <param name="fileUtility"></param>
        /// <param name="trial"></param>
        public override async Task Export(
            string exportTo,
            FileUtilityBridge fileUtility,
            MasterBridgeTrial trial)
        {
            var builder = new MasterBridgeTrial.TrialBuilder();
            trial.Inform(builder);
            // Components are ordered by sensor number before processing, so filtering and trimming
            // see the same order that is written.
            builder.SetComponents(trial.Components.OrderBy(component => component.SensorNumber));
            var orderedTrial = builder.Build();

            var newTrial = await ProcessTrial(orderedTrial);

            fileUtility.HpfConverter.WriteFromTrial(newTrial, exportTo);
        }

        /// <summary>
        /// Gets the file extension of HPF
        /// </summary>
        /// <returns>the file extension of the file this exporter writes</returns>
        public override string GetExtension() => "hpf";
    }
}
