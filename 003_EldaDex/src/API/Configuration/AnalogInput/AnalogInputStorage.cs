/*
 * Saves and loads the analog input configuration as a JSON file at one path. Write wraps the
 * configuration in the versioned writer model, so each object carries a Version. Read registers
 * both read converters, so the top object and every channel inside it go through version dispatch.
 * On any read failure the reader returns a new, empty configuration instead of throwing.
 */
using EldaDex.API.AnalogInputs;
using EldaDex.API.Configuration.AnalogInput.ReaderModels;
using EldaDex.API.Configuration.AnalogInput.WriterModels;
using EldaDex.API.Configuration.Json;
using EldaDex.Utility;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace EldaDex.API.Configuration.AnalogInput
{
    public class AnalogInputStorage
    {
        private const bool USE_INDENTED_FORMATTING = true;

        private readonly string _filePath;
        public AnalogInputStorage(string filePath)
        {
            _filePath = filePath;
        }

        public void Write(AnalogInputConfiguration analogInputConfiguration)
        {
            var writer = new Utf8JsonFileWriter<WriterAnalogInputConfiguration>(_filePath, useIndentedFormatting: USE_INDENTED_FORMATTING);
            writer.Write(new WriterAnalogInputConfiguration(analogInputConfiguration));
        }

        public AnalogInputConfiguration Read()
        {
            var serializationOptions = new JsonSerializerOptions();
            // Both converters are needed because the configuration converter's nested list
            // deserialization finds the channel converter in these same options.
            serializationOptions.Converters.Add(new AnalogInputChannelJsonConverter());
            serializationOptions.Converters.Add(new AnalogInputConfigurationJsonConverter());

            var logger = DebugLog.LoggerFactory.CreateLogger<Utf8JsonFileReader<AnalogInputConfiguration>>();
            var reader = new Utf8JsonFileReader<AnalogInputConfiguration>(logger, _filePath, serializationOptions);
            return reader.Read();
        }
    }
}
