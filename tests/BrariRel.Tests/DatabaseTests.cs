/*
 * Runs DatabaseInfo's initialisation and seeding against a real SQLite file in a temporary folder,
 * then checks the result with plain SQL through Count rather than through the program's own data
 * access. The tests cover an empty new schema, a file whose migration history holds an entry the
 * program does not know, repeated seeding, and reading a sensor's calibrations through
 * DatabaseReadingService. That service is given no path, so it reads whichever file the preceding
 * initialise call set up.
 */
using BrariRel.Context;
using BrariRel.Service;
using Microsoft.Data.Sqlite;

namespace BrariRel.Tests;

// DatabaseInfo keeps its path in static state, so these tests share one class and run in turn.
public class DatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh, empty folder, and
    /// Dispose removes it afterwards.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("brarirel").FullName;
    private string DbPath => Path.Combine(_dir, "Calibrations.db");

    public void Dispose()
    {
        // Microsoft.Data.Sqlite keeps pooled connections open after they are disposed; clearing
        // the pools releases the file so the folder can be deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Opens a separate connection for each query and converts the single scalar result to int,
    /// which suits COUNT(*) queries.
    /// </summary>
    private int Count(string path, string sql)
    {
        using var connection = new SqliteConnection("Data Source=" + path);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        return Convert.ToInt32(command.ExecuteScalar());
    }

    [Fact]
    public async Task Initialise_on_a_new_file_creates_the_tables()
    {
        await DatabaseInfo.InitializeDatabaseAsync(DbPath);

        Assert.Equal(0, Count(DbPath, "SELECT COUNT(*) FROM Sensors"));
        Assert.Equal(0, Count(DbPath, "SELECT COUNT(*) FROM DataPointModel"));
    }

    [Fact]
    public async Task A_file_written_by_a_newer_version_is_moved_aside()
    {
        // Two passes: on each pass, the second initialise call moves the marked file aside and
        // leaves a fresh one at DbPath. The first pass moves it to "Calibrations - New.db" and the
        // second to "Calibrations - New (2).db", because the first name is already taken.
        for (var n = 0; n < 2; n++)
        {
            await DatabaseInfo.InitializeDatabaseAsync(DbPath);
            using (var connection = new SqliteConnection("Data Source=" + DbPath))
            {
                connection.Open();
                using var command = connection.CreateCommand();
                // This adds a migration id that none of the program's migrations has, so the file
                // reads as written by a later schema.
                command.CommandText = "INSERT INTO __EFMigrationsHistory VALUES ('29990101000000_Future', '99.0')";
                command.ExecuteNonQuery();
            }
            // The pool must be cleared here so that the file is no longer held open when the next
            // initialise call moves it.
            SqliteConnection.ClearAllPools();
            await DatabaseInfo.InitializeDatabaseAsync(DbPath);
        }

        Assert.Equal(1, Count(Path.Combine(_dir, "Calibrations - New.db"), "SELECT COUNT(*) FROM __EFMigrationsHistory WHERE MigrationId LIKE '%Future'"));
        Assert.True(File.Exists(Path.Combine(_dir, "Calibrations - New (2).db")));
        Assert.Equal(0, Count(DbPath, "SELECT COUNT(*) FROM __EFMigrationsHistory WHERE MigrationId LIKE '%Future'"));
    }

    [Fact]
    public async Task Seeding_replaces_the_data_and_a_sensors_calibrations_read_as_a_whole_tree()
    {
        await DatabaseInfo.InitializeDatabaseAsyncWithSeedData(DbPath);
        // Seeding twice and then expecting exactly 2 sensors and 24 data points shows that the
        // second seeding replaced the data rather than adding to it.
        await DatabaseInfo.InitializeDatabaseAsyncWithSeedData(DbPath);

        // 50000 is a sensor key that the seed data holds calibrations for.
        var calibrations = await new DatabaseReadingService().GetCalibrationsAsync(50000);

        Assert.Equal(2, Count(DbPath, "SELECT COUNT(*) FROM Sensors"));
        Assert.Equal(24, Count(DbPath, "SELECT COUNT(*) FROM DataPointModel"));
        Assert.Equal(new[] { "Calibration11", "Calibration12", "Calibration13", "Calibration14" },
            calibrations.Select(c => c.Name).OrderBy(n => n));
        // The channel and its data points are reached straight from the returned calibration, with
        // no further query, which is what the "whole tree" in the test name means.
        var channel = calibrations.Single(c => c.Name == "Calibration13").Channels.Single(c => c.InternalName == "SIG2");
        Assert.Equal(128, channel.SampleRate);
        // Both sequences are sorted because the test does not rely on the order in which data
        // points are read.
        Assert.Equal(new double?[] { 0.123, 1.123 }, channel.DataPoints.Select(d => d.InputValue).OrderBy(v => v));
    }

    [Fact]
    public async Task An_unknown_sensor_reads_as_null()
    {
        await DatabaseInfo.InitializeDatabaseAsyncWithSeedData(DbPath);

        // A key with no calibrations gives null, not an empty list.
        Assert.Null(await new DatabaseReadingService().GetCalibrationsAsync(12345));
    }
}
