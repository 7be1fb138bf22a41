/*
 * Records the EF Core model as of the last migration, so that the next migration can be computed
 * as a difference from it; it mirrors CalibrationContext.OnModelCreating. Entities are named by
 * their full type names as strings. A second pass adds the relationships and a third adds the
 * collection navigations. Nothing here runs against the database; MigrateAsync in DatabaseInfo
 * applies the migrations themselves.
 */
#pragma warning disable 1591

namespace BrariRel.Migrations
{
    using System;
    using BrariRel.Context;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(CalibrationContext))]
    partial class CalibrationContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Annotates the EF Core version that produced this snapshot.
            modelBuilder
                .HasAnnotation("ProductVersion", "5.0.7");

            modelBuilder.Entity("BrariRel.Model.CalibrationModel", b =>
                {
                    // Keys marked ValueGeneratedOnAdd map to SQLite INTEGER keys that the database
                    // fills on insert.
                    b.Property<int>("CalibrationId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // DateTime values are stored as TEXT, since SQLite has no date column type.
                    b.Property<DateTime>("DateCreated")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("DateEdited")
                        .HasColumnType("TEXT");

                    b.Property<int>("ModeId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // The foreign key is a nullable int, so at the database level a calibration
                    // row may lack a sensor; the same holds for CalibrationId and ChannelId below.
                    b.Property<int?>("SensorId")
                        .HasColumnType("INTEGER");

                    // Properties such as Type, ChannelType and the units are stored as INTEGER
                    // columns.
                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("CalibrationId");

                    // Each foreign key gets an index, which speeds the child lookups the
                    // navigations rely on.
                    b.HasIndex("SensorId");

                    b.ToTable("Calibrations");
                });

            modelBuilder.Entity("BrariRel.Model.ChannelModel", b =>
                {
                    b.Property<int>("ChannelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("CalibrationId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ChannelType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("InputUnit")
                        .HasColumnType("INTEGER");

                    b.Property<string>("InternalName")
                        .HasColumnType("TEXT");

                    b.Property<int>("OutputUnit")
                        .HasColumnType("INTEGER");

                    b.Property<double>("SampleRate")
                        .HasColumnType("REAL");

                    b.Property<int>("TypeIndex")
                        .HasColumnType("INTEGER");

                    b.HasKey("ChannelId");

                    b.HasIndex("CalibrationId");

                    // Tables for channels and data points take the class name because the context
                    // exposes no DbSet for them, unlike Calibrations and Sensors.
                    b.ToTable("ChannelModel");
                });

            modelBuilder.Entity("BrariRel.Model.DataPointModel", b =>
                {
                    b.Property<int>("DataPointId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ChannelId")
                        .HasColumnType("INTEGER");

                    // Data point values are nullable REAL columns, so a point may store no input
                    // or no output.
                    b.Property<double?>("InputValue")
                        .HasColumnType("REAL");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<double?>("OutputValue")
                        .HasColumnType("REAL");

                    b.HasKey("DataPointId");

                    b.HasIndex("ChannelId");

                    b.ToTable("DataPointModel");
                });

            modelBuilder.Entity("BrariRel.Model.SensorModel", b =>
                {
                    // SensorId has no value generation, matching ValueGeneratedNever in the
                    // context.
                    b.Property<int>("SensorId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("SensorId");

                    b.ToTable("Sensors");
                });

            modelBuilder.Entity("BrariRel.Model.CalibrationModel", b =>
                {
                    // Each relationship pairs the reference navigation with the collection on the
                    // parent and cascades deletes from parent to child.
                    b.HasOne("BrariRel.Model.SensorModel", "Sensor")
                        .WithMany("Calibrations")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Sensor");
                });

            modelBuilder.Entity("BrariRel.Model.ChannelModel", b =>
                {
                    b.HasOne("BrariRel.Model.CalibrationModel", "Calibration")
                        .WithMany("Channels")
                        .HasForeignKey("CalibrationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Calibration");
                });

            modelBuilder.Entity("BrariRel.Model.DataPointModel", b =>
                {
                    b.HasOne("BrariRel.Model.ChannelModel", "Channel")
                        .WithMany("DataPoints")
                        .HasForeignKey("ChannelId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Channel");
                });

            // Collection navigations are declared last, once every relationship they belong to
            // exists.
            modelBuilder.Entity("BrariRel.Model.CalibrationModel", b =>
                {
                    b.Navigation("Channels");
                });

            modelBuilder.Entity("BrariRel.Model.ChannelModel", b =>
                {
                    b.Navigation("DataPoints");
                });

            modelBuilder.Entity("BrariRel.Model.SensorModel", b =>
                {
                    b.Navigation("Calibrations");
                });
#pragma warning restore 612, 618
        }
    }
}
#pragma warning restore 1591
