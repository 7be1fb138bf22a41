using EldaDex.Models.Interfaces;
using EldaDex.FileManagement.EnumConverters;
using IxdaVik.BaseClasses;
using FileReader.EventMarker.Enums;
using FileReader.Interface;

namespace EldaDex.Models
{
    /// <summary>
    /// Represents an event marker in the application, which can be used to annotate specific points in time within a recording session.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <see cref="MasterBridgeEventMarker"/> instances can be created from existing event markers, either from other applications or from data files.
    /// They can also be created from scratch within the application.
    /// </para>
    /// <para>
    /// This class inherits from <see cref="PropertyChangedBase"/> to support data binding and property change notifications.
    /// </para>
    /// <para>
    /// The <see cref="Type"/> is converted to and from the plotter's event type using the <see cref="_eventTypeConverter"/> field.
    /// </para>
    /// </remarks>
    public class MasterBridgeEventMarker : PropertyChangedBase, IMasterBridgeEventMarker
    {
        /// <summary>
        /// Copies the values from the file marker; the channel sequence is kept by reference, not
        /// copied.
        /// </summary>
        public MasterBridgeEventMarker(IFileEventMarker eventMarker) : this(
            eventMarker.TimeStamp,
            eventMarker.EventId,
            eventMarker.Name,
            eventMarker.Label,
            eventMarker.Type,
            eventMarker.Description,
            eventMarker.Editable,
            eventMarker.IsHidden,
            eventMarker.IsGlobal,
            eventMarker.Color,
            eventMarker.Channels
        )
        { }

        public MasterBridgeEventMarker(global::Plotter.Model.IPlotterEventMarker eventMarker) : this(
            eventMarker.TimeStamp,
            eventMarker.EventId,
            eventMarker.Name,
            eventMarker.Label,
            _eventTypeConverter.ToEnum(eventMarker.Type),
            eventMarker.Description,
            eventMarker.Editable,
            eventMarker.IsHidden,
            eventMarker.IsGlobal,
            eventMarker.Color,
            eventMarker.Channels
        )
        { }

        /// <summary>
        /// A null id gets a new Guid, and null channels become an empty List, which
        /// ApplyGlobalChannels later relies on being a List.
        /// </summary>
        public MasterBridgeEventMarker(double timeStamp, Guid? eventId = null, string eventName = null, string label = null, EventType eventType = default, string description = null, bool editable = true, bool isHidden = false, bool isGlobal = true, string color = null, IEnumerable<Guid> channels = null)
        {
            TimeStamp = timeStamp;
            EventId = eventId ?? Guid.NewGuid();
            Name = eventName;
            Label = label;
            Type = eventType;
            Description = description;
            Editable = editable;
            IsHidden = isHidden;
            IsGlobal = isGlobal;
            Color = color;
            Channels = channels ?? new List<Guid>();
        }

        /// <summary>
        /// Read-only after construction; files, pairs, groups and the tree all refer to markers by
        /// this id.
        /// </summary>
        public Guid EventId { get; }

        // These fields need to have initial values
        #region initialization fields
        private double _timeStamp;
        private string _label;
        private bool _editable;
        private string _name;
        private EventType _type;
        private string _description;
        private bool _isSelected;
        private bool _isHidden;
        private bool _isGlobal;
        private string _color;
        private IEnumerable<Guid> _channels;

        private static readonly EventTypeConverter _eventTypeConverter = new EventTypeConverter();
        #endregion

        /// <summary>
        /// Rounded to 6 decimals (microseconds), so 1.23456789 is stored as 1.234568; repeated
        /// shifts during trimming stay at that precision.
        /// </summary>
        public double TimeStamp
        {
            get => _timeStamp;
            set
            {
                var rounded = Math.Round(value, 6);
                SetProperty(ref _timeStamp, rounded);
            }
        }

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public string Label { get => _label; set => SetProperty(ref _label, value); }

        public EventType Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// The plotter sees its own enum; the conversion runs in both directions on every access,
        /// and the stored value is the file enum.
        /// </summary>
        global::Plotter.Enums.EventType global::Plotter.Model.IPlotterEventMarker.Type { get => _eventTypeConverter.ToOther(Type); set => Type = _eventTypeConverter.ToEnum(value); }

        public string Description { get => _description; set => SetProperty(ref _description, value); }

        public bool Editable { get => _editable; set => SetProperty(ref _editable, value); }

        public bool IsHidden { get => _isHidden; set => SetProperty(ref _isHidden, value); }

        public bool IsGlobal { get => _isGlobal; set => SetProperty(ref _isGlobal, value); }

        /// <summary>
        /// Selection is UI state only; none of the constructors set it, so it always starts false.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        public string Color { get => _color; set => SetProperty(ref _color, value); }

        /// <summary>
        /// The whole sequence is replaced here, while ApplyGlobalChannels edits the existing list
        /// in place; edits made that way raise no change notification.
        /// </summary>
        public IEnumerable<Guid> Channels { get => _channels; set => SetProperty(ref _channels, value); }
    }

    /// <summary>
    /// A factory class for creating instances of <see cref="MasterBridgeEventMarker"/> and <see cref="MasterBridgeEventMarkerPair"/>.
    /// </summary>
    public class MasterBridgeEventMarkerFactory
    {
        /// <summary>
        /// The two counters are separate, so point labels and pair names are numbered
        /// independently.
        /// </summary>
        private readonly EldaDex.Events.EventMarkers.GeneralEventMarkerCounter _generalLabelCounter;
        private readonly EldaDex.Events.EventMarkers.GeneralEventMarkerCounter _eventMarkerPairCounter;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterBridgeEventMarkerFactory"/> class.
        /// </summary>
        /// <param name="generalEventCount">The starting count for general event markers.</param>
        /// <param name="pairEventCount">The starting count for event marker pairs.</param>
        public MasterBridgeEventMarkerFactory(int generalEventCount = 0, int pairEventCount = 0)
        {
            _generalLabelCounter = new EldaDex.Events.EventMarkers.GeneralEventMarkerCounter(generalEventCount);

            _eventMarkerPairCounter = new EldaDex.Events.EventMarkers.GeneralEventMarkerCounter(pairEventCount);
        }

        /// <summary>
        /// Creates a new instance of <see cref="MasterBridgeEventMarker"/> with the specified parameters.
        /// </summary>
        /// <param name="timeStamp">The timestamp of the event marker.</param>
        /// <param name="eventId">The unique identifier for the event marker.</param>
        /// <param name="eventName">The name of the event marker.</param>
        /// <param name="label">The label of the event marker.</param>
        /// <param name="eventType">The type of the event marker.</param>
        /// <param name="description">The description of the event marker.</param>
        /// <param name="editable">Indicates whether the event marker is editable.</param>
        /// <param name="isHidden">Indicates whether the event marker is hidden.</param>
        /// <param name="isGlobal">Indicates whether the event marker is global.</param>
        /// <param name="color">The color of the event marker.</param>
        /// <param name="channels">The channels associated with the event marker.</param>
        /// <returns>A new instance of <see cref="MasterBridgeEventMarker"/>.</returns>
        public MasterBridgeEventMarker GetMasterBridgeEventMarker(double timeStamp, Guid eventId, string eventName, string label, EventType eventType,
                                                                  string description, bool editable, bool isHidden, bool isGlobal, string color, IEnumerable<Guid> channels)
        {
            // Taken from the counter only when the name or the label is missing.
            string defaultLabel = eventName == null || label == null ? GetDefaultLabel(eventType) : null;

            MasterBridgeEventMarker eventMarker = new MasterBridgeEventMarker(
                timeStamp,
                eventId,
                eventName ?? defaultLabel,
                label ?? defaultLabel,
                eventType,
                description,
                editable,
                isHidden,
                isGlobal,
                color,
                channels ?? new List<Guid>()
            );

            return eventMarker;
        }
        /// <summary>
        /// Creates a new instance of <see cref="MasterBridgeEventMarkerPair"/> with the specified parameters.
        /// </summary>
        /// <param name="startMarkerGuid">The unique identifier for the start marker.</param>
        /// <param name="endMarkerGuid">The unique identifier for the end marker.</param>
        /// <param name="pairGuid">The unique identifier for the event marker pair.</param>
        /// <param name="pairName">The name of the event marker pair.</param>
        /// <param name="description">The description of the event marker pair.</param>
        /// <param name="isExpanded">If true, the event markers will be visible</param>
        /// <returns>A new instance of <see cref="MasterBridgeEventMarkerPair"/>.</returns>
        public MasterBridgeEventMarkerPair GetMasterBridgeEventMarkerPair(Guid? startMarkerGuid, Guid? endMarkerGuid, Guid? pairGuid, string pairName, string description, bool isExpanded = true)
        {
            // The counter advances even when a pairName is supplied.
            string defaultLabel = string.Format(EldaDex.Properties.Resources.Pair0, _eventMarkerPairCounter.GetCounter());

            MasterBridgeEventMarkerPair eventMarkerPair = new MasterBridgeEventMarkerPair(
                startMarkerGuid,
                endMarkerGuid,
                pairGuid,
                null,
                null,
                true
            )
            {
                Name = pairName ?? defaultLabel,
                Description = description,
                IsExpanded = isExpanded
            };

            return eventMarkerPair;
        }

        private string GetDefaultLabel(EventType eventType)
        {
            string defaultLabel;
            switch (eventType)
            {
                case EventType.Point:
                    defaultLabel = "E" + _generalLabelCounter.GetCounter().ToString();
                    break;

                default:
                    // Only point markers have a default label; any other type missing a name or
                    // label throws.
                    throw new NotImplementedException($"Cannot generate a default label for a {eventType} event marker");
            }
            return defaultLabel;
        }
    }
}
