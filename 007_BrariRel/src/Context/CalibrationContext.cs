/*
 * Maps sensors, calibrations, channels and data points onto a SQLite database through Entity
 * Framework Core. The connection string is built from DatabaseInfo.CalibrationDatabasePath each
 * time a context is configured, so that path must be set before any instance is used.
 * OnModelCreating defines the keys and a one-to-many cascade chain running from sensor to
 * calibration to channel to data point.
 */
namespace BrariRel.Context
{
    using BrariRel.Model;
    using Microsoft.EntityFrameworkCore;
    using System.Linq.Expressions;

    internal class CalibrationContext : DbContext
    {
        public DbSet<CalibrationModel> Calibrations { get; set; }

        public DbSet<SensorModel> Sensors { get; set; }

        public CalibrationContext() : base()
        {

        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder
                .UseSqlite("Data Source=" + DatabaseInfo.CalibrationDatabasePath)
                // Note: Look into turning this around if performance gets hit badly.
                .UseLazyLoadingProxies(); // Call via dbContext instance to use proxy:
                                          // dbContext.CreateProxy()

            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // SENSOR
            modelBuilder.Entity<SensorModel>().HasKey(s => s.SensorId);
            // Sensor IDs are never generated, so every new SensorModel must carry its own ID, as
            // the seed sensors 50000 and 50001 do.
            modelBuilder.Entity<SensorModel>().Property(s => s.SensorId).ValueGeneratedNever();
            // Deleting a sensor deletes its calibrations, and through the next two rules their
            // channels and data points too.
            modelBuilder.Entity<SensorModel>().HasMany(s => s.Calibrations).WithOne(c => c.Sensor).OnDelete(DeleteBehavior.Cascade);

            // CALIBRATION
            modelBuilder.Entity<CalibrationModel>().HasKey(c => c.CalibrationId);
            modelBuilder.Entity<CalibrationModel>().Property(c => c.CalibrationId).ValueGeneratedOnAdd();
            modelBuilder.Entity<CalibrationModel>().HasMany(c => c.Channels).WithOne(c => c.Calibration).OnDelete(DeleteBehavior.Cascade);

            // CHANNEL
            // Properties not included for data transfer
            modelBuilder.Entity<ChannelModel>().HasKey(c => c.ChannelId);
            modelBuilder.Entity<ChannelModel>().Property(c => c.ChannelId).ValueGeneratedOnAdd();
            // UID and ExternalUID get no columns and are not persisted.
            modelBuilder.Entity<ChannelModel>().Ignore(c => c.UID).Ignore(c => c.ExternalUID);
            modelBuilder.Entity<ChannelModel>().HasMany(c => c.DataPoints).WithOne(d => d.Channel).OnDelete(DeleteBehavior.Cascade);

            // DATAPOINT
            modelBuilder.Entity<DataPointModel>().HasKey(d => d.DataPointId);
            modelBuilder.Entity<DataPointModel>().Property(d => d.DataPointId).ValueGeneratedOnAdd();

            base.OnModelCreating(modelBuilder);
        }
    }
}
