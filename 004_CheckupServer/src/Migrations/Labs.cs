/*
 * Adds lab storage. Up creates the LabHolder table, gives CheckUps a nullable LabsId column
 * pointing at it, indexes that column and constrains it with a foreign key. Down removes these
 * again in reverse dependency order.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class Labs : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing CheckUps rows stay valid with LabsId set to
            // null.
            migrationBuilder.AddColumn<int>(
                name: "LabsId",
                table: "CheckUps",
                nullable: true);

            migrationBuilder.CreateTable(
                name: "LabHolder",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    LabViewJson = table.Column<byte[]>(nullable: true),
                    RowVersion = table.Column<byte[]>(rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LabHolder", x => x.Id);
                });

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_LabsId",
                table: "CheckUps",
                column: "LabsId");

            // With Restrict, deleting a LabHolder row that is still referenced by a visit fails in
            // the database.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_LabHolder_LabsId",
                table: "CheckUps",
                column: "LabsId",
                principalTable: "LabHolder",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first, because the referenced LabHolder table cannot be
            // dropped while it exists.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_LabHolder_LabsId",
                table: "CheckUps");

            migrationBuilder.DropTable(
                name: "LabHolder");

            // The index is dropped before the column, because SQL Server refuses to drop a column
            // that an index still uses.
            migrationBuilder.DropIndex(
                name: "IX_CheckUps_LabsId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "LabsId",
                table: "CheckUps");
        }
    }
}
