/*
 * Connects producers of metrics-table request events to the shared MetricsTableManager, and
 * connects the manager's changed events to consumers. Requests flow from producers into the
 * manager, which edits its lists and then notifies consumers. Every producer and consumer is
 * remembered so that Unsubscribe can detach exactly the handlers attached here.
 */
using System.Collections.Generic;
using EldaDex.Events.MetricsTable;

namespace EldaDex.Events.MetricsTable;

public class MetricsTableSubscriptionManager
{
    private readonly MetricsTableManager _metricsTableManager;
    
    private readonly List<IRaiseMetricsTableEvents> _producers = new();
    private readonly List<IHandleMetricsTableChanged> _consumers = new();

    public MetricsTableSubscriptionManager(MetricsTableManager metricsTableManager)
    {
        _metricsTableManager = metricsTableManager;
    }
    
    /// <summary>
    /// Adding the same producer twice attaches its handlers twice, so each of its requests reaches
    /// the manager twice. The list also holds that producer twice, so Unsubscribe still detaches
    /// both attachments.
    /// </summary>
    public void AddProducer(IRaiseMetricsTableEvents producer)
    {
        _producers.Add(producer);

        producer.RequestNewMetricsTableRow += _metricsTableManager.OnRequestNewMetricsTableRow;
        producer.RequestDeleteMetricsTableRow += _metricsTableManager.OnRequestDeleteMetricsTableRow;
        
        producer.RequestNewMetricsTableColumn += _metricsTableManager.OnRequestNewMetricsTableColumn;
        producer.RequestDeleteMetricsTableColumn += _metricsTableManager.OnRequestDeleteMetricsTableColumn;
    }
    
    /// <summary>
    /// A consumer added after a trial has been loaded does not see the add events that were already
    /// raised.
    /// </summary>
    public void AddConsumer(IHandleMetricsTableChanged consumer)
    {
        _consumers.Add(consumer);

        _metricsTableManager.MetricsTableRowsChanged += consumer.OnMetricsTableRowChanged;
        _metricsTableManager.MetricsTableColumnsChanged += consumer.OnMetricsTableColumnChanged;
    }
    
    /// <summary>
    /// After detaching, both lists are cleared, so a second call does nothing and new producers and
    /// consumers can be added again.
    /// </summary>
    public void Unsubscribe()
    {
        foreach (var producer in _producers)
        {
            producer.RequestNewMetricsTableRow -= _metricsTableManager.OnRequestNewMetricsTableRow;
            producer.RequestDeleteMetricsTableRow -= _metricsTableManager.OnRequestDeleteMetricsTableRow;
            
            producer.RequestNewMetricsTableColumn -= _metricsTableManager.OnRequestNewMetricsTableColumn;
            producer.RequestDeleteMetricsTableColumn -= _metricsTableManager.OnRequestDeleteMetricsTableColumn;
        }
        
        _producers.Clear();

        foreach (var consumer in _consumers)
        {
            _metricsTableManager.MetricsTableRowsChanged -= consumer.OnMetricsTableRowChanged;
            _metricsTableManager.MetricsTableColumnsChanged -= consumer.OnMetricsTableColumnChanged;
        }
        
        _consumers.Clear();
    }
}
