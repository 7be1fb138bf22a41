using FileReader.Hpf.Files;
using FileReader.Shpf.Builder.Interfaces;

namespace FileReader.Hpf
{
    /// <summary>
    /// Reads HPF files (cometa)
    /// </summary>
    public class HpfReader : IFileReader
    {
        private IFileReadingStream _stream;

        public HpfReader(IFileReadingStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// The reader owns the stream passed in and disposes it.
        /// </summary>
        public void Dispose()
        {
            _stream.Dispose();
        }

        public IEnumerable<IShpfInformer<IShpfTrialBuilder>> ReadFile(bool metadataonly)
        {
            // We are reading a zip - or, we could be.  The `V1` format was not zipped, but the the `V2` format is.
            // In these cases, what do we want to do if there is more that one set (header and data)?
            // Answer (2023.19.07)... get the first one - this is how the previous implementation handled
            // this logic - as a single item, rather than iterating through all options and returning unique
            // informers based on the set of data found.
            return new List<IShpfInformer<IShpfTrialBuilder>> { metadataonly ? ReadFileHeaderOnly(_stream) : ReadFile(_stream) };
        }

        public TrialFileType FileType { get { return TrialFileType.HPF; } }

        private IShpfInformer<IShpfTrialBuilder> ReadFile(IFileReadingStream stream)
        {
            var hpfFileReader = new HpfFileReader(stream);
            // The static check runs after construction but before parsing, so a wrong file type
            // fails before any data is parsed.
            HpfFileReader.VerifyFileType(stream);
            hpfFileReader.ParseFile();

            return hpfFileReader._fileBuilder;
        }

        private IShpfInformer<IShpfTrialBuilder> ReadFileHeaderOnly(IFileReadingStream stream)
        {
            // With metadataonly set to true, ReadFile always throws.
            throw new NotImplementedException();
        }
    }
}
