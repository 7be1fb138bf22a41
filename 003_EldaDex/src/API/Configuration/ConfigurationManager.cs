/*
 * Creates the BaseMemory folder under the project's app-data directory and sets up the file-backed
 * stores for triggers and analog inputs inside it.
 */
using SolmeLix.LocalMemory.Configuration.Trigger;
using EldaDex.API.Configuration.AnalogInput;
using EldaDex.Utility;
using FileUtility.File_System;
using Microsoft.Extensions.Logging;
using System.IO;

namespace EldaDex.API.Configuration
{
    public class ConfigurationManager
    {
        internal ConfigurationManager(
            ProjectInformation projectInfo
        )
        {
            string baseMemoryAppDataDirectory = Path.Combine(projectInfo.AppDataDirectory,
                "BaseMemory");

            // The folder is created before the stores are built, so their later file opens do not
            // fail because the folder is missing.
            if (!Directory.Exists(baseMemoryAppDataDirectory)) Directory.CreateDirectory(baseMemoryAppDataDirectory);

            TriggerConfiguration = new TriggerStorage(Path.Combine(baseMemoryAppDataDirectory,
                "triggers.json"));
            AnalogInputStorage = new AnalogInputStorage(Path.Combine(baseMemoryAppDataDirectory,
                "analog-inputs.json"));
        }

        public TriggerStorage TriggerConfiguration { get; }
        public AnalogInputStorage AnalogInputStorage { get; }
    }
}
