/*
 * Connects consumers to a bridge's CollectionDataReady for one collection. When that collection
 * completes, it detaches every consumer and its own completion handler.
 */
using SolmeLix.Events;

namespace EldaDex.Events.DataReady;

class BridgeDataReadySubscriptionManager
{
	private IRaiseBridgeCollectionDataReady _producer;
	private readonly List<IHandleBridgeCollectionDataReady> _consumers = new();

	public BridgeDataReadySubscriptionManager(IRaiseBridgeCollectionDataReady producer)
	{
		_producer = producer;
		_producer.CollectionComplete += OnCollectionComplete;
	}

	public void AddConsumer(IHandleBridgeCollectionDataReady consumer)
	{
		_consumers.Add(consumer);
		_producer.CollectionDataReady += consumer.OnCollectionDataReady;
	}

	/// <summary>
	/// Afterwards the producer is null and the list is empty, so the instance is single-use; a
	/// later AddConsumer would throw a NullReferenceException.
	/// </summary>
	private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
	{
		_producer.CollectionComplete -= OnCollectionComplete;
		foreach(var consumer in _consumers)
		{
			_producer.CollectionDataReady -= consumer.OnCollectionDataReady;
		}

		_producer = null;
		_consumers.Clear();
	}
}
