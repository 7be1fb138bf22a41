/*
 * Eager-loading presets for trial queries. Each Include restarts from the trial, so ShpfFiles is
 * named once for every ThenInclude path that must be loaded.
 */
using Evrelix.FileManager.FileManagement.Model;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.FileManagement.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Loads channel transforms with their parameters, the component tree down to child
        /// components, each file's application version, generic files and tags.
        /// </summary>
        public static IQueryable<Trial> IncludeAllDependentModels(this IQueryable<Trial> self)
            => self.Include(t => t.ShpfFiles)
                    .ThenInclude(s => s.Channels)
                        .ThenInclude(c => c.DependentTransforms)
                            .ThenInclude(t => t.Parameters)
                .Include(t => t.ShpfFiles)
                    .ThenInclude(c => c.Components)
                        .ThenInclude(c => c.ChildComponents)
                .Include(t => t.ShpfFiles)
                    .ThenInclude(s => s.ApplicationVersion)
                .Include(t => t.GenericFiles)
                .Include(t => t.Tags);

        /// <summary>
        /// A lighter preset that loads only the files, plus the component of each channel.
        /// </summary>
        public static IQueryable<Trial> IncludeAllFiles(this IQueryable<Trial> self)
            => self.Include(t => t.ShpfFiles)
                    .ThenInclude(s => s.Channels)
                        .ThenInclude(c=>c.Component)
                .Include(t => t.GenericFiles);
    }
}
