/*
 * Schema migration that links each CheckUps row to an optional row in a new ReportData table
 * holding conclusion text, suggestion text and a binary report payload. Up adds the column,
 * creates the table, then indexes the column and constrains it to the table, while Down removes
 * these, dropping the foreign key first.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable once CheckNamespace
namespace Checkup.Server.Migrations
{
    public partial class ReportData : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so existing CheckUps rows stay valid without a report; null means no report
            // is linked.
            migrationBuilder.AddColumn<int>(
                name: "ReportId",
                table: "CheckUps",
                nullable: true);

            // SQL Server fills Id as an identity column and updates RowVersion on every row
            // change, which supports optimistic concurrency checks.
            migrationBuilder.CreateTable(
                name: "ReportData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    RowVersion = table.Column<byte[]>(rowVersion: true, nullable: true),
                    FinalConclusion = table.Column<string>(nullable: true),
                    FinalSuggestion = table.Column<string>(nullable: true),
                    ConfinedSpaceReportJSON = table.Column<byte[]>(nullable: true)
                },
                constraints: table => { table.PrimaryKey("PK_ReportData", x => x.Id); });

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_ReportId",
                table: "CheckUps",
                column: "ReportId");

            // Restrict makes the database refuse to delete a ReportData row that a CheckUp still
            // references.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_ReportData_ReportId",
                table: "CheckUps",
                column: "ReportId",
                principalTable: "ReportData",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint must go before its principal table can be dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_ReportData_ReportId",
                table: "CheckUps");

            migrationBuilder.DropTable(
                name: "ReportData");

            migrationBuilder.DropIndex(
                name: "IX_CheckUps_ReportId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "ReportId",
                table: "CheckUps");
        }
    }
}
