/*
 * Moves trials between the file management database and Evrelix archives, and hands single trials
 * to format exporters. The archive methods build a DotEvrelixExporter from the injected context
 * factory and repository manager. The overload taking a TrialProcessor also gives the exporter an
 * AdvancedTrialFileCopier carrying the application type and version. ExportTrialFromId loads a
 * trial through DbMasterBridgeTrialFactory, passes it with the file utility bridge to the given
 * Exporter, and disposes it afterwards.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Exporters;
using Evrelix.FileManager.RepoManagement;
using EldaDex.FileManagement;
using EldaDex.FileManagement.Shpf;
using EldaDex.FileManagement.Utility;
using EldaDex.Models;
using EldaDex.Utility;
using Microsoft.EntityFrameworkCore;
using Plot_and_Store.Service.Import;
using Plot_and_Store.Utility;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Service.Export
{
    public class TrialExportService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;
        private readonly RepositoryManager _repoManager;
        private readonly FileUtilityBridge _fileUtility;

        public TrialExportService(IDynamicDbContextFactory<FileManagementContext> contextFactory, RepositoryManager repoManager, FileUtilityBridge fileUtility)
        {
            _contextFactory = contextFactory;
            _repoManager = repoManager;
            _fileUtility = fileUtility;
        }

        public async Task ExportAllTrialsAsDotEvrelixAsync(string exportFilePath)
        {
            // This context is used only to read every trial id; the exporter receives the factory
            // itself.
            using var context = _contextFactory.CreateDbContext();
            int[] trialIds = await context.Trials.Select(t => t.TrialId).ToArrayAsync();

            var dotEvrelixExporter = new DotEvrelixExporter(_contextFactory, _repoManager);
            // The whole-database export uses NoCompression, while the per-trial exports below use
            // Optimal.
            await dotEvrelixExporter.ExportAsync(exportFilePath, trialIds, CompressionLevel.NoCompression);
        }

        public async Task ExportTrialAsDotEvrelixAsync(string exportFilePath, IEnumerable<int> trialIds)
        {
            var dotEvrelixExporter = new DotEvrelixExporter(_contextFactory, _repoManager);
            await dotEvrelixExporter.ExportAsync(exportFilePath, trialIds, CompressionLevel.Optimal);
        }

        public async Task ExportTrialAsDotEvrelixAsync(string exportFilePath, TrialProcessor trialProcessor, IEnumerable<int> trialIds)
        {
            var trialFileCopier = new AdvancedTrialFileCopier(_contextFactory, _repoManager,
                                                              trialProcessor, ApplicationType.TrignoAnalytics,
                                                              ApplicationConstants.AppVersionString);

            // Same as the overload above, except the exporter receives the file copier that
            // carries the trial processor.
            var dotEvrelixExporter = new DotEvrelixExporter(_contextFactory, _repoManager, trialFileCopier);
            await dotEvrelixExporter.ExportAsync(exportFilePath, trialIds, CompressionLevel.Optimal);
        }

        public async Task<int> ImportTrialAsync(string exportFilePath)
        {
            var svc = new ImportTrialService(_repoManager, _contextFactory);
            var trials = await svc.ImportTrialAsync(exportFilePath);
            // Only the first imported trial's id is returned; First throws if the import yields no
            // trials.
            return trials.First().TrialId;
        }

        public Task<MasterBridgeTrial> GetTrialFromId(int trialId)
        {
            return DbMasterBridgeTrialFactory.CreateInstanceAsync(_contextFactory, _repoManager, trialId);
        }

        public Task ExportTrial(
            string exportTo,
            Exporter export,
            MasterBridgeTrial trial
        )
        {
            // The export work is done by the passed Exporter; this service only supplies its file
            // utility bridge.
            return export.Export(exportTo, _fileUtility, trial);
        }

        public async Task ExportTrialFromId(
            string exportTo,
            Exporter export,
            int trialId
        )
        {
            // The loaded trial is disposed once the export finishes or throws.
            using var trial = await GetTrialFromId(trialId);
            await ExportTrial(exportTo, export, trial);
        }
    }
}
