/*
 * Turns one sensor description into the list of plot options offered for it. GetPlotOptions adds
 * line plots first, then a big-number option, then bar charts from RMS channels or otherwise from
 * analog channels, and finally a heatmap. Each stage is gated by a viability check on the sensor's
 * concrete type and its channel type strings. Every option goes through MakePlotOption, which
 * reorders a 16-channel set for the MAIZE sensor type before constructing a PlotOptionViewModel.
 * The class keeps no state beyond a constant, so calls are independent of each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Plot_and_Store.Model.Configuration;
using Plot_and_Store.Utility;
using Plotter.Enums;
using Plotter.Models;
namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
    public class PlotOptionsUtility
    {
        /// <summary>
        /// Substring matched against channel internal names to mark calibration channels, and
        /// appended to a type name to form a separate calibration group key.
        /// </summary>
        private const string CALIBRATION_STRING = "Calibrate";

        public ObservableCollection<PlotOptionViewModel> GetPlotOptions(AComponentDto sensor)
        {
            var ret = new ObservableCollection<PlotOptionViewModel>();

            foreach (var option in GetLinePlots(sensor))
            {
                ret.Add(option);
            }
            if (GetBigNumberViability(sensor))
            {
                var option = GetBigNumber(sensor);
                ret.Add(option);
            }
            // RMS and analog bar charts are exclusive: analog is tried only when the RMS check
            // fails.
            if (GetBarChartRMSViability(sensor))
            {
                foreach (var option in GetBarChart(sensor, "RMS"))
                {
                    ret.Add(option);
                }
            }
            else if (GetBarChartAnalogViability(sensor))
            {
                foreach (var option in GetBarChart(sensor, "ANALOG"))
                {
                    ret.Add(option);
                }
            }
            if (GetHeatmapViability(sensor))
            {
                var option = GetHeatmap(sensor);
                ret.Add(option);
            }
            return ret;
        }

        /// <summary>
        /// Two passes: the first groups enabled channels under a key, and the second collects, for
        /// each key, the enabled channels mapping to it and builds one selected line-plot option
        /// labelled with that key.
        /// </summary>
        private IEnumerable<PlotOptionViewModel> GetLinePlots(AComponentDto sensor)
        {
            var ret = new List<PlotOptionViewModel>();

            var plotTypes = new Dictionary<string, List<string>>();
            
            // Get all unique plot types, populate a dictionary, so we easily know
            // which Plots go together and which Channels they encapsulate
            foreach (var component in sensor.Channels)
            {
                // Disabled channels create no group.
                if (!component.IsEnabled) continue;
                // Special Case for IM EMG Plots
                if (component.Type.Contains("EMG") && !component.Type.Contains("RMS") && sensor is RfComponentDto && ((RfComponentDto)sensor).SensorType != (int)SENSOR_TYPE.MAIZE)
                {
                    // Non-RMS EMG channels on an RfComponentDto whose SensorType is not MAIZE each
                    // get their own group keyed by internal name, so each becomes a separate line
                    // plot.
                    plotTypes.Add(component.InternalName, new List<string>());
                    plotTypes[component.InternalName].Add(component.Name);
                    continue;
                }
                // Special case for Calibration
                else if(component.InternalName.Contains(CALIBRATION_STRING))
                {
                    // All calibration channels of one type share a single group, e.g. type X gives
                    // key XCalibrate; later channels of that type only hit the ContainsKey check.
                    if (!plotTypes.ContainsKey(component.Type + CALIBRATION_STRING))
                    {
                        plotTypes.Add(component.Type + CALIBRATION_STRING, new List<string>());
                        plotTypes[component.Type + CALIBRATION_STRING].Add(component.Name);
                    }
                    continue;
                }

                // Remaining channels group by their Type, with the first channel seen creating the
                // group.
                if (!plotTypes.ContainsKey(component.Type))
                {
                    plotTypes.Add(component.Type, new List<string>());
                    plotTypes[component.Type].Add(component.Name);
                }
            }

            foreach (var (type, _) in plotTypes)
            {
                // For a MAIZE sensor, a non-RMS EMG group is dropped whenever any RMS group is
                // also present.
                if (type.Contains("EMG") && !type.Contains("RMS") && (sensor as RfComponentDto)?.SensorType == (int)SENSOR_TYPE.MAIZE)
                {
                    //If there is an rms
                    if (plotTypes.Keys.Any(ct => ct.Contains("RMS")))
                    {
                        continue;
                    }
                }

                var activeChannelsInThisPlotType = new List<ChannelDto>();

                // Repeats the first pass's classification in the same order, so each channel lands
                // only in the group it produced there.
                foreach (var component in sensor.Channels)
                {
                    // Special Case for IM EMG Plots
                    if (component.Type.Contains("EMG") && !component.Type.Contains("RMS") && sensor is RfComponentDto && ((RfComponentDto)sensor).SensorType != (int)SENSOR_TYPE.MAIZE)
                    {
                        if (type == component.InternalName && component.IsEnabled)
                        {
                            activeChannelsInThisPlotType.Add(component);
                        }
                        continue;
                    }
                    else if (component.InternalName.Contains(CALIBRATION_STRING))
                    {
                        if (type == component.Type + CALIBRATION_STRING)
                        {
                            if (component.IsEnabled)
                            {
                                activeChannelsInThisPlotType.Add(component);
                            }
                        }
                        continue;

                    }

                    if (component.Type == type && !component.InternalName.Contains(CALIBRATION_STRING))
                    {
                        if (component.IsEnabled)
                        {
                            activeChannelsInThisPlotType.Add(component);
                        }
                    }
                }

                var option = MakePlotOption(sensor, activeChannelsInThisPlotType, type, PlotType.Line);

                ret.Add(option);
            }

            return ret;
        }

        bool GetBigNumberViability(AComponentDto sensor)
        {
            // Any BaseComponentDto qualifies; other sensors need at least one channel whose type
            // contains RMS.
            if (sensor is BaseComponentDto) return true;
            foreach (var channel in sensor.Channels)
            {
                if (channel.Type.Contains("RMS")) return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same rule as GetBigNumberViability.
        /// </summary>
        bool GetBarChartRMSViability(AComponentDto sensor)
        {
            if (sensor is BaseComponentDto) return true;
            foreach (var channel in sensor.Channels)
            {
                if (channel.Type.Contains("RMS")) return true;
            }
            return false;
        }

        bool GetBarChartAnalogViability(AComponentDto sensor)
        {
            foreach (var channel in sensor.Channels)
            {
                if (channel.Type.Contains("ANALOG")) return true;
            }
            return false;
        }

        bool GetHeatmapViability(AComponentDto sensor)
        {
            if (sensor is RfComponentDto rfComponent)
            {
                if (rfComponent.SensorType == (int)SENSOR_TYPE.MAIZE)
                {
                    // A heatmap needs a MAIZE RfComponentDto with exactly 16 channels whose type
                    // contains RMS.
                    if(rfComponent.Channels.Where(c => c.Type.Contains("RMS")).Count() == 16)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private PlotOptionViewModel GetBigNumber(AComponentDto sensor)
        {
            // For BaseComponentDto all channels are used, and the option starts selected only if
            // the lowest sample rate is at most 4000: rates 2000 and 8000 give a selected option,
            // while rates 5000 and 8000 leave it unselected.
            if (sensor is BaseComponentDto) return MakePlotOption(sensor, sensor.Channels, sensor.Name, PlotType.Number, sensor.Channels.Min(c => c.SampleRateDouble) <= 4000);
            return MakePlotOption(sensor,
                                  sensor.Channels.Where(c => c.Type.Contains("RMS")), 
                                  sensor.Name, 
                                  PlotType.Number, 
                                  true);
        }

        private IEnumerable<PlotOptionViewModel> GetBarChart(AComponentDto sensor, string channelType)
        {
            // BaseComponentDto sensors get one bar chart per exact channel type instead of the
            // calibration split below.
            if (sensor is BaseComponentDto) return GetLinkBarChartPlotOption(sensor, PlotType.BarChart);
            var ret = new System.Collections.Generic.List<PlotOptionViewModel>();

            // These are deferred LINQ queries, evaluated again by Any and by MakePlotOption.
            var calChannels = sensor.Channels.Where(c => c.Type.Contains(channelType) && c.InternalName.Contains(CALIBRATION_STRING));
            var nonCalChannels = sensor.Channels.Where(c => c.Type.Contains(channelType) && !c.InternalName.Contains(CALIBRATION_STRING));

            // Calibration and non-calibration channels of the requested type become separate bar
            // charts, and an empty group produces none.
            if(calChannels.Any()) ret.Add(MakePlotOption(sensor, calChannels, sensor.Name, PlotType.BarChart, true));
            if(nonCalChannels.Any()) ret.Add(MakePlotOption(sensor, nonCalChannels, sensor.Name, PlotType.BarChart, true));   
            return ret;
        }

        private IEnumerable<PlotOptionViewModel> GetLinkBarChartPlotOption(AComponentDto sensor, PlotType plotType)
        {
            var returnValue = new System.Collections.Generic.List<PlotOptionViewModel>();
            // Groups channels by exact Type while keeping their original order within each group.
            var dictionary = new Dictionary<string, List<ChannelDto>>();
            foreach (var channel in sensor.Channels)
            {
                if (dictionary.ContainsKey(channel.Type))
                {
                    dictionary[channel.Type].Add(channel);
                }
                else
                {
                    dictionary.Add(channel.Type, new List<ChannelDto>() { channel });
                }
            }
            foreach (var (_, value) in dictionary)
            {
                returnValue.Add(MakePlotOption(sensor, value, sensor.Name, plotType, true));
            }
            return returnValue;

        }

        private PlotOptionViewModel GetHeatmap(AComponentDto sensor)
        {
            // The heatmap relies on MakePlotOption's default isSelected of true.
            return MakePlotOption(sensor, 
                                  sensor.Channels.Where(c => c.Type.Contains("RMS")), 
                                  sensor.Name, 
                                  PlotType.Heatmap);
        }

        PlotOptionViewModel MakePlotOption(AComponentDto sensor, IEnumerable<ChannelDto> channels, string label, PlotType plotType, bool isSelected = true)
        {
            IEnumerable<ChannelDto> suppliedChannels;
            // Only a MAIZE RfComponentDto with exactly 16 channels is reordered; every other set
            // is passed through unchanged.
            if (sensor is RfComponentDto rfComponent && rfComponent.SensorType == (int)SENSOR_TYPE.MAIZE && channels.Count() == 16)
            {
                suppliedChannels = ConvertMaizeChannelsToCorrectOrder(channels);
            }
            else
                suppliedChannels = channels;
            // The object initializer runs after the constructor, so a true isSelected goes through
            // the IsSelected setter and its cascade over the new channels.
            return new PlotOptionViewModel(sensor.SensorGuid, suppliedChannels)
            {
                PlotOptionString = label,
                PlotType = plotType,
                IsSelected = isSelected
            };
        }

        /// <summary>
        /// Rebuilds an option from an IPreStreamPlotInfo, copying only the sensor, channel
        /// visibility, name and plot type.
        /// </summary>
        PlotOptionViewModel MakePlotOption(IPreStreamPlotInfo plotInfo, bool isSelected = true)
        {
            return new PlotOptionViewModel(plotInfo.SensorGuid, plotInfo.ChannelVisibility)
            {
                PlotOptionString = plotInfo.PlotName,
                PlotType = plotInfo.PlotType,
                IsSelected = isSelected
            };
        }

        /// <summary>
        /// Builds a new list by taking the input elements in a fixed index order (15, 8, 7, 0, 14,
        /// 9, 6, 1, 13, 10, 5, 2, 12, 11, 4, 3), which uses each of the 16 inputs exactly once; any
        /// other count is returned as a plain list copy.
        /// </summary>
        List<ChannelDto> ConvertMaizeChannelsToCorrectOrder(IEnumerable<ChannelDto> sortedChannels)
        {
            var ret = new List<ChannelDto>();
            if (sortedChannels.Count() == 16)
            {
                ret.Add(sortedChannels.ElementAt(15));//row1 
                ret.Add(sortedChannels.ElementAt(8));//column1
                ret.Add(sortedChannels.ElementAt(7));

                ret.Add(sortedChannels.ElementAt(0));//rows2
                ret.Add(sortedChannels.ElementAt(14));
                ret.Add(sortedChannels.ElementAt(9));
                ret.Add(sortedChannels.ElementAt(6));
                ret.Add(sortedChannels.ElementAt(1));

                ret.Add(sortedChannels.ElementAt(13));
                ret.Add(sortedChannels.ElementAt(10));
                ret.Add(sortedChannels.ElementAt(5));

                ret.Add(sortedChannels.ElementAt(2));

                ret.Add(sortedChannels.ElementAt(12));
                ret.Add(sortedChannels.ElementAt(11));
                ret.Add(sortedChannels.ElementAt(4));
                ret.Add(sortedChannels.ElementAt(3));
            }
            else
            {
                ret = sortedChannels.ToList();
            }
            return ret;
        }
    }
}
