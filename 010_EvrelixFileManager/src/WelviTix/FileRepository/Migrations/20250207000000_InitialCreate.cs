/*
 * Creates the first SQLite schema of the file repository and removes it again. Trial is the root:
 * its ShpfFile rows, each tied to one ApplicationVersion, own Component rows, which in turn own
 * Channel rows. GenericFile rows and the TrialTagMap link table also hang off the trial.
 * Transforms and their parameters connect channels: TransformInputChannelMap lists a transform's
 * input channels, and Channel.SourceTransformId names the transform a channel comes from. Up
 * creates every table after the tables it references and then indexes the foreign key columns,
 * while Down drops each table before the ones it references.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace WelviTix.FileRepository.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ApplicationVersion rows are shared, so many ShpfFile rows can point at one of them.
            // The unique index created below allows each Version and ApplicationType pair only
            // once.
            migrationBuilder.CreateTable(
                name: "ApplicationVersion",
                columns: table => new
                {
                    AppVersionId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Version = table.Column<string>(type: "TEXT", nullable: true),
                    ApplicationType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ApplicationVersion", x => x.AppVersionId);
                });

            // Tag, Transform and Trial reference no other table, so they are created early
            // alongside ApplicationVersion, and every table created after them refers back to
            // them.
            migrationBuilder.CreateTable(
                name: "Tag",
                columns: table => new
                {
                    TagId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Tag", x => x.TagId);
                });

            migrationBuilder.CreateTable(
                name: "Transform",
                columns: table => new
                {
                    TransformId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TransformType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Transform", x => x.TransformId);
                });

            // The SQLite provider stores Guid and CollectionDate as TEXT. ComponentCount and
            // ChannelCount are plain columns, so nothing in the schema keeps them equal to the
            // number of Component and Channel rows.
            migrationBuilder.CreateTable(
                name: "Trial",
                columns: table => new
                {
                    TrialId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CollectionLength = table.Column<double>(type: "REAL", nullable: false),
                    ExpectedCollectionLength = table.Column<double>(type: "REAL", nullable: false),
                    Guid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    CollectionDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TriggerSetting = table.Column<byte>(type: "INTEGER", nullable: false),
                    ComponentCount = table.Column<int>(type: "INTEGER", nullable: false),
                    ChannelCount = table.Column<int>(type: "INTEGER", nullable: false),
                    Comments = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Trial", x => x.TrialId);
                });

            // Each row holds one ParameterType and its Value for exactly one transform.
            migrationBuilder.CreateTable(
                name: "TransformParameter",
                columns: table => new
                {
                    ParameterId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ParameterType = table.Column<int>(type: "INTEGER", nullable: false),
                    Value = table.Column<double>(type: "REAL", nullable: false),
                    TransformId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransformParameter", x => x.ParameterId);
                    // TransformId is required and cascades, so deleting a transform deletes all of
                    // its parameters.
                    table.ForeignKey(
                        name: "FK_TransformParameter_Transform_TransformId",
                        column: x => x.TransformId,
                        principalTable: "Transform",
                        principalColumn: "TransformId",
                        onDelete: ReferentialAction.Cascade);
                });

            // A trial's other files are recorded by FileName and FileType, and each must belong to
            // a trial.
            migrationBuilder.CreateTable(
                name: "GenericFile",
                columns: table => new
                {
                    GenericFileId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FileName = table.Column<string>(type: "TEXT", nullable: true),
                    FileType = table.Column<int>(type: "INTEGER", nullable: false),
                    TrialId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GenericFile", x => x.GenericFileId);
                    // Deleting a trial deletes its GenericFile rows.
                    table.ForeignKey(
                        name: "FK_GenericFile_Trial_TrialId",
                        column: x => x.TrialId,
                        principalTable: "Trial",
                        principalColumn: "TrialId",
                        onDelete: ReferentialAction.Cascade);
                });

            // ShpfFile needs both a trial and an application version, which is why it is created
            // only after Trial and ApplicationVersion exist.
            migrationBuilder.CreateTable(
                name: "ShpfFile",
                columns: table => new
                {
                    ShpfFileId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FileName = table.Column<string>(type: "TEXT", nullable: true),
                    TrialId = table.Column<int>(type: "INTEGER", nullable: false),
                    ApplicationVersionAppVersionId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ShpfFile", x => x.ShpfFileId);
                    // Because of this cascade, deleting an ApplicationVersion row deletes every
                    // ShpfFile that points at it, and through those rows their components and
                    // channels.
                    table.ForeignKey(
                        name: "FK_ShpfFile_ApplicationVersion_ApplicationVersionAppVersionId",
                        column: x => x.ApplicationVersionAppVersionId,
                        principalTable: "ApplicationVersion",
                        principalColumn: "AppVersionId",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a trial also deletes its ShpfFile rows. With the chain below, a
                    // single trial delete removes its components, channels, component links and
                    // transform input links, but not the transforms themselves.
                    table.ForeignKey(
                        name: "FK_ShpfFile_Trial_TrialId",
                        column: x => x.TrialId,
                        principalTable: "Trial",
                        principalColumn: "TrialId",
                        onDelete: ReferentialAction.Cascade);
                });

            // TrialTagMap is a many-to-many link between tags and trials and has no columns of its
            // own.
            migrationBuilder.CreateTable(
                name: "TrialTagMap",
                columns: table => new
                {
                    TagId = table.Column<int>(type: "INTEGER", nullable: false),
                    TrialId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key stops the same tag from being attached to the same trial
                    // twice.
                    table.PrimaryKey("PK_TrialTagMap", x => new { x.TagId, x.TrialId });
                    // Deleting either the tag or the trial removes the link row, but leaves the
                    // other side in place.
                    table.ForeignKey(
                        name: "FK_TrialTagMap_Tag_TagId",
                        column: x => x.TagId,
                        principalTable: "Tag",
                        principalColumn: "TagId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TrialTagMap_Trial_TrialId",
                        column: x => x.TrialId,
                        principalTable: "Trial",
                        principalColumn: "TrialId",
                        onDelete: ReferentialAction.Cascade);
                });

            // The columns match the values ShpfComponentData holds, except Source, which has no
            // column here. Guid is stored as TEXT and DIOSettings as INTEGER.
            migrationBuilder.CreateTable(
                name: "Component",
                columns: table => new
                {
                    ComponentId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Guid = table.Column<Guid>(type: "TEXT", nullable: false),
                    SensorId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    ModeId = table.Column<int>(type: "INTEGER", nullable: false),
                    SensorNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    DIOSettings = table.Column<byte>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Firmware = table.Column<string>(type: "TEXT", nullable: true),
                    ShpfFileId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Component", x => x.ComponentId);
                    // Every component belongs to one ShpfFile and is deleted along with it.
                    table.ForeignKey(
                        name: "FK_Component_ShpfFile_ShpfFileId",
                        column: x => x.ShpfFileId,
                        principalTable: "ShpfFile",
                        principalColumn: "ShpfFileId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Channel is created after Component, ShpfFile and Transform, since it references all
            // three. The provider stores its bool columns as INTEGER 0 or 1.
            migrationBuilder.CreateTable(
                name: "Channel",
                columns: table => new
                {
                    ChannelId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Guid = table.Column<Guid>(type: "TEXT", nullable: false),
                    ChannelType = table.Column<int>(type: "INTEGER", nullable: false),
                    Units = table.Column<int>(type: "INTEGER", nullable: false),
                    RangeMin = table.Column<double>(type: "REAL", nullable: false),
                    RangeMax = table.Column<double>(type: "REAL", nullable: false),
                    SampleRate = table.Column<double>(type: "REAL", nullable: false),
                    SamplesPerFrame = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    InternalName = table.Column<string>(type: "TEXT", nullable: true),
                    LogThisChannel = table.Column<bool>(type: "INTEGER", nullable: false),
                    HasDataInFile = table.Column<bool>(type: "INTEGER", nullable: false),
                    DisplayChannel = table.Column<bool>(type: "INTEGER", nullable: false),
                    ComponentId = table.Column<int>(type: "INTEGER", nullable: false),
                    ShpfFileId = table.Column<int>(type: "INTEGER", nullable: false),
                    SourceTransformId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Channel", x => x.ChannelId);
                    // A channel can be reached for deletion both through its component and
                    // directly through its shpf file, and either cascade removes it.
                    table.ForeignKey(
                        name: "FK_Channel_Component_ComponentId",
                        column: x => x.ComponentId,
                        principalTable: "Component",
                        principalColumn: "ComponentId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Channel_ShpfFile_ShpfFileId",
                        column: x => x.ShpfFileId,
                        principalTable: "ShpfFile",
                        principalColumn: "ShpfFileId",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so this key takes no action on delete. At the database
                    // level, a transform still named as a channel's source cannot be deleted until
                    // that channel is cleared or removed. SourceTransformId may be null for a
                    // channel with no source transform.
                    table.ForeignKey(
                        name: "FK_Channel_Transform_SourceTransformId",
                        column: x => x.SourceTransformId,
                        principalTable: "Transform",
                        principalColumn: "TransformId");
                });

            // Links components to other components. The composite key allows each child and parent
            // pair only once.
            migrationBuilder.CreateTable(
                name: "ParentChildComponentMap",
                columns: table => new
                {
                    ChildComponentId = table.Column<int>(type: "INTEGER", nullable: false),
                    ParentComponentId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ParentChildComponentMap", x => new { x.ChildComponentId, x.ParentComponentId });
                    // Both keys point at Component and both cascade, so deleting a component
                    // removes every link in which it is either the parent or the child.
                    table.ForeignKey(
                        name: "FK_ParentChildComponentMap_Component_ChildComponentId",
                        column: x => x.ChildComponentId,
                        principalTable: "Component",
                        principalColumn: "ComponentId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ParentChildComponentMap_Component_ParentComponentId",
                        column: x => x.ParentComponentId,
                        principalTable: "Component",
                        principalColumn: "ComponentId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Lists the input channels of each transform. The key allows each channel and
            // transform pair once, and deleting either the channel or the transform removes the
            // link.
            migrationBuilder.CreateTable(
                name: "TransformInputChannelMap",
                columns: table => new
                {
                    InputChannelId = table.Column<int>(type: "INTEGER", nullable: false),
                    TransformId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransformInputChannelMap", x => new { x.InputChannelId, x.TransformId });
                    table.ForeignKey(
                        name: "FK_TransformInputChannelMap_Channel_InputChannelId",
                        column: x => x.InputChannelId,
                        principalTable: "Channel",
                        principalColumn: "ChannelId",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TransformInputChannelMap_Transform_TransformId",
                        column: x => x.TransformId,
                        principalTable: "Transform",
                        principalColumn: "TransformId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Unique over the pair: a second row with the same Version text and the same
            // ApplicationType is rejected, while the same Version with a different ApplicationType
            // is allowed. SQLite treats NULLs as distinct in unique indexes, so rows with a null
            // Version never conflict with each other.
            migrationBuilder.CreateIndex(
                name: "IX_ApplicationVersion_Version_ApplicationType",
                table: "ApplicationVersion",
                columns: new[] { "Version", "ApplicationType" },
                unique: true);

            // SQLite creates no index for foreign key columns. These indexes serve lookups by
            // parent row and let cascading deletes find child rows without scanning a whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Channel_ComponentId",
                table: "Channel",
                column: "ComponentId");

            migrationBuilder.CreateIndex(
                name: "IX_Channel_ShpfFileId",
                table: "Channel",
                column: "ShpfFileId");

            migrationBuilder.CreateIndex(
                name: "IX_Channel_SourceTransformId",
                table: "Channel",
                column: "SourceTransformId");

            migrationBuilder.CreateIndex(
                name: "IX_Component_ShpfFileId",
                table: "Component",
                column: "ShpfFileId");

            migrationBuilder.CreateIndex(
                name: "IX_GenericFile_TrialId",
                table: "GenericFile",
                column: "TrialId");

            // Only ParentComponentId gets its own index, because ChildComponentId already leads
            // the composite primary key, which serves lookups by child.
            migrationBuilder.CreateIndex(
                name: "IX_ParentChildComponentMap_ParentComponentId",
                table: "ParentChildComponentMap",
                column: "ParentComponentId");

            migrationBuilder.CreateIndex(
                name: "IX_ShpfFile_ApplicationVersionAppVersionId",
                table: "ShpfFile",
                column: "ApplicationVersionAppVersionId");

            migrationBuilder.CreateIndex(
                name: "IX_ShpfFile_TrialId",
                table: "ShpfFile",
                column: "TrialId");

            // InputChannelId leads the primary key, so only TransformId needs an index of its own.
            migrationBuilder.CreateIndex(
                name: "IX_TransformInputChannelMap_TransformId",
                table: "TransformInputChannelMap",
                column: "TransformId");

            migrationBuilder.CreateIndex(
                name: "IX_TransformParameter_TransformId",
                table: "TransformParameter",
                column: "TransformId");

            // TagId leads the TrialTagMap key, so only TrialId is indexed here.
            migrationBuilder.CreateIndex(
                name: "IX_TrialTagMap_TrialId",
                table: "TrialTagMap",
                column: "TrialId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Link tables and leaf tables go first, and each table is dropped only after every
            // table that references it. For example, Channel goes after TransformInputChannelMap,
            // and Component goes after Channel and ParentChildComponentMap.
            migrationBuilder.DropTable(
                name: "GenericFile");

            migrationBuilder.DropTable(
                name: "ParentChildComponentMap");

            migrationBuilder.DropTable(
                name: "TransformInputChannelMap");

            migrationBuilder.DropTable(
                name: "TransformParameter");

            migrationBuilder.DropTable(
                name: "TrialTagMap");

            migrationBuilder.DropTable(
                name: "Channel");

            migrationBuilder.DropTable(
                name: "Tag");

            migrationBuilder.DropTable(
                name: "Component");

            // Transform is dropped only once TransformParameter, TransformInputChannelMap and
            // Channel, all of which point at it, are gone.
            migrationBuilder.DropTable(
                name: "Transform");

            // ShpfFile is dropped after Component and Channel, which point at it, and before
            // ApplicationVersion, which it points at.
            migrationBuilder.DropTable(
                name: "ShpfFile");

            migrationBuilder.DropTable(
                name: "ApplicationVersion");

            // Trial goes last because GenericFile, ShpfFile and TrialTagMap all reference it.
            migrationBuilder.DropTable(
                name: "Trial");
        }
    }
}
