/*
 * Adds a nullable LastUsedDate column to the Tag table and records the complete entity model as it
 * stands once that column exists. Entity Framework Core runs Up when migrating forward and Down
 * when rolling back, and picks this class through the context type and migration ID in its
 * attributes. BuildTargetModel never touches the database; it describes every entity, key, index
 * and relationship of FileManagementContext so the tooling can compare it with the current model
 * when the next migration is created. That description is built in three passes over the same
 * entity names: columns, keys and indexes first, then foreign keys with their delete rules, then
 * the collection navigations on the principal side.
 */
using System;
using Evrelix.FileManager.FileManagement.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace WelviTix.FileRepository.Migrations;

/// <summary>
/// The context type ties this migration to FileManagementContext's migration history, and the ID
/// string in the next attribute decides its place in that history, since migrations are applied in
/// ID order.
/// </summary>
[DbContext(typeof(FileManagementContext))]
[Migration("20250207161934_AddTagDate")]
public class AddTagDate : Migration
{
    /// <summary>
    /// Adds only the one column; no existing rows or other tables are changed.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Because the column is nullable, rows already in Tag receive NULL and no default value is
        // needed, so the step succeeds on a table that already holds data.
        migrationBuilder.AddColumn<DateTime>("LastUsedDate", "Tag", "TEXT", nullable: true);
    }

    /// <summary>
    /// Reverses Up exactly, so the schema returns to its state before this migration.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Any LastUsedDate values stored since Up ran are lost when the column is dropped.
        migrationBuilder.DropColumn("LastUsedDate", "Tag");
    }

    /// <summary>
    /// Entities are named by string rather than by CLR type, so this description stays fixed even
    /// if the model classes change later.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        modelBuilder.HasAnnotation("ProductVersion", "5.0.17");

        // ValueGeneratedOnAdd on each single-column key means the database assigns the key on
        // insert and callers leave it unset.
        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", b =>
        {
            b.Property<int>("AppVersionId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<int>("ApplicationType")
                .HasColumnType("INTEGER");

            b.Property<string>("Version")
                .HasColumnType("TEXT");

            b.HasKey("AppVersionId");

            // The unique index lets the database reject a second ApplicationVersion row with the
            // same Version and ApplicationType pair, so each pair maps to one row.
            b.HasIndex("Version", "ApplicationType")
                .IsUnique();

            b.ToTable("ApplicationVersion");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Channel", b =>
        {
            b.Property<int>("ChannelId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<int>("ChannelType")
                .HasColumnType("INTEGER");

            b.Property<int>("ComponentId")
                .HasColumnType("INTEGER");

            b.Property<bool>("DisplayChannel")
                .HasColumnType("INTEGER");

            b.Property<Guid>("Guid")
                .HasColumnType("TEXT");

            b.Property<bool>("HasDataInFile")
                .HasColumnType("INTEGER");

            b.Property<string>("InternalName")
                .HasColumnType("TEXT");

            b.Property<bool>("LogThisChannel")
                .HasColumnType("INTEGER");

            b.Property<string>("Name")
                .HasColumnType("TEXT");

            b.Property<double>("RangeMax")
                .HasColumnType("REAL");

            b.Property<double>("RangeMin")
                .HasColumnType("REAL");

            b.Property<double>("SampleRate")
                .HasColumnType("REAL");

            b.Property<int>("SamplesPerFrame")
                .HasColumnType("INTEGER");

            b.Property<int>("ShpfFileId")
                .HasColumnType("INTEGER");

            // The nullable int makes the link to a source Transform optional, so a Channel can
            // exist without one.
            b.Property<int?>("SourceTransformId")
                .HasColumnType("INTEGER");

            b.Property<int>("Units")
                .HasColumnType("INTEGER");

            b.HasKey("ChannelId");

            b.HasIndex("ComponentId");

            b.HasIndex("ShpfFileId");

            b.HasIndex("SourceTransformId");

            b.ToTable("Channel");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
        {
            b.Property<int>("ComponentId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<byte>("DIOSettings")
                .HasColumnType("INTEGER");

            b.Property<string>("Firmware")
                .HasColumnType("TEXT");

            b.Property<Guid>("Guid")
                .HasColumnType("TEXT");

            b.Property<int>("ModeId")
                .HasColumnType("INTEGER");

            b.Property<string>("Name")
                .HasColumnType("TEXT");

            b.Property<int>("SensorId")
                .HasColumnType("INTEGER");

            b.Property<int>("SensorNumber")
                .HasColumnType("INTEGER");

            b.Property<int>("ShpfFileId")
                .HasColumnType("INTEGER");

            b.Property<int>("Type")
                .HasColumnType("INTEGER");

            b.HasKey("ComponentId");

            b.HasIndex("ShpfFileId");

            b.ToTable("Component");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.GenericFile", b =>
        {
            b.Property<int>("GenericFileId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<string>("FileName")
                .HasColumnType("TEXT");

            b.Property<int>("FileType")
                .HasColumnType("INTEGER");

            b.Property<int>("TrialId")
                .HasColumnType("INTEGER");

            b.HasKey("GenericFileId");

            b.HasIndex("TrialId");

            b.ToTable("GenericFile");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
        {
            b.Property<int>("ShpfFileId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            // Foreign key column for the ShpfFile-to-ApplicationVersion relationship configured in
            // the second pass; the index below supports lookups and deletes through it.
            b.Property<int>("ApplicationVersionAppVersionId")
                .HasColumnType("INTEGER");

            b.Property<string>("FileName")
                .HasColumnType("TEXT");

            b.Property<int>("TrialId")
                .HasColumnType("INTEGER");

            b.HasKey("ShpfFileId");

            b.HasIndex("ApplicationVersionAppVersionId");

            b.HasIndex("TrialId");

            b.ToTable("ShpfFile");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Tag", b =>
        {
            b.Property<int>("TagId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            // Must match the column added in Up; if the two disagreed, the next migration would
            // try to add or change this column again.
            b.Property<DateTime?>("LastUsedDate")
                .HasColumnType("TEXT");

            b.Property<string>("Name")
                .HasColumnType("TEXT");

            b.Property<int>("Type")
                .HasColumnType("INTEGER");

            b.HasKey("TagId");

            b.ToTable("Tag");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Transform", b =>
        {
            b.Property<int>("TransformId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<int>("TransformType")
                .HasColumnType("INTEGER");

            b.HasKey("TransformId");

            b.ToTable("Transform");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.TransformParameter", b =>
        {
            b.Property<int>("ParameterId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<int>("ParameterType")
                .HasColumnType("INTEGER");

            b.Property<int>("TransformId")
                .HasColumnType("INTEGER");

            b.Property<double>("Value")
                .HasColumnType("REAL");

            b.HasKey("ParameterId");

            b.HasIndex("TransformId");

            b.ToTable("TransformParameter");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Trial", b =>
        {
            b.Property<int>("TrialId")
                .ValueGeneratedOnAdd()
                .HasColumnType("INTEGER");

            b.Property<int>("ChannelCount")
                .HasColumnType("INTEGER");

            b.Property<DateTime>("CollectionDate")
                .HasColumnType("TEXT");

            b.Property<double>("CollectionLength")
                .HasColumnType("REAL");

            b.Property<string>("Comments")
                .HasColumnType("TEXT");

            b.Property<int>("ComponentCount")
                .HasColumnType("INTEGER");

            b.Property<double>("ExpectedCollectionLength")
                .HasColumnType("REAL");

            b.Property<Guid>("Guid")
                .HasColumnType("TEXT");

            b.Property<string>("Name")
                .HasColumnType("TEXT");

            b.Property<byte>("TriggerSetting")
                .HasColumnType("INTEGER");

            b.HasKey("TrialId");

            b.ToTable("Trial");
        });

        // Join table for a many-to-many link between Component rows and other Component rows,
        // recorded as child and parent pairs.
        modelBuilder.Entity("ParentChildComponentMap", b =>
        {
            b.Property<int>("ChildComponentId")
                .HasColumnType("INTEGER");

            b.Property<int>("ParentComponentId")
                .HasColumnType("INTEGER");

            // The composite key keeps each pair unique and already indexes lookups by its leading
            // column, so only the second column gets a separate index below; the other two join
            // tables follow the same pattern.
            b.HasKey("ChildComponentId", "ParentComponentId");

            b.HasIndex("ParentComponentId");

            b.ToTable("ParentChildComponentMap");
        });

        modelBuilder.Entity("TransformInputChannelMap", b =>
        {
            b.Property<int>("InputChannelId")
                .HasColumnType("INTEGER");

            b.Property<int>("TransformId")
                .HasColumnType("INTEGER");

            b.HasKey("InputChannelId", "TransformId");

            b.HasIndex("TransformId");

            b.ToTable("TransformInputChannelMap");
        });

        modelBuilder.Entity("TrialTagMap", b =>
        {
            b.Property<int>("TagId")
                .HasColumnType("INTEGER");

            b.Property<int>("TrialId")
                .HasColumnType("INTEGER");

            b.HasKey("TagId", "TrialId");

            b.HasIndex("TrialId");

            b.ToTable("TrialTagMap");
        });

        // Second pass: foreign keys and delete rules, applied to entities whose columns were
        // declared above.
        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Channel", b =>
        {
            // A Channel is deleted with its Component and also with its ShpfFile; since a
            // ShpfFile's Components are deleted with it too, deleting a ShpfFile reaches its
            // Channels by both routes.
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", "Component")
                .WithMany("Channels")
                .HasForeignKey("ComponentId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("Evrelix.FileManager.FileManagement.Model.ShpfFile", "ShpfFile")
                .WithMany("Channels")
                .HasForeignKey("ShpfFileId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            // No delete rule or IsRequired here, unlike the other relationships, which matches the
            // optional SourceTransformId column.
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", "SourceTransform")
                .WithMany("OutputChannels")
                .HasForeignKey("SourceTransformId");

            b.Navigation("Component");

            b.Navigation("ShpfFile");

            b.Navigation("SourceTransform");
        });

        // Each Component belongs to exactly one ShpfFile and is removed when that file is deleted.
        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.ShpfFile", "ShpfFile")
                .WithMany("Components")
                .HasForeignKey("ShpfFileId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("ShpfFile");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.GenericFile", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", "Trial")
                .WithMany("GenericFiles")
                .HasForeignKey("TrialId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Trial");
        });

        // Deleting an ApplicationVersion or a Trial removes its ShpfFiles and, through the rules
        // above, their Components and Channels.
        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", "ApplicationVersion")
                .WithMany("ShpfFiles")
                .HasForeignKey("ApplicationVersionAppVersionId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", "Trial")
                .WithMany("ShpfFiles")
                .HasForeignKey("TrialId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("ApplicationVersion");

            b.Navigation("Trial");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.TransformParameter", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", "Transform")
                .WithMany("Parameters")
                .HasForeignKey("TransformId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.Navigation("Transform");
        });

        // Both keys point at Component with cascade, so deleting a Component removes every map row
        // where it appears as child or as parent.
        modelBuilder.Entity("ParentChildComponentMap", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", null)
                .WithMany()
                .HasForeignKey("ChildComponentId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("Evrelix.FileManager.FileManagement.Model.Component", null)
                .WithMany()
                .HasForeignKey("ParentComponentId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();
        });

        // A Transform takes input Channels through this table, while its output Channels point
        // back to it through SourceTransformId on Channel.
        modelBuilder.Entity("TransformInputChannelMap", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Channel", null)
                .WithMany()
                .HasForeignKey("InputChannelId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("Evrelix.FileManager.FileManagement.Model.Transform", null)
                .WithMany()
                .HasForeignKey("TransformId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();
        });

        // Deleting either a Tag or a Trial removes only the link rows between them, not the other
        // side.
        modelBuilder.Entity("TrialTagMap", b =>
        {
            b.HasOne("Evrelix.FileManager.FileManagement.Model.Tag", null)
                .WithMany()
                .HasForeignKey("TagId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();

            b.HasOne("Evrelix.FileManager.FileManagement.Model.Trial", null)
                .WithMany()
                .HasForeignKey("TrialId")
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();
        });

        // Third pass: the collection navigations on the principal side of relationships already
        // configured, such as ApplicationVersion.ShpfFiles for the ShpfFile foreign key.
        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ApplicationVersion", b =>
        {
            b.Navigation("ShpfFiles");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Component", b =>
        {
            b.Navigation("Channels");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.ShpfFile", b =>
        {
            b.Navigation("Channels");

            b.Navigation("Components");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Transform", b =>
        {
            b.Navigation("OutputChannels");

            b.Navigation("Parameters");
        });

        modelBuilder.Entity("Evrelix.FileManager.FileManagement.Model.Trial", b =>
        {
            b.Navigation("GenericFiles");

            b.Navigation("ShpfFiles");
        });
    }
}
