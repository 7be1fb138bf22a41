/*
 * Creates the first SQLite schema of the repository database: a Repository table, and an
 * EvrelixApplication table in which each row points at one selected repository. Up creates the
 * referenced table first and Down drops the referencing table first, so every foreign key always
 * has its target table in place.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evrelix.FileManager.RepoManagement.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The SQLite provider stores Guid and LastBackupDate as TEXT. LastBackupDate is
            // nullable, so a repository may have no date recorded.
            migrationBuilder.CreateTable(
                name: "Repository",
                columns: table => new
                {
                    RepositoryId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Guid = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    DirectoryPath = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    LastBackupDate = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Repository", x => x.RepositoryId);
                });

            migrationBuilder.CreateTable(
                name: "EvrelixApplication",
                columns: table => new
                {
                    AppId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SelectedRepositoryRepositoryId = table.Column<int>(type: "INTEGER", nullable: false),
                    HasFileSystemBeenMigrated = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EvrelixApplication", x => x.AppId);
                    // SelectedRepositoryRepositoryId is required and cascades. Deleting a
                    // repository therefore deletes every EvrelixApplication row that selects it,
                    // instead of leaving that row without a selection.
                    table.ForeignKey(
                        name: "FK_EvrelixApplication_Repository_SelectedRepositoryRepositoryId",
                        column: x => x.SelectedRepositoryRepositoryId,
                        principalTable: "Repository",
                        principalColumn: "RepositoryId",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign key columns on its own. This index serves lookups by
            // repository and the cascading delete from Repository.
            migrationBuilder.CreateIndex(
                name: "IX_EvrelixApplication_SelectedRepositoryRepositoryId",
                table: "EvrelixApplication",
                column: "SelectedRepositoryRepositoryId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "EvrelixApplication");

            migrationBuilder.DropTable(
                name: "Repository");
        }
    }
}
