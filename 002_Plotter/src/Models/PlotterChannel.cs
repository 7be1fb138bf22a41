/*
 * Selectable channel descriptor. Everything except DisplayChannel and IsSelected is fixed at
 * construction. The copy constructor builds an independent instance from any IPlotterChannel, so
 * later selection changes on the copy do not touch the source.
 */
using IxdaVik.BaseClasses;

using Plotter.Model;

using System;

namespace Plotter.Models
{
    public class PlotterChannel : PropertyChangedBase, IPlotterChannel
    {
        public PlotterChannel(Guid guid, string internalName, string name, double rangeMin, double rangeMax, double sampleRate, string unit, string channelType, bool displayChannel, bool isSelected)
        {
            Guid = guid;
            InternalName = internalName;
            Name = name;
            RangeMin = rangeMin;
            RangeMax = rangeMax;
            SampleRate = sampleRate;
            Unit = unit;
            ChannelType = channelType;
            DisplayChannel = displayChannel;
            IsSelected = isSelected;
        }
        /// <summary>
        /// Copies each value, including the current selection state, from the given channel. The
        /// new object shares no state with the source afterwards.
        /// </summary>
        public PlotterChannel(IPlotterChannel channel)
        {
            Guid = channel.Guid;
            InternalName = channel.InternalName;
            Name = channel.Name;
            RangeMin = channel.RangeMin;
            RangeMax = channel.RangeMax;
            SampleRate = channel.SampleRate;
            Unit = channel.Unit;
            ChannelType = channel.ChannelType;
            DisplayChannel = channel.DisplayChannel;
            IsSelected = channel.IsSelected;
        }
        public Guid Guid { get; }
        public string InternalName { get; }
        public string Name { get; }
        public double RangeMin { get; }
        public double RangeMax { get; }
        public double SampleRate { get; }
        public string Unit { get; }
        public string ChannelType { get; }
        /// <summary>
        /// A plain auto-property that raises no change notification when set.
        /// </summary>
        public bool DisplayChannel { get; set; }

        /// <summary>
        /// Defaults to true, but both constructors overwrite it with the value they are given.
        /// </summary>
        private bool _isSelected = true;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Returns early when the value is unchanged, so setting the same value raises no
                // notification.
                if (_isSelected == value)
                {
                    return;
                }

                SetProperty(ref _isSelected, value);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
