/*
 * Produces RepoManagementContext instances that all share one options object, made by copying the
 * base options and then applying the caller's delegate, such as the SQLite connection setup. Each
 * call returns a new context, which the caller must dispose.
 */
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.RepoManagement.Context
{
    internal class RepoContextFactory : IDbContextFactory<RepoManagementContext>
    {
        private readonly DbContextOptions<RepoManagementContext> _options;

        public RepoContextFactory(DbContextOptions<RepoManagementContext> baseRepoContextOptions, Action<DbContextOptionsBuilder<RepoManagementContext>> applyOptions)
        {
            var optionsBuilder = new DbContextOptionsBuilder<RepoManagementContext>(baseRepoContextOptions);
            applyOptions(optionsBuilder);
            _options = optionsBuilder.Options;
        }

        public RepoManagementContext CreateDbContext()
        {
            return new RepoManagementContext(_options);
        }
    }
}
