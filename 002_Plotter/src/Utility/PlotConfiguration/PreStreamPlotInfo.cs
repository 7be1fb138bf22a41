/*
 * Holds one plot's pre-stream settings as a mutable copy of another IPreStreamPlotInfo. The copy
 * constructor copies the scalar values and builds new collections for thresholds and channel
 * visibility, so editing this instance's lists does not change the source's collections. The
 * explicit interface members expose the concrete collections through the interface's broader
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plotter.Models;

namespace Plotter.Utility.PlotConfiguration
{
    public class PreStreamPlotInfo : IPreStreamPlotInfo
    {
        public PreStreamPlotInfo(IPreStreamPlotInfo plot)
        {
            PlotType = plot.PlotType;
            SensorGuid = plot.SensorGuid;
            IsSelected = plot.IsSelected;
            PlotId = plot.PlotId;
            StackId = plot.StackId;
            IsInStack = plot.IsInStack;
            // ToList creates a new list, so the source's threshold sequence is not shared.
            YThresholds = plot.YThresholds.ToList();
            IsBarThresholdEnabled = plot.IsBarThresholdEnabled;
            YAxisMax = plot.YAxisMax;

            // A null ChannelVisibility on the source is treated as empty, which leaves this
            // instance's dictionary empty; keys cannot repeat because they come from a dictionary.
            foreach (var key in plot.ChannelVisibility ?? new Dictionary<string, bool>())
            {
                ChannelVisibility.Add(key.Key, key.Value);
            }
        }
        public Guid SensorGuid { get; set; }
        public Enums.PlotType PlotType { get; set; }
        public Guid PlotId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsBarThresholdEnabled { get; set; }
        public string PlotName { get; set; }
        public Dictionary<string, bool> ChannelVisibility { get; set; } = new Dictionary<string, bool>();
        public Guid StackId { get; set; } // Tells which stack this plot belongs to
        public bool IsInStack { get; set; } // Tells if this plot belongs to a stack or is a standalone plot
        public List<double> YThresholds { get; set; } = new List<double>();
        public double? YAxisMax { get; set; }

        // Explicitly implement the interface properties
        IEnumerable<double> IPreStreamPlotInfo.YThresholds => YThresholds;
        /// <summary>
        /// The interface sees the same Dictionary instance that the class property returns, so
        /// changes through either are visible through both.
        /// </summary>
        IDictionary<string, bool> IPreStreamPlotInfo.ChannelVisibility => ChannelVisibility;
    }
}
