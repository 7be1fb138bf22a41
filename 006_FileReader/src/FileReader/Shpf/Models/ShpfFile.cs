/*
 * Represents a whole file as immutable file-level metadata plus its single FileTrial. Version,
 * processor and software values come from the metadata, while the data stream and disposal are
 * handed to the trial. The nested ShpfFileBuidler fills the metadata through the decorated builder
 * interface and the trial through SetTrial, and BuildImmutable builds both parts.
 */
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models.FileData;


namespace FileReader.Shpf.Models
{
    public readonly struct ShpfFile : FileReader.Interface.IFile
    {

        private ShpfMetaData _data { get; }

        public FileTrial Trial { get; }
        public IFileTrial FileTrial => Trial;

        public long ShpfVersion => _data.ShpfVersion;

        public ProcessorType ProcessorType => _data.ProcessorType;

        public EvrelixApplication Software => _data.Software;

        public long SoftwareVersion => _data.SoftwareVersion;

        public IDataStream GetDataStream()
        {
            return Trial.DataStream;
        }

        public ShpfFile(ShpfMetaData metaData, FileTrial trial)
        {
            _data = metaData;
            Trial = trial;
        }


        public void Dispose()
        {
            Trial.Dispose();
        }


        public class ShpfFileBuidler : OptInFileDecorator
        {
            private ShpfMetaData.ShpfMetaDataBuilder _dataBuilder = new ShpfMetaData.ShpfMetaDataBuilder();
            public FileTrial.TrialBuilder trialBuilder = new FileTrial.TrialBuilder();
            /// <summary>
            /// The informer writes into the existing trialBuilder instead of replacing it, so every
            /// SetTrial call feeds values into the same builder.
            /// </summary>
            public override void SetTrial(IShpfInformer<IShpfTrialBuilder> trial)
            {
                trial.InformationTransfer(trialBuilder);
            }

            protected override IShpfFileBuilder DecoratedShpfMetaDataBuidler
            {
                get
                {
                    return _dataBuilder;
                }
            }

            /// <summary>
            /// Each call builds fresh metadata and a fresh trial from the builders' current state.
            /// </summary>
            public ShpfFile BuildImmutable()
            {
                return new ShpfFile(
                    _dataBuilder.BuildImmutable(),
                    trialBuilder.Build());
            }
        }

    }
}
