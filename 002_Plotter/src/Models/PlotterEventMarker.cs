/*
 * Wraps an IPlotterEventMarker, forwards its properties and raises change notifications for the
 * UI. On construction the marker's color is adjusted to the current application theme. Its channel
 * list is copied into an observable collection, and every later edit to that collection is written
 * back to the wrapped marker. Most setters write straight into the wrapped object, so the wrapped
 * marker and this view stay in step.
 */
using IxdaVik.BaseClasses;

using Plotter.Enums;
using Plotter.Model;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Plotter.Models
{
    public class PlotterEventMarker : PropertyChangedBase, IPlotterEventMarker
    {
        /// <summary>
        /// The wrapped marker. It holds all state this class exposes except the observable Channels
        /// collection.
        /// </summary>
        private IPlotterEventMarker _eventMarker;
        /// <summary>
        /// Tuple with first color representing the DarkMode color and second element is color for LightMode
        /// </summary>
        private readonly List<(string, string)> _colors = new List<(string, string)>
        {
            ("#FFFF6961", "#FF83201A"),
            ("#FFFFB480", "#FFC6511F"),
            ("#FFF8F38D", "#FFA16B0B"),
            ("#FF42D6A4", "#FF22775B"),
            ("#FF08CAD1", "#FF1E7275"),
            ("#FF59ADF6", "#FF094E88"),
            ("#FF9D94FF", "#FF49438C"),
            ("#FFC780E8", "#FF863580"),
        };
        /// <summary>
        /// The color is set before the channel collection is built and subscribed, and color writes
        /// inside SetEventMarkerColor raise no notification. Nothing can be listening during
        /// construction anyway.
        /// </summary>
        public PlotterEventMarker(IPlotterEventMarker eventMarker)
        {
            _eventMarker = eventMarker;
            SetEventMarkerColor();
            Channels = new ObservableCollection<Guid>(eventMarker.Channels);
            Channels.CollectionChanged += ChannelsCollectionChanged;
        }

        /// <summary>
        /// Reads the application's Theme resource, so it needs a running Application. A null color
        /// gets the first palette entry for the theme; any theme other than LightMode gets the dark
        /// color.
        /// </summary>
        private void SetEventMarkerColor()
        {
            var theme = (string)System.Windows.Application.Current.Resources["Theme"];
            // If no color is selected, initialize color
            if (_eventMarker.Color == null)
            {
                _eventMarker.Color = theme == "LightMode"
                    ? "#FF83201A"
                    : "#FFFF6961";
                return;
            }

            // Swaps a color to its partner in the other theme. For example, "#ffb480" in LightMode
            // uppercases to "#FFFFB480", matches the second pair's dark color and becomes
            // "#FFC6511F". Colors outside the palette stay unchanged. A swapped value cannot match
            // a later pair, because no dark color equals a light one.
            foreach (var color in _colors)
            {
                // If it is in LightMode and event marker color is a dark mode color,
                // switch to the light mode equivalent.
                if (_eventMarker.Color.ToUpperInvariant() == color.Item1
                    && theme == "LightMode")
                {
                    _eventMarker.Color = color.Item2;
                }
                // If it is in DarkMode and event marker color is a light mode color,
                // switch to the dark mode equivalent.
                else if (_eventMarker.Color.ToUpperInvariant() == color.Item2
                    && theme == "DarkMode")
                {
                    _eventMarker.Color = color.Item1;
                }
            }
        }

        /// <summary>
        /// On any add, remove or move, the whole collection is written back to the wrapped marker
        /// as a new array snapshot.
        /// </summary>
        private void ChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _eventMarker.Channels = Channels.ToArray();
        }

        public ObservableCollection<Guid> Channels { get; set; }
        /// <summary>
        /// These interface members read and write the wrapped marker directly; the observable
        /// Channels collection is not rebuilt from them.
        /// </summary>
        IEnumerable<Guid> IPlotterEventMarker.Channels
        {
            get => _eventMarker.Channels;
            set { _eventMarker.Channels = value; }
        }

        public Guid EventId => _eventMarker.EventId;
        public double TimeStamp
        {
            get => _eventMarker.TimeStamp;
            set
            {
                // Stored rounded to six decimals, for example 1.23456789 becomes 1.234568.
                // Notification is raised even when the rounded value is unchanged.
                _eventMarker.TimeStamp = Math.Round(value, 6);
                RaisePropertyChanged(nameof(TimeStamp));
            }
        }

        public string Name
        {
            get => _eventMarker.Name;
            set
            {
                _eventMarker.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
        public string Label
        {
            get => _eventMarker.Label;
            set
            {
                _eventMarker.Label = value;
                RaisePropertyChanged(nameof(Label));
            }
        }

        public EventType Type
        {
            get => _eventMarker.Type;
            set 
            {
                _eventMarker.Type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        public string Description 
        { 
            get => _eventMarker.Description;
            set 
            {
                _eventMarker.Description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public bool Editable 
        { 
            get => _eventMarker.Editable;
            set 
            {
                _eventMarker.Editable = value;
                RaisePropertyChanged(nameof(Editable));
            }
        }

        public bool IsHidden 
        { 
            get => _eventMarker.IsHidden;
            set 
            {
                _eventMarker.IsHidden = value;
                RaisePropertyChanged(nameof(IsHidden));
            }
        }

        public bool IsGlobal
        {
            get => _eventMarker.IsGlobal;
            set
            {
                _eventMarker.IsGlobal = value;
                RaisePropertyChanged(nameof(IsGlobal));
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises a notification only when the value actually
        /// changes.
        /// </summary>
        public bool IsSelected
        { 
            get => _eventMarker.IsSelected;
            set
            {
                if (_eventMarker.IsSelected != value)
                {
                    _eventMarker.IsSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public string Color
        {
            get => _eventMarker.Color;
            set
            {
                _eventMarker.Color = value;
                RaisePropertyChanged(nameof(Color));
            }
        }

    }
}
