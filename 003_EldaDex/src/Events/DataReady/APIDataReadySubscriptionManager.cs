/*
 * Attaches one data-ready handler to a pipeline for a single collection, detaches it when that
 * collection completes, then passes the completion on to the callback given at construction.
 */
using SolmeLix.Events;
using SolmeLix.Pipelines;

namespace EldaDex.Events.DataReady;

class ApiDataReadySubscriptionManager
{
	private readonly Pipeline _pipeline;
	private readonly EventHandler<CollectionCompleteEvent> _raiseCollectionComplete;
	private EventHandler<ComponentDataReadyEventArgs> _dataReadyEventHandler;

	public ApiDataReadySubscriptionManager(Pipeline pipeline, EventHandler<CollectionCompleteEvent> raiseCollectionComplete)
	{
		_pipeline = pipeline;
		_raiseCollectionComplete = raiseCollectionComplete;
	}

	/// <summary>
	/// Call once per collection: the field keeps only the latest handler, and that is the one
	/// removed on completion.
	/// </summary>
	public void SetConsumer(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
	{
		_dataReadyEventHandler = dataReadyEventHandler;
		_pipeline.CollectionDataReady += _dataReadyEventHandler;
		_pipeline.CollectionComplete += OnCollectionComplete;
	}

	private void OnCollectionComplete(object sender, CollectionCompleteEvent e)
	{
		// Both handlers are removed before the callback runs, so a collection started from the
		// callback does not reach the old handler.
		_pipeline.CollectionDataReady -= _dataReadyEventHandler;
		_pipeline.CollectionComplete -= OnCollectionComplete;

		_raiseCollectionComplete(this, e);
	}
}
