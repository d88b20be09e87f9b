/*
 * Renames the column that ties eleven per-visit tables to Visits from CheckUpId to VisitId, and
 * Down renames it back. The foreign key and index names contain the column name, so each direction
 * works in four phases over the same eleven tables: drop the foreign keys, drop the indexes,
 * rename the columns, then create unique indexes and cascade-delete foreign keys whose names use
 * the new column. The other half of the partial class RenameTable2 binds it to CheckUpDbContext
 * and holds the target model, where each of these tables is linked one-to-one to a Visit.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class RenameTable2 : Migration
    {
        /// <summary>
        /// Up drops every constraint and index that names CheckUpId before any rename, so once the
        /// column is called VisitId no object in these tables still carries the old name. The
        /// rename keeps the stored values, so each child row still points at the same Visits.Id
        /// when the method ends.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // From this call until the matching AddForeignKey near the end of Up,
            // AudiogramData.CheckUpId is not checked against Visits. In the target model this
            // table is reached from Visit through the Audiometry navigation.
            migrationBuilder.DropForeignKey(
                name: "FK_AudiogramData_Visits_CheckUpId",
                table: "AudiogramData");

            // The name follows the FK_{table}_{principal}_{column} pattern, which is why the key
            // is dropped here and added again under a new name instead of being kept. The target
            // model exposes this row as Visit.ColorBlindnessTest.
            migrationBuilder.DropForeignKey(
                name: "FK_IshiharaData_Visits_CheckUpId",
                table: "IshiharaData");

            // LabHolder is reached from Visit through the Labs navigation in the target model; its
            // key is dropped for the same naming reason as the others.
            migrationBuilder.DropForeignKey(
                name: "FK_LabHolder_Visits_CheckUpId",
                table: "LabHolder");

            // OccupationalInformation has one row per visit in the target model; its old key goes
            // now so the column can be renamed without a constraint still naming CheckUpId.
            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalInformation_Visits_CheckUpId",
                table: "OccupationalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalVisionData_Visits_CheckUpId",
                table: "OccupationalVisionData");

            // PersonalInformation follows the same pattern; the names dropped here must match the
            // names created under CheckUpId, or this call fails and the migration stops.
            migrationBuilder.DropForeignKey(
                name: "FK_PersonalInformation_Visits_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PhysicalExamination_Visits_CheckUpId",
                table: "PhysicalExamination");

            migrationBuilder.DropForeignKey(
                name: "FK_ReportData_Visits_CheckUpId",
                table: "ReportData");

            // SelectedTaskData is reached from Visit as SelectedTasks; dropping its key follows
            // the same rule as the ten calls around it.
            migrationBuilder.DropForeignKey(
                name: "FK_SelectedTaskData_Visits_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropForeignKey(
                name: "FK_SpirometryData_Visits_CheckUpId",
                table: "SpirometryData");

            // Last of the eleven foreign key drops; after this no table in the set is constrained
            // against Visits until the AddForeignKey phase.
            migrationBuilder.DropForeignKey(
                name: "FK_VisualAcuityData_Visits_CheckUpId",
                table: "VisualAcuityData");

            // The index phase runs after every foreign key is gone and before the renames. Each of
            // these indexes was unique on CheckUpId, which is what held each table to at most one
            // row per visit; during the rename phase nothing enforces that rule.
            migrationBuilder.DropIndex(
                name: "IX_VisualAcuityData_CheckUpId",
                table: "VisualAcuityData");

            migrationBuilder.DropIndex(
                name: "IX_SpirometryData_CheckUpId",
                table: "SpirometryData");

            migrationBuilder.DropIndex(
                name: "IX_SelectedTaskData_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropIndex(
                name: "IX_ReportData_CheckUpId",
                table: "ReportData");

            migrationBuilder.DropIndex(
                name: "IX_PhysicalExamination_CheckUpId",
                table: "PhysicalExamination");

            // PersonalInformation's index is dropped under its old name; the replacement on
            // VisitId is created after the rename with the same uniqueness.
            migrationBuilder.DropIndex(
                name: "IX_PersonalInformation_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropIndex(
                name: "IX_OccupationalVisionData_CheckUpId",
                table: "OccupationalVisionData");

            migrationBuilder.DropIndex(
                name: "IX_OccupationalInformation_CheckUpId",
                table: "OccupationalInformation");

            migrationBuilder.DropIndex(
                name: "IX_LabHolder_CheckUpId",
                table: "LabHolder");

            migrationBuilder.DropIndex(
                name: "IX_IshiharaData_CheckUpId",
                table: "IshiharaData");

            // Last index drop; every table now has a bare CheckUpId column with no index or
            // constraint that names it, which is the state the renames need.
            migrationBuilder.DropIndex(
                name: "IX_AudiogramData_CheckUpId",
                table: "AudiogramData");

            // RenameColumn changes only the name and keeps the stored values; dropping and adding
            // a column would lose every link to a visit. Each call touches only its own table, so
            // the order among the eleven tables has no effect on the result.
            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "VisualAcuityData",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "SpirometryData",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "SelectedTaskData",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "ReportData",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "PhysicalExamination",
                newName: "VisitId");

            // PersonalInformation gets the VisitId name that its entity in the target model maps
            // through HasForeignKey.
            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "PersonalInformation",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "OccupationalVisionData",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "OccupationalInformation",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "LabHolder",
                newName: "VisitId");

            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "IshiharaData",
                newName: "VisitId");

            // Last rename; from here every one of the eleven tables has a VisitId column holding
            // the values that were in CheckUpId.
            migrationBuilder.RenameColumn(
                name: "CheckUpId",
                table: "AudiogramData",
                newName: "VisitId");

            // The unique indexes are recreated on the renamed column. unique: true keeps the
            // one-row-per-visit rule that the target model states with
            // HasIndex("VisitId").IsUnique(); the values were already unique under the dropped
            // index, so no duplicates block the creation.
            migrationBuilder.CreateIndex(
                name: "IX_VisualAcuityData_VisitId",
                table: "VisualAcuityData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SpirometryData_VisitId",
                table: "SpirometryData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SelectedTaskData_VisitId",
                table: "SelectedTaskData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ReportData_VisitId",
                table: "ReportData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_PhysicalExamination_VisitId",
                table: "PhysicalExamination",
                column: "VisitId",
                unique: true);

            // PersonalInformation's unique index; if two rows ever shared a visit, this call would
            // fail and leave the table without an index.
            migrationBuilder.CreateIndex(
                name: "IX_PersonalInformation_VisitId",
                table: "PersonalInformation",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalVisionData_VisitId",
                table: "OccupationalVisionData",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalInformation_VisitId",
                table: "OccupationalInformation",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_LabHolder_VisitId",
                table: "LabHolder",
                column: "VisitId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_IshiharaData_VisitId",
                table: "IshiharaData",
                column: "VisitId",
                unique: true);

            // Last of the eleven unique indexes, on AudiogramData; the foreign keys added next
            // reuse these columns.
            migrationBuilder.CreateIndex(
                name: "IX_AudiogramData_VisitId",
                table: "AudiogramData",
                column: "VisitId",
                unique: true);

            // Foreign keys come last because they reference the VisitId column that the renames
            // produced. Cascade means that deleting a Visits row also deletes its AudiogramData
            // row, which matches OnDelete(DeleteBehavior.Cascade) in the target model. The values
            // were held to Visits.Id by the key dropped at the start, so they still match when
            // this one is added.
            migrationBuilder.AddForeignKey(
                name: "FK_AudiogramData_Visits_VisitId",
                table: "AudiogramData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // IshiharaData is linked back to Visits.Id; removing a visit also removes its
            // colour-plate row.
            migrationBuilder.AddForeignKey(
                name: "FK_IshiharaData_Visits_VisitId",
                table: "IshiharaData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // LabHolder is linked the same way, so the LabViewJson blob stored per visit goes when
            // its visit is deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_LabHolder_Visits_VisitId",
                table: "LabHolder",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalInformation_Visits_VisitId",
                table: "OccupationalInformation",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // OccupationalVisionData links to Visits with cascade delete, like the other ten
            // tables.
            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalVisionData_Visits_VisitId",
                table: "OccupationalVisionData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PersonalInformation_Visits_VisitId",
                table: "PersonalInformation",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PhysicalExamination_Visits_VisitId",
                table: "PhysicalExamination",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // ReportData is linked the same way; the target model reaches it from Visit as Report.
            migrationBuilder.AddForeignKey(
                name: "FK_ReportData_Visits_VisitId",
                table: "ReportData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SelectedTaskData_Visits_VisitId",
                table: "SelectedTaskData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SpirometryData_Visits_VisitId",
                table: "SpirometryData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Final step of Up; after it, the schema matches the target model's VisitId names for
            // all eleven dependent tables.
            migrationBuilder.AddForeignKey(
                name: "FK_VisualAcuityData_Visits_VisitId",
                table: "VisualAcuityData",
                column: "VisitId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Down mirrors Up with the names swapped: the same four phases in the same order, ending
        /// with CheckUpId columns, IX_..._CheckUpId unique indexes and FK_..._Visits_CheckUpId
        /// cascade keys. The Visits table and its Candidate key are left alone. It needs the
        /// VisitId-named objects that Up created to exist under exactly these names.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reversing starts with the keys, for the same reason as in Up: they name the column
            // that is about to change.
            migrationBuilder.DropForeignKey(
                name: "FK_AudiogramData_Visits_VisitId",
                table: "AudiogramData");

            migrationBuilder.DropForeignKey(
                name: "FK_IshiharaData_Visits_VisitId",
                table: "IshiharaData");

            migrationBuilder.DropForeignKey(
                name: "FK_LabHolder_Visits_VisitId",
                table: "LabHolder");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalInformation_Visits_VisitId",
                table: "OccupationalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalVisionData_Visits_VisitId",
                table: "OccupationalVisionData");

            // PersonalInformation's VisitId key goes before its index and column are touched.
            migrationBuilder.DropForeignKey(
                name: "FK_PersonalInformation_Visits_VisitId",
                table: "PersonalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PhysicalExamination_Visits_VisitId",
                table: "PhysicalExamination");

            migrationBuilder.DropForeignKey(
                name: "FK_ReportData_Visits_VisitId",
                table: "ReportData");

            migrationBuilder.DropForeignKey(
                name: "FK_SelectedTaskData_Visits_VisitId",
                table: "SelectedTaskData");

            migrationBuilder.DropForeignKey(
                name: "FK_SpirometryData_Visits_VisitId",
                table: "SpirometryData");

            // Last foreign key dropped in Down; the eleven VisitId columns are now unchecked
            // against Visits until the keys are added back.
            migrationBuilder.DropForeignKey(
                name: "FK_VisualAcuityData_Visits_VisitId",
                table: "VisualAcuityData");

            // The VisitId unique indexes are dropped so that no index names the old column after
            // the rename back.
            migrationBuilder.DropIndex(
                name: "IX_VisualAcuityData_VisitId",
                table: "VisualAcuityData");

            migrationBuilder.DropIndex(
                name: "IX_SpirometryData_VisitId",
                table: "SpirometryData");

            migrationBuilder.DropIndex(
                name: "IX_SelectedTaskData_VisitId",
                table: "SelectedTaskData");

            migrationBuilder.DropIndex(
                name: "IX_ReportData_VisitId",
                table: "ReportData");

            migrationBuilder.DropIndex(
                name: "IX_PhysicalExamination_VisitId",
                table: "PhysicalExamination");

            migrationBuilder.DropIndex(
                name: "IX_PersonalInformation_VisitId",
                table: "PersonalInformation");

            migrationBuilder.DropIndex(
                name: "IX_OccupationalVisionData_VisitId",
                table: "OccupationalVisionData");

            migrationBuilder.DropIndex(
                name: "IX_OccupationalInformation_VisitId",
                table: "OccupationalInformation");

            migrationBuilder.DropIndex(
                name: "IX_LabHolder_VisitId",
                table: "LabHolder");

            migrationBuilder.DropIndex(
                name: "IX_IshiharaData_VisitId",
                table: "IshiharaData");

            // After this drop no object in the eleven tables names VisitId, so the renames can
            // run.
            migrationBuilder.DropIndex(
                name: "IX_AudiogramData_VisitId",
                table: "AudiogramData");

            // Renaming back keeps the values, just as in Up, so the links to visits survive a
            // round trip through Up and Down.
            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "VisualAcuityData",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "SpirometryData",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "SelectedTaskData",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "ReportData",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "PhysicalExamination",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "PersonalInformation",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "OccupationalVisionData",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "OccupationalInformation",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "LabHolder",
                newName: "CheckUpId");

            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "IshiharaData",
                newName: "CheckUpId");

            // Last rename back; every table again has a CheckUpId column.
            migrationBuilder.RenameColumn(
                name: "VisitId",
                table: "AudiogramData",
                newName: "CheckUpId");

            // The unique indexes on CheckUpId are restored; the values kept their uniqueness under
            // the VisitId index, so creating them meets no duplicates.
            migrationBuilder.CreateIndex(
                name: "IX_VisualAcuityData_CheckUpId",
                table: "VisualAcuityData",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SpirometryData_CheckUpId",
                table: "SpirometryData",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_SelectedTaskData_CheckUpId",
                table: "SelectedTaskData",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ReportData_CheckUpId",
                table: "ReportData",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_PhysicalExamination_CheckUpId",
                table: "PhysicalExamination",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_PersonalInformation_CheckUpId",
                table: "PersonalInformation",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalVisionData_CheckUpId",
                table: "OccupationalVisionData",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalInformation_CheckUpId",
                table: "OccupationalInformation",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_LabHolder_CheckUpId",
                table: "LabHolder",
                column: "CheckUpId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_IshiharaData_CheckUpId",
                table: "IshiharaData",
                column: "CheckUpId",
                unique: true);

            // Last unique index restored, on AudiogramData.
            migrationBuilder.CreateIndex(
                name: "IX_AudiogramData_CheckUpId",
                table: "AudiogramData",
                column: "CheckUpId",
                unique: true);

            // Keys to Visits.Id come back with cascade delete, matching what existed before Up
            // ran; the values still reference existing visits because the VisitId keys held them
            // there.
            migrationBuilder.AddForeignKey(
                name: "FK_AudiogramData_Visits_CheckUpId",
                table: "AudiogramData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_IshiharaData_Visits_CheckUpId",
                table: "IshiharaData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_LabHolder_Visits_CheckUpId",
                table: "LabHolder",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalInformation_Visits_CheckUpId",
                table: "OccupationalInformation",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalVisionData_Visits_CheckUpId",
                table: "OccupationalVisionData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // PersonalInformation regains its CheckUpId key with the same cascade rule.
            migrationBuilder.AddForeignKey(
                name: "FK_PersonalInformation_Visits_CheckUpId",
                table: "PersonalInformation",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PhysicalExamination_Visits_CheckUpId",
                table: "PhysicalExamination",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_ReportData_Visits_CheckUpId",
                table: "ReportData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SelectedTaskData_Visits_CheckUpId",
                table: "SelectedTaskData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SpirometryData_Visits_CheckUpId",
                table: "SpirometryData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Final step of Down; the eleven tables are back to the CheckUpId naming with the same
            // keys, indexes and delete behaviour as before Up.
            migrationBuilder.AddForeignKey(
                name: "FK_VisualAcuityData_Visits_CheckUpId",
                table: "VisualAcuityData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
