/*
 * Imports trials from a file into the file-management database. ImportTrialAsync checks that the
 * file exists and opens a fresh database context. It picks an import transaction by file
 * extension, runs it, adds the returned trials to the context and saves them before committing the
 * transaction.
 */
using System.IO;
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Importers;
using Evrelix.FileManager.FileManagement.Model;
using Evrelix.FileManager.RepoManagement;

namespace Plot_and_Store.Service.Import
{
    public class ImportTrialService
    {
        private readonly RepositoryManager _repoManager;
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        public ImportTrialService(RepositoryManager repoManager, IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _repoManager = repoManager;
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Imports every trial in a .evrelix or .shpf file. Other extensions throw.
        /// </summary>
        public async Task<IEnumerable<Trial>> ImportTrialAsync(string importFilePath)
        {
            if (!File.Exists(importFilePath))
            {
                throw new InvalidOperationException($"The file '{importFilePath}' does not exist.");
            }

            // Both the context and the transaction are disposed when the method returns; the
            // transaction, declared second, is disposed first.
            using var context = _contextFactory.CreateDbContext();
            using var importTransaction = GetImportTransaction(context, new FileInfo(importFilePath));
            var importedTrialResults = await importTransaction.ExecuteAsync();
            await context.Trials.AddRangeAsync(importedTrialResults);

            await context.SaveChangesAsync();

            // Commit runs only after the save succeeds, so a failed save leaves the transaction
            // uncommitted when it is disposed.
            importTransaction.Commit();

            return importedTrialResults;
        }

        private ITransaction<IEnumerable<Trial>> GetImportTransaction(FileManagementContext context,
            FileInfo importFile)
        {
            var filepath = importFile.FullName;

            // The match is case-sensitive, so a file ending in .SHPF throws like an unknown type.
            return importFile.Extension switch
            {
                ".evrelix" => new DotEvrelixImportTransaction(context, filepath, _repoManager),
                ".shpf" => new ShpfImportTransaction(context, filepath, _repoManager),
                _ => throw new InvalidOperationException($"Cannot import file of type '{importFile.Extension}'")
            };
        }
    }
}
