/*
 * Merges component informers that share a component Guid into one informer, and inside each
 * component merges channel informers that share a channel Guid. Inputs pass through
 * GuidComponentInformer or GuidChannelInformer wrappers into GuidBin instances, which create one
 * entry per new Guid and fold later matches into it. When a merged component informs a builder, it
 * replays every gathered component informer in the order they were added, then hands over its
 * merged channel informers. One AddingEntriesPolicy object is shared by the component bin and
 * every channel bin, so changing AllowNew affects both levels at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.GuidBuilders;


namespace WelviTix.FileRepository.Reader
{
    public class GuidComponentMerger
    {

        /// <summary>
        /// Read on every add rather than copied, so flipping AllowNew between calls changes how
        /// later calls treat unseen Guids.
        /// </summary>
        public class AddingEntriesPolicy
        {
            public bool AllowNew { get; set; } = true;
        }


        private class ComponentDbMap: IShpfInformer<IShpfComponentBuilder>
        {
            List<IShpfInformer<IShpfComponentBuilder>> components = new List<IShpfInformer<IShpfComponentBuilder>>();
            

            /// <summary>
            /// Keyed by channel Guid. For example, channels A and B from one informer and A again
            /// from another give two entries, where A holds two channel informers.
            /// </summary>
            public GuidBin<ChannelDbMap, GuidChannelInformer> existing;

            public ComponentDbMap(AddingEntriesPolicy policy) {
                this.existing = new GuidBin<ChannelDbMap, GuidChannelInformer>(comp => comp.Guid, () => new ChannelDbMap(), (bin, newData) => bin.AddGuidChannel(newData), policy);
            }

            public void AddGuidComponent(GuidComponentInformer newInformer, AddingEntriesPolicy entriesPolicy) {
                components.Add(newInformer.Informer);
                foreach (var chan in newInformer.Channels) 
                    this.existing.AddIdData(chan);
            }

            public void Inform(IShpfComponentBuilder value) {
                foreach (var comp in components) {
                    comp.Inform(value);  //needed for latest information
                } 
                value.SetChannelBuilders(this.existing.Members);
            }

        }



        private class ChannelDbMap: IShpfInformer<IShpfChannelBuilder>
        {
            List<IShpfInformer<IShpfChannelBuilder>> Channel { get; set; } = new List<IShpfInformer<IShpfChannelBuilder>> ();

            public void AddGuidChannel (GuidChannelInformer newInformer) {
                Channel.Add(newInformer.Informer);
            }

            public void Inform(IShpfChannelBuilder value) {
                foreach (var chan in Channel) {
                    chan.Inform(value);
                }
            }
        }



        /// <summary>
        /// Used to match entries of the same Guid
        /// </summary>
        private class GuidBin<Data, IdContaining>
        {
            /// <summary>
            /// Keeps first-seen order, which the dictionary does not guarantee, so callers
            /// enumerate merged entries in the order their Guids first arrived.
            /// </summary>
            public List<Data> Members { get; } = new List<Data>();

            private readonly AddingEntriesPolicy _entriesPolicy;

            public Dictionary<Guid, Data> IdMapToData { get; } = new Dictionary<Guid, Data>();

            private Func<IdContaining, Guid> _getId;
            private Func<Data> _createData;
            private Action<Data, IdContaining> _mergeData;

            public GuidBin(Func<IdContaining, Guid> getId, Func<Data> createData, Action<Data, IdContaining> updateData, AddingEntriesPolicy entriesPolicy) {
                this._getId = getId;
                this._createData = createData;
                this._mergeData = updateData;
                _entriesPolicy = entriesPolicy;
            }

            /// <summary>
            /// A Guid already present is always merged, even when AllowNew is false. An unseen Guid
            /// is dropped without notice in that case.
            /// </summary>
            public void AddIdData(IdContaining maybeNew) {
                Guid guid = _getId(maybeNew);
                if (!IdMapToData.ContainsKey(guid)) {
                    if (!_entriesPolicy.AllowNew)
                        return;
                    Data data = _createData();
                    IdMapToData.Add(guid, data);
                    Members.Add(data);
                }
                // Runs for both new and existing entries, so a fresh entry receives its first data
                // through the same merge path.
                _mergeData(IdMapToData[guid], maybeNew);
            }
        }

        private GuidBin<ComponentDbMap, GuidComponentInformer> _componentBin;

        /// <summary>
        /// Returns the live member list, so later adds on this merger also show up in a sequence
        /// obtained earlier.
        /// </summary>
        public IEnumerable<IShpfInformer<IShpfComponentBuilder>> Builders => _componentBin.Members;

        public AddingEntriesPolicy EntriesPolicy { get; } = new AddingEntriesPolicy();

        public GuidComponentMerger() {
            // EntriesPolicy is already set here because property initializers run before the
            // constructor body.
            _componentBin = new GuidBin<ComponentDbMap, GuidComponentInformer>(comp => comp.Guid, () => new ComponentDbMap(EntriesPolicy), (bin, newData) => bin.AddGuidComponent(newData, EntriesPolicy), EntriesPolicy);

        }

        public void AddGuidBuilders(IEnumerable<GuidComponentInformer> compBuilder) {
            foreach (var c in compBuilder) 
                this._componentBin.AddIdData(c);

        }

        public void AddCompBuilders(IEnumerable<IShpfInformer<IShpfComponentBuilder>> compBuilder) {
            AddGuidBuilders(compBuilder.SelectMany(cb => GuidComponentInformer.MakeGuidComponent(cb)));

        }


        /// <summary>
        /// Attaches each channel only to components that already hold a channel with the same Guid,
        /// and to every such component. It never creates an entry, so channels with unknown Guids
        /// are discarded regardless of AllowNew.
        /// </summary>
        public void AddToExistingChannels(IEnumerable<IShpfInformer<IShpfChannelBuilder>> chanBuilder) {
            foreach (var chan in chanBuilder.SelectMany(c => GuidChannelInformer.MakeGuidChannel(c))) {
                var maps = _componentBin.Members.Select(m => m.existing.IdMapToData);
                foreach (var cb in maps.Where(map => map.ContainsKey(chan.Guid))) {
                    cb[chan.Guid].AddGuidChannel(chan);
                }
            }
        }

        /// <summary>
        /// Uses a fresh merger per call, so groupings from separate calls never mix.
        /// </summary>
        public static IEnumerable<IShpfInformer<IShpfComponentBuilder>> GroupById(IEnumerable<IShpfInformer<IShpfComponentBuilder>> componentInformers) {
            var bin = new GuidComponentMerger();
            bin.AddCompBuilders(componentInformers);
            return bin.Builders;
        }

    }
}
