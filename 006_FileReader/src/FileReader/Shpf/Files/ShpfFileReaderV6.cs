namespace FileReader.Shpf.Files
{
    /// <summary>
    /// Version 6 files share the version 7 layout, but their channel guids are not kept from one
    /// reading to the next, so each channel is given a guid derived from its sensor, position and
    /// type.
    /// </summary>
    internal class ShpfFileReaderV6 : BaseShpfFileReader
    {
        public ShpfFileReaderV6(IFileReadingStream stream)
            : base(stream)
        {
        }

        protected override void ParseParameters()
        {
            base.ParseParameters();
            _fileBuilder.AssignDeterministicGuidsToChannels();
        }
    }
}
