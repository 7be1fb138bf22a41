/*
 * Extension methods that drive a SolmeLix Pipeline through a trial: identifying the connected
 * base, applying trigger input settings, wiring transforms, setting run length, stopping the
 * stream, deselecting sensors and building the component list for a trial. Data source types
 * reported by the pipeline decide which managers are touched. Component creation gathers selected
 * RF and Link components and then hands them, with the number of frames to skip, to the transform
 * manager helpers, so the returned list reflects the transforms configured on the pipeline.
 */
using SolmeLix.Components.Simulated;
using SolmeLix.EvrelixDevices;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.API.Enums;
using EldaDex.API.StreamContext.TrialConfiguration;
using EldaDex.API.Triggers;
using EldaDex.Models;
using EldaDex.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.API.Extensions
{
	internal static class PipelineExtensions
	{
		/// <summary>
		/// Throws ApplicationException when there is no RF source, when its info list is empty, or
		/// when none of the known ID keys are present.
		/// </summary>
		public static TrignoBaseType GetBaseType(this Pipeline pipeline)
		{
			if (!pipeline.DataSourceInfo.ContainsKey(SourceType.TrignoRfDataSource))
			{
				throw new System.ApplicationException("No Rf data source connected");
			}

			List<Dictionary<string, string>> rfDataSources = pipeline.DataSourceInfo[SourceType.TrignoRfDataSource];
			if (rfDataSources.Count == 0)
			{
				throw new System.ApplicationException("Could not find any Rf data source info");
			}

			// Only the first RF source is inspected, and the keys are tested in order, so an entry
			// holding both a Centro ID and a Base ID is reported as Centro.
			if (rfDataSources[0].ContainsKey("Centro ID"))
			{
				return TrignoBaseType.Centro;
			}
			else if (rfDataSources[0].ContainsKey("Dongle ID"))
			{
				return TrignoBaseType.Lite;
			}
			else if (rfDataSources[0].ContainsKey("Base ID"))
			{
				return TrignoBaseType.Base;
			}
			else
			{
				throw new System.ApplicationException("Unknown base type");
			}
		}

        /// <summary>
        /// Without a trial configuration, triggers are configured by a DisabledTriggerConfigurer;
        /// the other public overload uses the configurer held by the triggered trial configuration.
        /// </summary>
        public static void ApplyInputConfigurations(this Pipeline pipeline)
            => ApplyInputConfigurations(pipeline, new DisabledTriggerConfigurer());
            
        public static void ApplyInputConfigurations(this Pipeline pipeline, ITriggeredTrialConfiguration trialConfig)
            => ApplyInputConfigurations(pipeline, trialConfig.TriggerConfigurer);

        private static void ApplyInputConfigurations(this Pipeline pipeline, ITriggerConfigurer triggerConfigurer)
        {
            var trignoDsConfig = new SolmeLix.Configurations.DataSource.TrignoDsConfig();

            // A new data source config is built on every call and filled by the configurer before
            // it is handed to the pipeline, so earlier trigger settings are not carried over.
            triggerConfigurer.ConfigureTriggers(trignoDsConfig);

            pipeline.ApplyInputConfigurations(trignoDsConfig);
        }

        public static SolmeLix.Configurations.OutputConfig ConfigureTransforms(this Pipeline pipeline, List<TransformSet> transformMap)
        {
            var transformConnector = new TransformConnector(pipeline);
            return transformConnector.SetupTransforms(transformMap);
        }

        public static async Task StopStreamAsync(this Pipeline pipeline)
        {
            // Stop is only requested while streaming, and a false result is raised as an
            // ApplicationException; in any other state the method just waits 50 ms and returns.
            if (pipeline.CurrentState == Pipeline.ProcessState.Streaming)
            {
                bool didStreamStopSuccessfully = await pipeline.Stop();
                if (!didStreamStopSuccessfully)
                {
                    throw new ApplicationException("Could not stop stream. pipeline.Stop() returned false.");
                }
            }
            else
            {
                // Brief pause to buffer state change
                await Task.Delay(50);
            }
        }

        public static async Task DeselectAllComponentsAsync(this Pipeline pipeline)
        {
            // Deselections for RF and simulated components are started together and awaited as a
            // group; their bool results are not checked, but a faulted task makes WhenAll throw.
            var deselectionTasks = new List<Task<bool>>();
            SourceType[] dataSourceTypes = pipeline.GetDataSourceTypes();
            if (dataSourceTypes.Contains(SourceType.TrignoRfDataSource))
            {
                foreach (var comp in pipeline.TrignoRfManager.Components.Where(comp => comp.State == SolmeLix.Utils.SelectionState.Selected))
                {
                    deselectionTasks.Add(pipeline.TrignoRfManager.DeselectComponentAsync(comp));
                }
            }
            if (dataSourceTypes.Contains(SourceType.DummyDataSource))
            {
                foreach (SensorSim component in pipeline.TrignoSimulatedManager.Components.Where(s => s.State == SolmeLix.Utils.SelectionState.Selected))
                {
                    deselectionTasks.Add(pipeline.TrignoSimulatedManager.DeselectComponentAsync(component));
                }
            }

            await Task.WhenAll(deselectionTasks);
        }

        /// <summary>
        /// Sets the pipeline properties controlling how long the trial runs.
        /// </summary>
        /// <param name="trialConfig">Holds the length of time the pipeline runs for.</param>
        /// <param name="delay">Time (in milliseconds) between starting the stream and the triggering being enabled.</param>
        public static void SetCollectionLength(this Pipeline pipeline, ITimedTrialConfiguration trialConfig, int delay = 0)
        {
            // The delay is validated before the collection length, so a negative delay is reported
            // even when the length is also invalid.
            if (delay < 0)
                throw new ArgumentException($"{nameof(delay)} must be a non-negative value.", nameof(delay));
            if (trialConfig.CollectionLength <= 0)
                throw new InvalidOperationException($"{nameof(trialConfig.CollectionLength)} must be a positive value");
            // RunTime and UserStreamDelay are set only after both checks pass, leaving the
            // pipeline unchanged on bad input.
            pipeline.RunTime = trialConfig.CollectionLength;
            pipeline.UserStreamDelay = delay;
        }

        public static List<MasterBridgeComponent> CreateConfiguredComponents(
            this Pipeline pipeline,
            int numberOfSkippedFrames)
        {
            var componentList = new List<MasterBridgeComponent>();
            foreach (SourceType dataSource in pipeline.GetDataSourceTypes())
            {
                // Each source type is handled in its own try block, so a failure in one manager is
                // logged and the components gathered from other sources are still used.
                try
                {
                    switch (dataSource)
                    {
                        case SourceType.TrignoRfDataSource:

                            // AddRange enumerates the Select inside the try block, so an exception
                            // while converting any one selected component is caught here, and no
                            // components from that source are added.
                            componentList.AddRange(
                                pipeline.TrignoRfManager.Components.Where(x => x.State == SolmeLix.Utils.SelectionState.Selected)
                                .Select(comp => MasterBridgeComponent.InformFromApi(comp).InformationTransfer(new MasterBridgeComponent.TrialComponentBuilder())
                                .Build()));
                            break;

                        // Dummy and aTives sources contribute no components to this list.
                        case SourceType.DummyDataSource:
                            break;

                        case SourceType.TrignoLinkDataSource:
                            componentList.AddRange(
                                pipeline.TrignoLinkManager.Components.Where(x => x.State == SolmeLix.Utils.SelectionState.Selected)
                                .Select(comp => MasterBridgeComponent.InformFromApi(comp).InformationTransfer(new MasterBridgeComponent.TrialComponentBuilder())
                                .Build()));
                            break;

                        case SourceType.aTivesDataSource:
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write(ex.ToString());
                }

            }

            // The gathered components, possibly an empty list, are passed on with the number of
            // skipped frames; the result of the transform helper is what callers receive.
            return TransformManagerExtensions.CreateConfiguredComponentsFromTransforms(pipeline.TransformManager, componentList, numberOfSkippedFrames);
        }
    }
}
