/*
 * Updates a trial's name and comments in the database and copies the saved values back onto its
 * DTO.
 */
using Evrelix.FileManager.Context;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;
using Plot_and_Store.Model.TrialSelection;

namespace Plot_and_Store.Service.TrialMetaData
{
    public class EditTrialService
    {
        private readonly IDynamicDbContextFactory<FileManagementContext> _contextFactory;

        public EditTrialService(IDynamicDbContextFactory<FileManagementContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task UpdateTrialAsync(TrialDto trial, string name, string comments)
        {
            using var context = _contextFactory.CreateDbContext();
            Trial dbTrial = await context.Trials.FindAsync(trial.TrialId);
            dbTrial.Name = name;
            dbTrial.Comments = comments;
            await context.SaveChangesAsync();
            // The DTO is copied back only after the save completes, so a failed save leaves it
            // unchanged.
            trial.UpdateFromModel(dbTrial);
        }
    }
}
