using System;
using System.Collections.Generic;
using System.Linq;
using Evrelix.FileManager.FileManagement.Reader;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.DataStream;


namespace WelviTix.FileRepository.Reader
{
    /// <summary>
    /// Builds one trial from several trial informers, applied in the order added: later informers
    /// overwrite the values of earlier ones, components and channels sharing a Guid are merged, and
    /// the data streams of all informers are read together as one stream.
    /// </summary>
    public class BuildOnBuilder : IShpfInformer<IShpfTrialBuilder>
    {
        private readonly List<(IShpfInformer<IShpfTrialBuilder> informer, bool acceptNewComponents)> _informers = new();
        private bool _acceptNewComponents = true;

        /// <summary>
        /// Applies to the informers added after the call: with false, their components and
        /// channels only add to those already known.
        /// </summary>
        public void AcceptNewComponents(bool accept) => _acceptNewComponents = accept;

        public void AddInformer(IShpfInformer<IShpfTrialBuilder> informer) => _informers.Add((informer, _acceptNewComponents));

        public void AddInformers(IEnumerable<IShpfInformer<IShpfTrialBuilder>> informers)
        {
            foreach (var informer in informers)
            {
                AddInformer(informer);
            }
        }

        public void Inform(IShpfTrialBuilder value)
        {
            var collector = new CollectingTrialDecorator(value);
            foreach (var (informer, acceptNewComponents) in _informers)
            {
                collector.Merger.EntriesPolicy.AllowNew = acceptNewComponents;
                informer.Inform(collector);
            }

            if (collector.DataStreams.Count > 0)
            {
                value.DataStream = new TrialShpfDataStream(collector.DataStreams);
            }
            value.SetComponents(collector.Merger.Builders.ToList());
        }

        private class CollectingTrialDecorator : OptInTrialDecorator
        {
            private readonly IShpfTrialBuilder _builder;

            public CollectingTrialDecorator(IShpfTrialBuilder builder)
            {
                _builder = builder;
            }

            public GuidComponentMerger Merger { get; } = new();
            public List<IDataStream> DataStreams { get; } = new();
            protected override IShpfTrialBuilder DecoratedTrialBuilder => _builder;

            public override IDataStream DataStream
            {
                set { if (value != null) DataStreams.Add(value); }
            }

            public override void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
            {
                Merger.AddCompBuilders(components);
            }
        }
    }
}
