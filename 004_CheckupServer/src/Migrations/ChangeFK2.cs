/*
 * Moves the one-to-one links between a CheckUps row and its four detail tables
 * (OccupationalInformation, PersonalInformation, PhysicalExamination, SelectedTaskData) from id
 * columns on CheckUps to a VisitId column on each detail table. Up runs strictly in sequence. It
 * drops the old keys and indexes, adds VisitId, copies each link across with SQL Server UPDATE
 * joins, drops the old columns, then adds unique indexes and cascading keys. Down takes the same
 * steps in reverse to restore the earlier shape, but copies no link data back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class ChangeFK2 : Migration
    {
        /// <summary>
        /// Steps run in the order written. The copy in the middle needs both the new VisitId
        /// columns and the old CheckUps id columns to exist at that moment, so the add, copy and
        /// drop groups cannot be reordered.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign keys go first because a column cannot be dropped while a foreign key or
            // index still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_SelectedTaskData_SelectedTasksId",
                table: "CheckUps");

            // These indexes cover the four CheckUps columns dropped further down, so they must be
            // removed before those columns.
            migrationBuilder.DropIndex(
                name: "IX_CheckUps_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropIndex(
                name: "IX_CheckUps_PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropIndex(
                name: "IX_CheckUps_PhysicalExaminationId",
                table: "CheckUps");

            migrationBuilder.DropIndex(
                name: "IX_CheckUps_SelectedTasksId",
                table: "CheckUps");

            // The new column is non-null, so every existing row is filled with 0 until the updates
            // below overwrite it. A detail row that no CheckUps row points to keeps 0.
            migrationBuilder.AddColumn<int>(
                name: "VisitId",
                table: "SelectedTaskData",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "VisitId",
                table: "PhysicalExamination",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "VisitId",
                table: "PersonalInformation",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "VisitId",
                table: "OccupationalInformation",
                nullable: false,
                defaultValue: 0);

            // Each child row takes the id of the visit that pointed to it, before the old link
            // columns on CheckUps are dropped.
            migrationBuilder.Sql(
                "UPDATE t SET t.[VisitId] = c.[Id] FROM [OccupationalInformation] t INNER JOIN [CheckUps] c ON c.[OccupationalInformationId] = t.[Id]");

            // The INNER JOIN touches only rows that some visit points to. If two visits pointed at
            // the same detail row, that row ends up holding just one of their ids.
            migrationBuilder.Sql(
                "UPDATE t SET t.[VisitId] = c.[Id] FROM [PersonalInformation] t INNER JOIN [CheckUps] c ON c.[PersonalInformationId] = t.[Id]");

            migrationBuilder.Sql(
                "UPDATE t SET t.[VisitId] = c.[Id] FROM [PhysicalExamination] t INNER JOIN [CheckUps] c ON c.[PhysicalExaminationId] = t.[Id]");

            // A CheckUps row whose SelectedTasksId is null matches nothing in this join, because
            // null never equals an Id, so no SelectedTaskData row receives that visit's id.
            migrationBuilder.Sql(
                "UPDATE t SET t.[VisitId] = c.[Id] FROM [SelectedTaskData] t INNER JOIN [CheckUps] c ON c.[SelectedTasksId] = t.[Id]");

            // Dropped only after all four updates, since each join reads these columns to find the
            // visit id.
            migrationBuilder.DropColumn(
                name: "OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "PhysicalExaminationId",
                table: "CheckUps");

            migrationBuilder.DropColumn(
                name: "SelectedTasksId",
                table: "CheckUps");

            // The unique indexes let each visit own at most one row per detail table. Creating one
            // fails if two rows already share a VisitId, for example two unlinked rows both still
            // holding 0.
            migrationBuilder.CreateIndex(
                name: "IX_SelectedTaskData_CheckUpId",
                table: "SelectedTaskData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_PhysicalExamination_CheckUpId",
                table: "PhysicalExamination",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_PersonalInformation_CheckUpId",
                table: "PersonalInformation",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalInformation_CheckUpId",
                table: "OccupationalInformation",
                column: "VisitId",
                unique: true);

            // With cascade delete, removing a CheckUps row also removes its rows in all four
            // detail tables. Adding each key requires every VisitId to match an existing
            // CheckUps.Id; a leftover 0 passes only if some CheckUps row has Id 0.
            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalInformation_CheckUps_CheckUpId",
                table: "OccupationalInformation",
                column: "VisitId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PersonalInformation_CheckUps_CheckUpId",
                table: "PersonalInformation",
                column: "VisitId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PhysicalExamination_CheckUps_CheckUpId",
                table: "PhysicalExamination",
                column: "VisitId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SelectedTaskData_CheckUps_CheckUpId",
                table: "SelectedTaskData",
                column: "VisitId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Restores the previous schema in reverse order. The links are not carried back, because
        /// VisitId is dropped before the CheckUps columns are recreated, so nothing can be joined
        /// to refill them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys and indexes on VisitId are removed before the column itself, for the
            // same reason as in Up.
            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalInformation_CheckUps_CheckUpId",
                table: "OccupationalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PersonalInformation_CheckUps_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PhysicalExamination_CheckUps_CheckUpId",
                table: "PhysicalExamination");

            migrationBuilder.DropForeignKey(
                name: "FK_SelectedTaskData_CheckUps_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropIndex(
                name: "IX_SelectedTaskData_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropIndex(
                name: "IX_PhysicalExamination_CheckUpId",
                table: "PhysicalExamination");

            migrationBuilder.DropIndex(
                name: "IX_PersonalInformation_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropIndex(
                name: "IX_OccupationalInformation_CheckUpId",
                table: "OccupationalInformation");

            // Once these columns are gone, the information about which visit owned which detail
            // row exists nowhere in the schema.
            migrationBuilder.DropColumn(
                name: "VisitId",
                table: "SelectedTaskData");

            migrationBuilder.DropColumn(
                name: "VisitId",
                table: "PhysicalExamination");

            migrationBuilder.DropColumn(
                name: "VisitId",
                table: "PersonalInformation");

            migrationBuilder.DropColumn(
                name: "VisitId",
                table: "OccupationalInformation");

            // Each existing CheckUps row gets 0 in the three non-null columns. Nothing copies the
            // VisitId values back, so 0 is what the foreign keys added below will check.
            migrationBuilder.AddColumn<int>(
                name: "OccupationalInformationId",
                table: "CheckUps",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "PersonalInformationId",
                table: "CheckUps",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "PhysicalExaminationId",
                table: "CheckUps",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Unlike the other three, this column is nullable, so existing rows get null here
            // rather than 0, and null passes its foreign key check without a matching row.
            migrationBuilder.AddColumn<int>(
                name: "SelectedTasksId",
                table: "CheckUps",
                type: "int",
                nullable: true);

            // These indexes are non-unique, so several CheckUps rows may again point at the same
            // detail row.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId");

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId");

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_PhysicalExaminationId",
                table: "CheckUps",
                column: "PhysicalExaminationId");

            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_SelectedTasksId",
                table: "CheckUps",
                column: "SelectedTasksId");

            // Each of these keys checks every existing value in its column against the detail
            // table's Id, so a restored 0 needs a detail row with Id 0 for the key to be added.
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

            // Restrict blocks deleting a SelectedTaskData row while a CheckUps row still refers to
            // it. The other three keys instead cascade, deleting the visit when its detail row is
            // deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_SelectedTaskData_SelectedTasksId",
                table: "CheckUps",
                column: "SelectedTasksId",
                principalTable: "SelectedTaskData",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
