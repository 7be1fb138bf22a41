using BrariRel.Migrations;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace BrariRel.Context
{
    /// <summary>
    /// BrariRel will not function without its own database, so
    /// the database configuration must be done manually before attempting to
    /// use the module.
    /// </summary>
    public static class DatabaseInfo
    {
        #region Database initializer variables
        /// <summary>
        /// The default path for storing the database when no other
        /// path is given during initialization. This path is inside
        /// BrariRel.dll's directory.
        /// </summary>
        public static string DefaultDatabasePath { get; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Calibrations.db");

        /// <summary>
        /// Stays null until InitializeDatabaseAsync runs; CalibrationContext reads it when it is
        /// configured.
        /// </summary>
        internal static string CalibrationDatabasePath { get; private set; } = null;

        private static bool _isInitialized = false;
        #endregion

        #region Database initializer methods
        /// <summary>
        /// Used to initialize the database at the default path:
        /// BrariRel.dll's directory + "Calibrations.db"
        /// </summary>
        /// <returns>An awaitable task for database initialization</returns>
        public static Task InitializeDatabaseAsync()
        {
            return InitializeDatabaseAsync(DefaultDatabasePath);
        }

        /// <summary>
        /// Used to initialize the database at the given path.
        /// </summary>
        /// <param name="databasePath">The custom path for the client-end database</param>
        public static async Task InitializeDatabaseAsync(string databasePath)
        {
            // Must be set before the context is created, because OnConfiguring reads it.
            CalibrationDatabasePath = databasePath;

            CalibrationContext context = new CalibrationContext();
            try
            {
                // Runs before MigrateAsync, so a database written by a newer version is moved
                // aside and a fresh one is created in its place.
                HandleFutureCalibrationDatabase(context);
                await context.Database.MigrateAsync();

                // Set only after migration succeeds; if migration throws, every later GetContext
                // call keeps throwing.
                _isInitialized = true;
            }
            finally
            {
                context?.Dispose();
            }
        }

        private static void HandleFutureCalibrationDatabase(DbContext context)
        {
            var knownMigrations = context.Database.GetMigrations();
            var appliedMigrations = context.Database.GetAppliedMigrations();
            // A migration applied to the file but absent from this assembly means the database was
            // written by a newer version.
            bool hasUnknownMigrations = appliedMigrations.Where(m => !knownMigrations.Contains(m)).Any();
            // The file is checked after opening the context; for a missing file the applied list
            // is empty, so no move happens.
            bool hasOldCalibrationDb = File.Exists(CalibrationDatabasePath);

            if (hasUnknownMigrations && hasOldCalibrationDb)
            {
                var dir = Path.GetDirectoryName(CalibrationDatabasePath);
                var fileName = Path.GetFileNameWithoutExtension(CalibrationDatabasePath);
                var ext = Path.GetExtension(CalibrationDatabasePath);
                // For example, Calibrations.db becomes Calibrations - New.db, then Calibrations -
                // New (2).db, (3) and so on if those exist.
                var newPath = Path.Combine(dir, fileName + " - New" + ext);

                if (File.Exists(newPath))
                {
                    var n = 2;
                    do
                    {
                        newPath = Path.Combine(dir, $"{fileName} - New ({n}){ext}");
                        n++;
                    }
                    while (File.Exists(newPath));
                }

                // Pooled connections would keep the old file open (and reopen it) after the move.
                SqliteConnection.ClearPool((SqliteConnection)context.Database.GetDbConnection());
                // The moved file is kept, not deleted, so a newer version can still find its data
                // under the new name.
                File.Move(CalibrationDatabasePath, newPath);
            }
        }

        /// <summary>
        /// Used to initialize the database with seed data at the
        /// default path: BrariRel.dll's directory +
        /// "Calibrations.db"
        /// </summary>
        /// <param name="useRandomSeedData ">
        /// True if the seed data should be randomly assigned,
        /// false if it should be assigned the same set of constant values every time.
        /// </param>
        /// <returns>An awaitable task for database initialization with seed data</returns>
        public static Task InitializeDatabaseAsyncWithSeedData(bool useRandomSeedData = false)
        {
            return InitializeDatabaseAsyncWithSeedData(DefaultDatabasePath, useRandomSeedData);
        }

        /// <summary>
        /// Used to initialize the database at the given path and populate
        /// it with seed data.
        /// </summary>
        /// <param name="databasePath">The custom path for the client-end database</param>
        /// <param name="useRandomSeedData">
        /// True if the seed data should be randomly assigned,
        /// false if it should be assigned the same set of constant values every time.
        /// </param>
        /// <returns>An awaitable task for database initialization with seed data</returns>
        public static async Task InitializeDatabaseAsyncWithSeedData(string databasePath, bool useRandomSeedData = false)
        {
            // Initializes and migrates first, so the seed always goes into a current schema.
            await InitializeDatabaseAsync(databasePath);

            CalibrationContext context = new CalibrationContext();
            try
            {
                // Clean out existing database
                context.Calibrations.RemoveRange(context.Calibrations);
                context.Sensors.RemoveRange(context.Sensors);
                // Saved before seeding, so fixed sensor IDs 50000 and 50001 do not collide with
                // rows still being tracked.
                await context.SaveChangesAsync();

                var seedData = new SeedData();
                await seedData.InitializeSeedDataAsync(context, useRandomSeedData);

                // SeedData only adds to the context; nothing is written until this save.
                await context.SaveChangesAsync();
            }
            finally
            {
                context?.Dispose();
            }
        }
        #endregion

        #region Internal database checks
        internal static void CheckInitialization()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException($"BrariRel was not initialized. Call the " +
                    $"DatabaseInfo.InitializeDatabaseAsync method before attempting to use BrariRel for the first time.");
            }
        }
        #endregion
    }
}
