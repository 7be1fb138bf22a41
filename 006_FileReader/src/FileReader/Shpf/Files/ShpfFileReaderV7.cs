namespace FileReader.Shpf.Files
{
    /// <summary>
    /// Version 7, the layout the shpf writer writes; the base reader parses it as it is.
    /// </summary>
    internal class ShpfFileReaderV7 : BaseShpfFileReader
    {
        public ShpfFileReaderV7(IFileReadingStream stream)
            : base(stream)
        {
        }
    }
}
