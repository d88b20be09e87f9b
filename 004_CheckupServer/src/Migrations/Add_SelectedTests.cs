/*
 * An Entity Framework Core migration that adds a SelectedTaskData table and links CheckUps rows to
 * it. Up makes the three information and examination foreign-key columns on CheckUps required and
 * switches their constraints from Restrict to Cascade. It then creates the new table with five
 * boolean test flags and points a nullable CheckUps.SelectedTasksId column at it. Down undoes each
 * step and returns the three columns to nullable with Restrict constraints.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class Add_SelectedTests : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The three existing constraints are removed first, because the columns they cover are
            // altered below; they are recreated afterwards under the same names.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                table: "CheckUps");

            // Switching to nullable: false has no default value, so on SQL Server the ALTER fails
            // if any existing CheckUps row still holds NULL here; such rows need a value before
            // this runs. The same holds for the next two columns.
            migrationBuilder.AlterColumn<int>(
                name: "PhysicalExaminationId",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);

            migrationBuilder.AlterColumn<int>(
                name: "PersonalInformationId",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);

            migrationBuilder.AlterColumn<int>(
                name: "OccupationalInformationId",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);

            // Nullable, so existing CheckUps rows receive NULL and need no default; a check-up may
            // therefore have no selected-test record.
            migrationBuilder.AddColumn<int>(
                name: "SelectedTasksId",
                table: "CheckUps",
                nullable: true);

            // Id is an identity column numbered by the database. RowVersion is a rowversion column
            // that SQL Server updates on each row change, so EF can use it to detect concurrent
            // edits. Each test flag is a non-nullable bit.
            migrationBuilder.CreateTable(
                name: "SelectedTaskData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn),
                    RowVersion = table.Column<byte[]>(rowVersion: true, nullable: true),
                    IsSpirometryTested = table.Column<bool>(nullable: false),
                    IsVisualAcuityTested = table.Column<bool>(nullable: false),
                    IsColorBlindnessTested = table.Column<bool>(nullable: false),
                    IsOccupationalVisionTested = table.Column<bool>(nullable: false),
                    IsAudiometryTested = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SelectedTaskData", x => x.Id);
                });

            // Indexes the new foreign-key column so joins and lookups from SelectedTaskData back
            // to CheckUps do not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_SelectedTasksId",
                table: "CheckUps",
                column: "SelectedTasksId");

            // Cascade here and in the next two constraints means deleting a referenced principal
            // row also deletes every CheckUps row pointing at it; before this migration such a
            // delete was blocked.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId",
                principalTable: "OccupationalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId",
                principalTable: "PersonalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                table: "CheckUps",
                column: "PhysicalExaminationId",
                principalTable: "PhysicalExamination",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Restrict blocks deleting a SelectedTaskData row while any CheckUps row references
            // it; rows whose SelectedTasksId is NULL reference nothing.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_SelectedTaskData_SelectedTasksId",
                table: "CheckUps",
                column: "SelectedTasksId",
                principalTable: "SelectedTaskData",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverts Up; any data in SelectedTaskData and in SelectedTasksId is lost when the table
        /// and column are dropped.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                table: "CheckUps");

            // All four constraints are dropped before the table, since SQL Server refuses to drop
            // a table that a foreign key still references.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_SelectedTaskData_SelectedTasksId",
                table: "CheckUps");

            migrationBuilder.DropTable(
                name: "SelectedTaskData");

            migrationBuilder.DropIndex(
                name: "IX_CheckUps_SelectedTasksId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "SelectedTasksId",
                table: "CheckUps");

            // Returning to nullable cannot conflict with existing data, so this step and the next
            // two always accept the current rows.
            migrationBuilder.AlterColumn<int>(
                name: "PhysicalExaminationId",
                table: "CheckUps",
                nullable: true,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<int>(
                name: "PersonalInformationId",
                table: "CheckUps",
                nullable: true,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<int>(
                name: "OccupationalInformationId",
                table: "CheckUps",
                nullable: true,
                oldClrType: typeof(int));

            // Recreated with Restrict, the rule in force before Up: a principal row cannot be
            // deleted while a check-up still refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId",
                principalTable: "OccupationalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId",
                principalTable: "PersonalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                table: "CheckUps",
                column: "PhysicalExaminationId",
                principalTable: "PhysicalExamination",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
