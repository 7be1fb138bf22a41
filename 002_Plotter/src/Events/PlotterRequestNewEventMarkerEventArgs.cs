/*
 * Immutable request data for creating one event marker at a time stamp. Every field but the time
 * stamp is optional and gets a default value.
 */
using Plotter.Enums;
using System;
using System.Collections.Generic;

namespace Plotter.Events
{

    public class PlotterRequestNewEventMarkerEventArgs
    {
        public PlotterRequestNewEventMarkerEventArgs(
            double timeStamp,
            Guid? eventId = null,
            string eventName = null,
            string label = null,
            EventType eventType = EventType.General,
            string description = null,
            bool editable = true,
            bool isHidden = false,
            bool isGlobal = true,
            string color = null,
            IEnumerable<Guid> channels = null)
        {
            // A null EventId is stored as null. Unlike the group and pair requests, no new Guid is
            // generated here.
            EventId = eventId;
            TimeStamp = timeStamp;
            Name = eventName;
            Label = label;
            Type = eventType;
            Description = description;
            Editable = editable;
            IsHidden = isHidden;
            IsGlobal = isGlobal;
            Color = color;
            // A null channel list becomes an empty list, so readers can enumerate Channels without
            // a null check. A null Color is kept as null.
            Channels = channels ?? new List<Guid>();
        }

        public Guid? EventId { get; }
        public double TimeStamp { get; }
        public string Name { get; }
        public string Label { get; }
        public EventType Type { get; }
        public string Description { get; }
        public bool Editable { get; }
        public bool IsHidden { get; }
        public bool IsGlobal { get; }
        public string Color { get; }
        public IEnumerable<Guid> Channels { get; }

    }
}
