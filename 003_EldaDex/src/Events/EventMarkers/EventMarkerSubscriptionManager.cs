/*
 * Connects producers' request events to one EventMarkerManager's handlers and the manager's change
 * events to consumers, remembering each so Unsubscribe can undo every hookup. A producer's request
 * thus reaches the manager, which changes its lists and raises events that every registered
 * consumer receives. Producers and consumers are kept in registration order and detached together
 * in one Unsubscribe call.
 */
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class EventMarkerSubscriptionManager
    {
        public EventMarkerSubscriptionManager(EventMarkerManager eventMarkerManager)
        {
            _eventMarkerManager = eventMarkerManager;
        }


        /// <summary>
        /// Registering the same producer twice subscribes every handler twice and stores it twice,
        /// so each request is handled twice; Unsubscribe removes both subscriptions because it
        /// walks both list entries.
        /// </summary>
        public void AddProducer(IRaiseEventMarkerEvents producer)
        {
            _producers.Add(producer);

            producer.RequestNewEventMarker += _eventMarkerManager.OnRequestNewEventMarker;
            producer.RequestDeleteEventMarker += _eventMarkerManager.OnRequestDeleteEventMarker;

            producer.RequestNewEventMarkerPair += _eventMarkerManager.OnRequestNewEventMarkerPair;
            producer.RequestDeleteEventMarkerPair += _eventMarkerManager.OnRequestDeleteEventMarkerPair;

            producer.RequestNewEventMarkerGroup += _eventMarkerManager.OnRequestNewEventMarkerGroup;
            producer.RequestDeleteEventMarkerGroup += _eventMarkerManager.OnRequestDeleteEventMarkerGroup;

            producer.RequestEventMarkerTreeStructureUpdate += _eventMarkerManager.OnRequestEventMarkerTreeStructureUpdate;
        }
        /// <summary>
        /// A consumer added after items already exist receives no earlier events, only changes
        /// raised from now on.
        /// </summary>
        public void AddConsumer(IHandleEventMarkersChanged consumer)
        {
            _consumers.Add(consumer);

            _eventMarkerManager.EventMarkersChanged += consumer.OnEventMarkersChanged;
            _eventMarkerManager.EventMarkerPairsChanged += consumer.OnEventMarkerPairsChanged;
            _eventMarkerManager.EventMarkerGroupsChanged += consumer.OnEventMarkerGroupsChanged;
            _eventMarkerManager.EventMarkerTreeStructureChanged += consumer.OnEventMarkerTreeStructureChanged;
        }

        /// <summary>
        /// Only hookups made through this instance are removed; the lists are then cleared, so a
        /// second call does nothing and the manager stays usable for new AddProducer or AddConsumer
        /// calls.
        /// </summary>
        public void Unsubscribe()
        {
            foreach (var producer in _producers)
            {
                producer.RequestNewEventMarker -= _eventMarkerManager.OnRequestNewEventMarker;
                producer.RequestDeleteEventMarker -= _eventMarkerManager.OnRequestDeleteEventMarker;

                producer.RequestNewEventMarkerPair -= _eventMarkerManager.OnRequestNewEventMarkerPair;
                producer.RequestDeleteEventMarkerPair -= _eventMarkerManager.OnRequestDeleteEventMarkerPair;

                producer.RequestNewEventMarkerGroup -= _eventMarkerManager.OnRequestNewEventMarkerGroup;
                producer.RequestDeleteEventMarkerGroup -= _eventMarkerManager.OnRequestDeleteEventMarkerGroup;

                producer.RequestEventMarkerTreeStructureUpdate -= _eventMarkerManager.OnRequestEventMarkerTreeStructureUpdate;
            }
            _producers.Clear();

            foreach (var consumer in _consumers)
            {
                _eventMarkerManager.EventMarkersChanged -= consumer.OnEventMarkersChanged;
                _eventMarkerManager.EventMarkerPairsChanged -= consumer.OnEventMarkerPairsChanged;
                _eventMarkerManager.EventMarkerGroupsChanged -= consumer.OnEventMarkerGroupsChanged;
                _eventMarkerManager.EventMarkerTreeStructureChanged -= consumer.OnEventMarkerTreeStructureChanged;
            }
            _consumers.Clear();
        }

        /// <summary>
        /// Every producer and consumer registered here is wired to this one manager.
        /// </summary>
        private readonly EventMarkerManager _eventMarkerManager;
        private readonly List<IRaiseEventMarkerEvents> _producers = new();
        private readonly List<IHandleEventMarkersChanged> _consumers = new();

    }
}
