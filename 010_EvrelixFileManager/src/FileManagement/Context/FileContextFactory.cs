using System;
using Evrelix.FileManager.Context;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.FileManagement.Context;

/// <summary>
/// This is the runtime implementation of the context factory; used to create database contexts
/// from the currently set context options.
/// </summary>
class FileContextFactory : IDynamicDbContextFactory<FileManagementContext>
{
    /// <summary>
    /// Null until SetContextOptions is called. Contexts created before then get null options.
    /// </summary>
    private DbContextOptions<FileManagementContext> _options;

    public event EventHandler ConnectionStringChanged;
    /// <summary>
    /// Subscribers are notified after the options are replaced, so contexts they create from the
    /// handler already use the new connection.
    /// </summary>
    public void SetContextOptions(DbContextOptions<FileManagementContext> options)
    {
        _options = options;
        ConnectionStringChanged?.Invoke(this, new EventArgs());
    }

    public FileManagementContext CreateDbContext()
    {
        return CreateDbContext(_options);
    }

    internal FileManagementContext CreateDbContext(DbContextOptions<FileManagementContext> options)
    {
        return new FileManagementContext(options);
    }
}
