using System;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.API.Events;
using EldaDex.API.StreamContext.TrialConfiguration;

namespace EldaDex.API.Extensions
{
    internal static class DelayedTrialConfigurationExtensions
    {
        private const double TRIGNO_FRAME_LENGTH_MS = 0.0135;


        /// <summary>
        /// With a positive delay, the handler is wrapped so the first frames covering the delay are
        /// dropped. The progress-reporting raiser is used only when DelayProgressUpdater is set.
        /// </summary>
        public static EventHandler<SolmeLix.Events.ComponentDataReadyEventArgs> GetApiDataReadyEventHandler(
            this IDelayedTrialConfiguration trialConfig,
            EventHandler<SolmeLix.Events.ComponentDataReadyEventArgs> raiseBridgeDataReadyEvent)
        {
            _ = trialConfig
                ?? throw new ArgumentNullException(nameof(trialConfig));
            _ = raiseBridgeDataReadyEvent
                ?? throw new ArgumentNullException(nameof(raiseBridgeDataReadyEvent));

            // A zero or negative delay needs no skipping, so the caller's handler is returned
            // unchanged.
            if (trialConfig.Delay <= 0)
            {
                return raiseBridgeDataReadyEvent;
            }

            // Throughput is read once, so the skip count and the raiser work from the same value.
            int frameThroughput = PipelineController.Instance.GetFrameThroughput();
            DelayedDataReadyEventRaiser raiser = trialConfig.DelayProgressUpdater == null
                ? new DelayedDataReadyEventRaiser(trialConfig.GetNumberOfFramesToSkip(frameThroughput), frameThroughput, raiseBridgeDataReadyEvent)
                : new ProgressReportingDelayedDataReadyEventRaiser(trialConfig.DelayProgressUpdater, trialConfig.GetNumberOfFramesToSkip(frameThroughput), frameThroughput, raiseBridgeDataReadyEvent);
            return raiser.OnCollectionDataReady;
        }

        /// <summary>
        /// The result is always a whole multiple of frameThroughput, which must be positive. E.g.
        /// Delay 0.1, throughput 4: 0.1 / 0.0135 ≈ 7.41, overShot 8, ceil(8 / 4) = 2 packages, so 8
        /// frames are skipped.
        /// </summary>
        public static int GetNumberOfFramesToSkip(this IDelayedTrialConfiguration trialConfig, int frameThroughput)
        {
            // Get the number of frames that must be skipped to pass trialConfig.Delay.
            double ms = trialConfig.Delay / TRIGNO_FRAME_LENGTH_MS;

            // If we go close as possible to trialConfig.Delay without going under, we
            //  might occasionally overshoot the required delay by one TrignoFrame - might do this more by
            //  getting an extra DeviceFramePackage, if we do, this can create memory pressure when trying to store the DFPs.
            // Instead, we shoot over the trialConfig.Delay by just less than one TrignoFrame. This keeps
            //  the precision of the delay up to one TrignoFrame without also incurring the processing overhead of
            //  an extra device frame package.
            // trialConfig.Delay should never be less than 0 according to validation
            int overShot = (int)ms + 1;

            // How many Device Frame Packages do we need for our delay
            // Keep the result as an integer for performant decisions on creating and
            //  immediately cycling DFPs, should we decide to do this in the future.
            int numDeviceFramePackages = (int)Math.Ceiling(overShot / (1.0 * frameThroughput));

            // This many TrignoFrames is the base type specific
            return numDeviceFramePackages * frameThroughput;
        }
    }
}
