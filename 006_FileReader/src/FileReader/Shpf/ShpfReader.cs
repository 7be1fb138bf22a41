using FileReader.Exceptions;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders;
using FileReader.Shpf.Files;
using System.Collections.Generic;

namespace FileReader.Shpf
{
    public class ShpfReader : IFileReader
    {
        private IFileReadingStream _stream;
        /// <summary>
        /// The format version is read as a long starting at this byte position.
        /// </summary>
        private const int SHPF_VERSION_START_BYTE = 32;

        /// <summary>
        /// Consdtructor to construct the specific ShpfReader from the Stream.
        /// </summary>
        /// <param name="stream"></param>

        public ShpfReader(IFileReadingStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Dipose for the ShpfReader
        /// </summary>
        public void Dispose()
        {
            _stream.Dispose();
        }

        /// <summary>
        /// Reading file Logic for ShpfReader.
        /// </summary>
        /// <param name="metadataonly"></param>
        /// <returns>Returns the file builder of the respective IFile read</returns>

        public IEnumerable<IShpfInformer<IShpfTrialBuilder>> ReadFile(bool metadataonly)
        {
            // A file of this format always gives exactly one trial informer.
            return new List<IShpfInformer<IShpfTrialBuilder>>()
            {
                ReadFileShpf(metadataonly)
            };
        }
        /// <summary>
        /// The type of file read by this reader.
        /// </summary>
        public TrialFileType FileType
        {
            get
            {
                return TrialFileType.SHPF;
            }
        }

        /// <summary>
        /// Method to read a Shpf file, returning a filebuilder.
        /// </summary>
        ///<param name="metadataonly">boolean value to determine if only the headers should be read and built.</param>
        public ShpfFileV7 ReadFileShpf(bool metadataonly)
        {
            // Metadata-only reads parse just the header parameters and skip the sample data.
            return (metadataonly)
                ? ReadFileHeaderOnlyShpf()
                : ReadFileShpf();
        }

        /// <summary>
        /// Method to read a Shpf file headers only, returning a filebuilder.
        /// </summary>
        public ShpfFileV7 ReadFileHeaderOnlyShpf()
        {
            var fileReader = GetFileReader();
            fileReader.ParseHeaderParemeter();
            return fileReader._fileBuilder;
        }

        /// <summary>
        /// Method to read a Shpf file, returning a filebuilder.
        /// </summary>
        public ShpfFileV7 ReadFileShpf()
        {
            var fileReader = GetFileReader();
            fileReader.ParseFile();
            return fileReader._fileBuilder;
        }

        /// <summary>
        /// Each call re-reads the version from the shared stream, so the stream must still be open
        /// and seekable.
        /// </summary>
        private BaseShpfFileReader GetFileReader()
        {
            long shpfFileVersion = this.ReadShpfVersion(_stream);
            // The cursor goes back to 0 because each versioned reader parses from the file start.
            _stream.SetCursorPosition(0);

            switch (shpfFileVersion)
            {
                // Versions 1 and 2 are recognised but rejected with UnsupportedVersionException,
                // while unknown numbers raise FileReadingException, so callers can tell the two
                // cases apart.
                case 1:
                case 2:
                    throw new UnsupportedVersionException($"Shpf file version '{shpfFileVersion}' not supported");

                case 3:
                    return new ShpfFileReaderV3(_stream);
                case 4:
                    return new ShpfFileReaderV4(_stream);
                case 5:
                    return new ShpfFileReaderV5(_stream);
                case 6:
                    return new ShpfFileReaderV6(_stream);
                case 7:
                    return new ShpfFileReaderV7(_stream);
                default:
                    throw new FileReadingException(_stream.FilePath, $"Unknown shpf file version: {shpfFileVersion}");
            }
        }
        private long ReadShpfVersion(IFileReadingStream stream)
        {
            // The file type is checked before the version bytes are trusted.
            BaseShpfFileReader.VerifyFileType(stream);
            stream.SetCursorPosition(SHPF_VERSION_START_BYTE);
            return stream.GetLong();
        }
    }
}
