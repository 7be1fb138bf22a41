/*
 * Creates the first SQLite schema as a four-level chain: Sensors, then Calibrations tied to a
 * sensor, ChannelModel rows tied to a calibration, and DataPointModel rows tied to a channel. Each
 * child key is nullable and cascades on delete, so removing a row removes everything beneath it.
 * Up creates each table after the table it references and indexes every foreign key column. Down
 * undoes this in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrariRel.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Unlike every other key here, SensorId has no Sqlite:Autoincrement annotation, so the
            // table is created without AUTOINCREMENT on it.
            migrationBuilder.CreateTable(
                name: "Sensors",
                columns: table => new
                {
                    SensorId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Sensors", x => x.SensorId);
                });

            // DateCreated and DateEdited are DateTime values stored as TEXT, which is how the
            // SQLite provider keeps dates.
            migrationBuilder.CreateTable(
                name: "Calibrations",
                columns: table => new
                {
                    CalibrationId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ModeId = table.Column<int>(type: "INTEGER", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DateEdited = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Calibrations", x => x.CalibrationId);
                    // SensorId is nullable, so a calibration may belong to no sensor. Where it
                    // does belong to one, deleting the sensor deletes the calibration, and that
                    // delete cascades on to its channels and their data points.
                    table.ForeignKey(
                        name: "FK_Calibrations_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "SensorId",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "ChannelModel",
                columns: table => new
                {
                    ChannelId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    InternalName = table.Column<string>(type: "TEXT", nullable: true),
                    ChannelType = table.Column<int>(type: "INTEGER", nullable: false),
                    TypeIndex = table.Column<int>(type: "INTEGER", nullable: false),
                    SampleRate = table.Column<double>(type: "REAL", nullable: false),
                    InputUnit = table.Column<int>(type: "INTEGER", nullable: false),
                    OutputUnit = table.Column<int>(type: "INTEGER", nullable: false),
                    CalibrationId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChannelModel", x => x.ChannelId);
                    // The same rule applies one level down: a channel whose CalibrationId is null
                    // is untouched when calibrations are deleted, while a channel tied to a
                    // calibration goes with it.
                    table.ForeignKey(
                        name: "FK_ChannelModel_Calibrations_CalibrationId",
                        column: x => x.CalibrationId,
                        principalTable: "Calibrations",
                        principalColumn: "CalibrationId",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "DataPointModel",
                columns: table => new
                {
                    DataPointId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    InputValue = table.Column<double>(type: "REAL", nullable: true),
                    OutputValue = table.Column<double>(type: "REAL", nullable: true),
                    ChannelId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DataPointModel", x => x.DataPointId);
                    // Deleting a channel removes its data points. InputValue and OutputValue are
                    // both nullable, so a data point can lack either value.
                    table.ForeignKey(
                        name: "FK_DataPointModel_ChannelModel_ChannelId",
                        column: x => x.ChannelId,
                        principalTable: "ChannelModel",
                        principalColumn: "ChannelId",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign key columns on its own. These three indexes serve
            // lookups by parent row and let the cascading deletes find child rows without scanning
            // a whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Calibrations_SensorId",
                table: "Calibrations",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_ChannelModel_CalibrationId",
                table: "ChannelModel",
                column: "CalibrationId");

            migrationBuilder.CreateIndex(
                name: "IX_DataPointModel_ChannelId",
                table: "DataPointModel",
                column: "ChannelId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the tables in the reverse of Up, each referencing table before the table it
            // points to: DataPointModel, ChannelModel, Calibrations, then Sensors.
            migrationBuilder.DropTable(
                name: "DataPointModel");

            migrationBuilder.DropTable(
                name: "ChannelModel");

            migrationBuilder.DropTable(
                name: "Calibrations");

            migrationBuilder.DropTable(
                name: "Sensors");
        }
    }
}
