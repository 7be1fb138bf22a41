/*
 * Connects each producer's PlotConfigurationChanged event to the manager's
 * OnRequestNewPlotConfiguration, and connects the manager's PlotConfigurationChanged event to each
 * consumer's handler. A producer's request therefore reaches every consumer through the manager.
 * Unsubscribe detaches the producer handlers only.
 */
namespace EldaDex.Events.PlotConfiguration
{
    public class PlotConfigurationSubscriptionManager
    {
        private readonly PlotConfigurationManager _plotConfigurationManager;

        private readonly List<IRaisePlotConfigurationEvents> _producers = new List<IRaisePlotConfigurationEvents>();
        private readonly List<IHandlePlotConfigurationChanged> _consumers = new List<IHandlePlotConfigurationChanged>();
        public PlotConfigurationSubscriptionManager(PlotConfigurationManager configurationManager)
        {
            _plotConfigurationManager = configurationManager;
        }
        public void AddProducer(IRaisePlotConfigurationEvents producer)
        {
            _producers.Add(producer);
            // Adding the same producer twice subscribes it twice, so each of its events would set
            // the configuration twice.
            producer.PlotConfigurationChanged += _plotConfigurationManager.OnRequestNewPlotConfiguration;
        }
        public void AddConsumer(IHandlePlotConfigurationChanged consumer)
        {
            _consumers.Add(consumer);
            _plotConfigurationManager.PlotConfigurationChanged += consumer.OnPlotConfigurationChanged;
        }

        public void Unsubscribe()
        {
            foreach (var producer in _producers)
            {
                producer.PlotConfigurationChanged -= _plotConfigurationManager.OnRequestNewPlotConfiguration;
            }
        }
    }
}
