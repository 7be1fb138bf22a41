/*
 * Holds the current plot configuration and raises PlotConfigurationChanged each time it is
 * replaced. A trial seeds it through InitializeFromTrial, which uses the trial's saved
 * configuration when it has plots and otherwise builds a default from the trial's components.
 * Later replacements arrive through OnRequestNewPlotConfiguration, which the subscription manager
 * attaches to producer events. Every path goes through AddPlotConfiguration, so subscribers hear
 * of each change, and InformTrial copies the current value into a trial builder.
 */
using EldaDex.API.Enums;
using EldaDex.Models;
using EldaDex.Utility;

namespace EldaDex.Events.PlotConfiguration
{
    public class PlotConfigurationManager
    {
        /// <summary>
        /// Raised after CurrentPlotConfiguration is set, carrying the same instance; it is null
        /// while nobody has subscribed.
        /// </summary>
        public event EventHandler<PlotConfigurationChangedEventArgs>? PlotConfigurationChanged;

        /// <summary>
        /// Starts as an empty configuration rather than null, so InformTrial has a value to copy
        /// even before any trial is loaded.
        /// </summary>
        public MasterBridgePlotConfiguration CurrentPlotConfiguration { get; private set; } = new();
        public PlotConfigurationManager()
        {
        }

        public void InitializeFromTrial(MasterBridgeTrial trial)
        {
            // A saved configuration with zero plots counts as absent, so an empty saved layout is
            // replaced by the generated default.
            if (trial.PlotConfiguration.Plots.Count > 0)
            {
                AddPlotConfiguration(trial.PlotConfiguration);
            }
            else
            {
                AddPlotConfiguration(CreateDefaultPlotConfiguration(trial.Components, trial.CollectionTime));
            }
        }

        public void OnRequestNewPlotConfiguration(object sender, PlotConfigurationChangedEventArgs e)
        {
            AddPlotConfiguration(e.PlotConfiguration);
        }

        /// <summary>
        /// Sets the current plot configuration and notifies subscribers of the change
        /// </summary>
        /// <param name="plotConfiguration"></param>
        public void AddPlotConfiguration(MasterBridgePlotConfiguration plotConfiguration)
        {
            // Assigned before the event is raised, so handlers that read CurrentPlotConfiguration
            // see the new value.
            CurrentPlotConfiguration = plotConfiguration;
            PlotConfigurationChanged?.Invoke(this, new PlotConfigurationChangedEventArgs(plotConfiguration));
        }

        /// <summary>
        /// Builds one group of plots per component and appends each group to a single
        /// configuration: line charts keyed by channel type, one stacked plot holding those line
        /// charts, and optional biomechanical and IV plots. After all components are processed, the
        /// visible x range runs from 0 to collectionTime with auto-scale on.
        /// </summary>
        public MasterBridgePlotConfiguration CreateDefaultPlotConfiguration(IEnumerable<MasterBridgeComponent> components, double collectionTime)
        {
            MasterBridgePlotConfiguration configuration = new();
            ChannelTypesHelper channelTypesHelper = new ChannelTypesHelper();
            foreach (var component in components)
            {
                List<MasterBridgePlot> subplots = new();
                List<MasterBridgeStackedPlot> stackedSubplots = new();
                // Maps a subplot title to the channel guids it shows; a title seen again gets its
                // guid appended instead of producing a new plot.
                Dictionary<string, List<Guid>> channelTypesToSubplotGuid = new();
                List<Guid> biomechanicalChannelGuids = new();
                List<Guid> ivChannelGuids = new();

                foreach (var channel in component.Channels)
                {
                    // Only channels flagged for display contribute to any plot.
                    if (channel!.DisplayChannel)
                    {
                        // Placeholder channels of non-IV system components, and abort-marker
                        // channels of system components that are neither IV nor Sniff, each get
                        // their own plot keyed by internal name rather than by channel type. Add
                        // throws if two such channels in one component share an internal name.
                        if ((channel.ChannelType == SolmeLix.Utils.ChannelTypes.PlaceHolder && component.Source == FileReader.Shpf.Enums.ComponentSource.System && component.Type != (int)SolmeLix.Components.EvrelixComponentTypes.IV)
                            || (channel.ChannelType == SolmeLix.Utils.ChannelTypes.AbortMarker && component.Source == FileReader.Shpf.Enums.ComponentSource.System && (component.Type != (int)SolmeLix.Components.EvrelixComponentTypes.IV && component.Type != (int)SolmeLix.Components.EvrelixComponentTypes.Sniff)))
                        {
                            channelTypesToSubplotGuid.Add(channel.InternalName, new List<Guid> { channel.Guid });
                        }
                        else
                        {
                            // AeriScope channels whose names are in the listed set stay out of the
                            // line charts. Every other channel is grouped under the string form of
                            // its channel type.
                            if (!(component.Source == FileReader.Shpf.Enums.ComponentSource.AeriScope && channel.Name is "Ventilation" or "Tidal Volume" or "Angular Velocity" or "Calibration Progress" or "Breathing Cycle" or "Ambient Pressure" or "Flow Sensor Temperature" or "Oxygen Sensor Humidity"))
                            {
                                var internalName = channelTypesHelper.ToString(channel.ChannelType);

                                // TryAdd creates the list the first time a type is seen. On a
                                // repeat it fails and the guid joins the existing list, so two
                                // channels of the same type give one plot listing both guids.
                                if (!channelTypesToSubplotGuid.TryAdd(internalName, new List<Guid> { channel.Guid }))
                                {
                                    channelTypesToSubplotGuid[internalName].Add(channel.Guid);
                                }
                            }
                        }
                        // AeriScope channels outside the same name set also feed the biomechanical
                        // plot, so they appear both there and in a line chart.
                        if (component.Source == FileReader.Shpf.Enums.ComponentSource.AeriScope)
                        {
                            if (!(channel.Name is "Ventilation" or "Tidal Volume" or "Angular Velocity" or "Calibration Progress" or "Breathing Cycle" or "Ambient Pressure" or "Flow Sensor Temperature" or "Oxygen Sensor Humidity"))
                            {
                                biomechanicalChannelGuids.Add(channel.Guid);
                            }
                        }
                        // For IV system components, if any channel's internal name contains
                        // "Calibrate", only those channels feed the IV plot; otherwise
                        // abort-marker channels do. The Any check scans all channels, displayed or
                        // not, and is repeated for each displayed channel.
                        if (component.Source == FileReader.Shpf.Enums.ComponentSource.System && component.Type == (int)SolmeLix.Components.EvrelixComponentTypes.IV)
                        {
                            if (component.Channels.Any(chan => chan.InternalName.Contains("Calibrate")))
                            {
                                if (channel.InternalName.Contains("Calibrate"))
                                {
                                    ivChannelGuids.Add(channel.Guid);
                                }
                            }
                            else if (channel.ChannelType == SolmeLix.Utils.ChannelTypes.AbortMarker)
                            {
                                ivChannelGuids.Add(channel.Guid);
                            }
                        }
                    }
                }

                // ChannelTypesToSubplotGuid to plots
                foreach ((string plotTitle, List<Guid> guids) in channelTypesToSubplotGuid)
                {
                    // Each group becomes a line chart with a fresh id, titled by its key, with
                    // marker names shown.
                    MasterBridgePlot plot = new MasterBridgePlot
                    {
                        PlotId = Guid.NewGuid(),
                        PlotTitle = plotTitle,
                        Type = global::Plotter.Enums.PlotType.LineChart,
                        MarkerNamesVisibility = true,
                    };
                    foreach (Guid guid in guids)
                    {
                        // Each of the group's channels is marked visible; TryAdd leaves a repeated
                        // guid in place rather than throwing.
                        plot.ChannelGuidVisibility.TryAdd(guid, true);
                    }
                    subplots.Add(plot);
                }

                // Group the subplots into a stacked plot
                var stackedPlot = new MasterBridgeStackedPlot();
                // Only the line charts built so far are stacked; the biomechanical and IV plots
                // are added to subplots afterwards and stand alone. A component with no line
                // charts yields no stacked plot.
                foreach (var subplot in subplots)
                {
                    stackedPlot.InnerPlotGuids.Add(subplot.PlotId);
                }
                if (stackedPlot.InnerPlotGuids.Count > 0) stackedSubplots.Add(stackedPlot);

                // Check for bimomechanical
                bool addSingleBiomechanicalPlot = false;
                var biomechanicalPlot = new MasterBridgePlot
                {
                    PlotId = Guid.NewGuid(),
                    Type = global::Plotter.Enums.PlotType.Biomechanical,
                    MarkerNamesVisibility = false
                };

                // The biomechanical plot is kept only if at least one guid was added to it.
                foreach (Guid guid in biomechanicalChannelGuids)
                {
                    biomechanicalPlot.ChannelGuidVisibility.Add(guid, true);
                    addSingleBiomechanicalPlot = true;
                }
                if (addSingleBiomechanicalPlot)
                {
                    subplots.Add(biomechanicalPlot);
                }

                //check IV
                bool addSingleIVPlot = false;
                var ivPlot = new MasterBridgePlot
                {
                    PlotId = Guid.NewGuid(),
                    Type = global::Plotter.Enums.PlotType.IV,
                    MarkerNamesVisibility = false,
                };

                foreach (Guid guid in ivChannelGuids)
                {
                    ivPlot.ChannelGuidVisibility.Add(guid, true);
                    // The IV plot is kept only once its visibility map reaches exactly 16 entries.
                    // For example, 15 guids drop it, 16 keep it, and 20 also keep it because the
                    // flag stays set after reaching 16.
                    if (ivPlot.ChannelGuidVisibility.Count == 16) addSingleIVPlot = true;
                }
                if (addSingleIVPlot)
                {
                    subplots.Add(ivPlot);
                }

                // For this component, the line charts are appended first, then the biomechanical
                // plot, then the IV plot, before the next component is processed.
                configuration.Plots.AddRange(subplots);
                configuration.StackedPlots.AddRange(stackedSubplots);
            }

            // Applied once, after every component has been processed.
            configuration.UpperXAxisVisibility = collectionTime;
            configuration.LowerXAxisVisibility = 0;
            configuration.IsAutoScale = true;

            return configuration;
        }

        /// <summary>
        /// Informs the supplied trial builder with this instance's plot configuration 
        /// </summary>
        /// <param name="trial"></param>
        public void InformTrial(MasterBridgeTrial.TrialBuilder trial)
        {
            // Reads CurrentPlotConfiguration at call time, so call this after the last change that
            // should go into the trial.
            trial.PlotConfigurationFile = CurrentPlotConfiguration;
        }
    }
}
