/*
 * Find-or-create helpers over the file management context. Each one queries its set for a row that
 * matches the given key. When no row matches, it returns a newly constructed entity that is not
 * added to the context, so the caller decides whether it gets saved. The async and sync
 * application version lookups run the same query, and both also load the version's ShpfFiles.
 */
using Microsoft.EntityFrameworkCore;
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Other.Tags;
using FileReader.Shpf.Models.FileData;
using Evrelix.FileManager.FileManagement.Enums;
using Evrelix.FileManager.FileManagement.Context;

namespace Evrelix.FileManager.FileManagement.Extensions
{
    public static class FileManagementContextExtensions
    {
        /// <summary>
        /// Returns the matching tag in context if it exists, returns a new tag (not automatically added to the context) if no tag is returned.
        /// </summary>
        public static async Task<Tag> FindOrCreateTagAsync(this FileManagementContext context, TagType type, string name)
        {
            // FirstOrDefaultAsync tolerates duplicate type/name pairs and returns whichever
            // matching row the database yields first.
            var tag = await context.Tags.FirstOrDefaultAsync(t => t.Type == type && t.Name == name);
            tag ??= new Tag(type,name);
            return tag;
        }
        public static async Task<ApplicationVersion> FindOrCreateAppVersionAsync(this FileManagementContext context, ApplicationType type, string version)
        {
            // SingleOrDefaultAsync throws InvalidOperationException if more than one version has
            // this type and version string; the sync overload behaves the same way.
            var appVersion = await context.ApplicationVersions.Include(v => v.ShpfFiles).SingleOrDefaultAsync(v => v.ApplicationType == type && v.Version == version);
            appVersion ??= new ApplicationVersion(version, type);
            return appVersion;
        }   
        public static ApplicationVersion FindOrCreateAppVersion(this FileManagementContext context, ApplicationType type, string version)
        {
            var appVersion = context.ApplicationVersions.Include(v => v.ShpfFiles).SingleOrDefault(v => v.ApplicationType == type && v.Version == version);
            appVersion ??= new ApplicationVersion(version, type);
            return appVersion;
        }
    }
}
