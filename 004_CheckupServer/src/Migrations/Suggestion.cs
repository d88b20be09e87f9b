/*
 * Adds a nullable Suggestion text column to OccupationalVisionData and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class Suggestion : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing rows simply hold null and need no default
            // value.
            migrationBuilder.AddColumn<string>(
                name: "Suggestion",
                table: "OccupationalVisionData",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any suggestion text already stored.
            migrationBuilder.DropColumn(
                name: "Suggestion",
                table: "OccupationalVisionData");
        }
    }
}
