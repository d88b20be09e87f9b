/*
 * Adds optional occupational-vision results to each checkup record. Up adds a nullable
 * OccupationalVisionTestId column to CheckUps, creates the OccupationalVisionData table, indexes
 * the new column and links it to that table with a foreign key. Down undoes these steps in reverse
 * dependency order. The paired designer class carries the model snapshot that EF Core compares
 * against for later migrations.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class OccupationalVisionTest : Migration
    {
        /// <summary>
        /// The foreign key comes last because it needs both the new column and its principal table
        /// to exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing CheckUps rows simply get null and need no
            // default value.
            migrationBuilder.AddColumn<int>(
                name: "OccupationalVisionTestId",
                table: "CheckUps",
                nullable: true);

            // The database assigns Id through an identity column. RowVersion is a rowversion
            // column, which the model uses as its concurrency token.
            migrationBuilder.CreateTable(
                name: "OccupationalVisionData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn),
                    RowVersion = table.Column<byte[]>(rowVersion: true, nullable: true),
                    Fusion = table.Column<byte>(nullable: false),
                    RightVisualAcuity = table.Column<string>(nullable: true),
                    LeftVisualAcuity = table.Column<string>(nullable: true),
                    BionocularVisualAcuity = table.Column<string>(nullable: true),
                    DepthPerception = table.Column<int>(nullable: false),
                    ColorVision_Image1 = table.Column<byte>(nullable: false),
                    ColorVision_Image2 = table.Column<byte>(nullable: false),
                    ColorVision_Image3 = table.Column<byte>(nullable: false),
                    ColorVision_Image4 = table.Column<byte>(nullable: false),
                    ColorVision_Image5 = table.Column<byte>(nullable: false),
                    ColorVision_Image6 = table.Column<byte>(nullable: false),
                    HorizontalPhoria = table.Column<double>(nullable: false),
                    VerticalPhoria = table.Column<double>(nullable: false),
                    RightVisualField = table.Column<double>(nullable: false),
                    LeftVisualField = table.Column<double>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OccupationalVisionData", x => x.Id);
                });

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_OccupationalVisionTestId",
                table: "CheckUps",
                column: "OccupationalVisionTestId");

            // With Restrict, deleting an OccupationalVisionData row that a checkup still
            // references fails. This differs from the cascade on the Candidate link.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalVisionData_OccupationalVisionTestId",
                table: "CheckUps",
                column: "OccupationalVisionTestId",
                principalTable: "OccupationalVisionData",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint must go first, because the table cannot be dropped while a foreign
            // key still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalVisionData_OccupationalVisionTestId",
                table: "CheckUps");

            migrationBuilder.DropTable(
                name: "OccupationalVisionData");

            // The index is dropped before the column it covers.
            migrationBuilder.DropIndex(
                name: "IX_CheckUps_OccupationalVisionTestId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "OccupationalVisionTestId",
                table: "CheckUps");
        }
    }
}
