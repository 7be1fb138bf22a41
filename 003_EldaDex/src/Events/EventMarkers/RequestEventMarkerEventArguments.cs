/*
 * Event argument types for requests to add event markers, marker groups and marker pairs, plus a
 * carrier for a set of marker ids. Each request type holds a sequence. Its single-item and
 * field-by-field constructors wrap one item into a one-element array, so handlers read the same
 * member either way.
 */
using EldaDex.FileManagement.EnumConverters;
using EldaDex.Models;
using Plotter.Enums;

namespace EldaDex.Events.EventMarkers;

public class RequestNewEventMarkerEventArgs : EventArgs
{
	public RequestNewEventMarkerEventArgs(MasterBridgeEventMarker marker)
		:this(new[] { marker })
	{
	}

	public RequestNewEventMarkerEventArgs(IEnumerable<MasterBridgeEventMarker> markers)
	{
		Markers = markers;
	}

	/// <summary>
	/// Builds one marker from loose values: the Plotter EventType is mapped by the static
	/// converter, and every other value passes through unchanged, nulls included.
	/// </summary>
	public RequestNewEventMarkerEventArgs(
		double timeStamp,
		Guid? eventId = null,
		string eventName = null,
		string label = null,
		EventType eventType = default,
		string description = null,
		bool editable = true,
		bool isHidden = false,
		bool isGlobal = true,
		string color = null,
		IEnumerable<Guid> channels = null)
		:this(new MasterBridgeEventMarker(timeStamp, eventId, eventName, label, _eventTypeConverter.ToEnum(eventType), description, editable, isHidden, isGlobal, color, channels))
	{
	}

	public IEnumerable<MasterBridgeEventMarker> Markers { get; }
	/// <summary>
	/// Valid only for exactly one marker: an empty sequence, or one with a second item, throws
	/// ArgumentException. Skip(1).Any() checks for a second item without counting the whole
	/// sequence.
	/// </summary>
	public Guid EventId
	{
		get
		{
			if(!Markers.Any() || Markers.Skip(1).Any())
			{
				throw new ArgumentException("Cannot get id, event has multiple markers");
			}
			return Markers.First().EventId;
		}
	}

	private static readonly EventTypeConverter _eventTypeConverter = new EventTypeConverter();
}

public class RequestNewEventMarkerGroupEventArgs : EventArgs
{
	/// <summary>
	/// A public field rather than a property, so handlers can replace the sequence.
	/// </summary>
	public IEnumerable<MasterBridgeEventMarkerGroup> Groups;

	public RequestNewEventMarkerGroupEventArgs(MasterBridgeEventMarkerGroup group)
		: this(new[] { group }) { }

	public RequestNewEventMarkerGroupEventArgs(IEnumerable<MasterBridgeEventMarkerGroup> groups)
	{
		Groups = groups;
	}

	/// <summary>
	/// A new group gets a fresh Guid, starts expanded and holds no marker ids.
	/// </summary>
	public RequestNewEventMarkerGroupEventArgs(string name)
		: this(Guid.NewGuid(), name, true, new List<Guid>()) { }

	public RequestNewEventMarkerGroupEventArgs(Guid groupGuid, string name, bool isExpanded, IEnumerable<Guid> markerIds) 
		: this(new MasterBridgeEventMarkerGroup(groupGuid, name, isExpanded, markerIds)) { }
}

public class RequestNewEventMarkerPairEventArgs : EventArgs
{
	public IEnumerable<MasterBridgeEventMarkerPair> Pairs;

	public RequestNewEventMarkerPairEventArgs(MasterBridgeEventMarkerPair pair)
		: this(new[] { pair }) { }

	public RequestNewEventMarkerPairEventArgs(IEnumerable<MasterBridgeEventMarkerPair> pairs)
	{
		Pairs = pairs;
	}

	/// <summary>
	/// The pair Guid, name and description default to null and are passed on as given.
	/// </summary>
	public RequestNewEventMarkerPairEventArgs(
		Guid startMarkerGuid,
		Guid endMarkerGuid,
		Guid? pairGuid = null,
		string name = null,
		string description = null,
		bool isExpanded = true)
		: this(new MasterBridgeEventMarkerPair(startMarkerGuid, endMarkerGuid, pairGuid, name, description, isExpanded)) { }
}

public class ThresholdTransformCompletedEventArgs : EventArgs
{
	/// <summary>
	/// Holds the id sequence exactly as passed to the constructor.
	/// </summary>
	public IEnumerable<Guid> MarkerIds { get; }
	public ThresholdTransformCompletedEventArgs(IEnumerable<Guid> markerIds)
	{
		MarkerIds = markerIds;
	}
}
