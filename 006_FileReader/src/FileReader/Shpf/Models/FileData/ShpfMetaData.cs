using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Models.FileData;

/// <summary>
/// The file-level values of a shpf file: its format version and the software that wrote it.
/// </summary>
public readonly struct ShpfMetaData
{
    public ShpfMetaData(long shpfVersion, ProcessorType processorType, EvrelixApplication software, long softwareVersion)
    {
        ShpfVersion = shpfVersion;
        ProcessorType = processorType;
        Software = software;
        SoftwareVersion = softwareVersion;
    }

    public long ShpfVersion { get; }
    public ProcessorType ProcessorType { get; }
    public EvrelixApplication Software { get; }
    public long SoftwareVersion { get; }

    /// <summary>
    /// Collects the file-level values; the trial is built by whoever decorates this builder.
    /// </summary>
    public class ShpfMetaDataBuilder : IShpfFileBuilder
    {
        public ProcessorType ProcessorType { get; set; }
        public EvrelixApplication Software { get; set; }
        public long SoftwareVersion { get; set; }
        public long ShpfVersion { get; set; }

        public void SetTrial(IShpfInformer<IShpfTrialBuilder> trial)
        {
        }

        public ShpfMetaData BuildImmutable()
        {
            return new ShpfMetaData(ShpfVersion, ProcessorType, Software, SoftwareVersion);
        }
    }
}
