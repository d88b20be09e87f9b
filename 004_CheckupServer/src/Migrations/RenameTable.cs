/*
 * Renames the SQL Server table CheckUps to Visits for CheckUpDbContext and keeps its rows and
 * every relationship that points at it. Up first drops the foreign keys that reference the table,
 * along with the table's own key to Candidates. It then drops the primary key, renames the table
 * and its CandidateId index, and re-creates the key and all twelve foreign keys under names built
 * from Visits. Down runs the same sequence in reverse to restore the CheckUps names.
 * BuildTargetModel records the entity model as it stands after this migration: each Candidate owns
 * many Visits, and each Visit owns at most one row in each of eleven result tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace Checkup.Server.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to CheckUpDbContext, so the tooling offers it
    /// only for that context. The Migration attribute supplies the id that EF Core stores in its
    /// migrations history table and sorts on to decide the order in which migrations apply. The
    /// string must stay unique and unchanged once the migration has run against any database.
    /// </summary>
    [DbContext(typeof(Databases.CheckUpDbContext))]
    [Migration("20191014161910_RenameTable")]
    public class RenameTable : Migration
    {
        /// <summary>
        /// Applies the rename; the steps run in the order they are added to the builder, and that
        /// order matters. SQL Server refuses to drop a primary key while any foreign key still
        /// references it. For that reason every referencing constraint goes first and comes back
        /// only after the new key exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // First of the eleven child-table constraints that point at CheckUps.Id. Each is
            // dropped by its exact current name and re-added further down with a name built from
            // Visits. If the database holds a constraint under a different name than
            // FK_<table>_CheckUps_CheckUpId, this command fails and the later steps never run.
            migrationBuilder.DropForeignKey(
                name: "FK_AudiogramData_CheckUps_CheckUpId",
                table: "AudiogramData");

            // This constraint lives on CheckUps itself and points at Candidates, so it does not
            // block dropping the primary key. It is dropped so it can be re-created as
            // FK_Visits_Candidates_CandidateId, because renaming a table leaves the names of its
            // constraints untouched.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_Candidates_CandidateId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_IshiharaData_CheckUps_CheckUpId",
                table: "IshiharaData");

            migrationBuilder.DropForeignKey(
                name: "FK_LabHolder_CheckUps_CheckUpId",
                table: "LabHolder");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalInformation_CheckUps_CheckUpId",
                table: "OccupationalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalVisionData_CheckUps_CheckUpId",
                table: "OccupationalVisionData");

            migrationBuilder.DropForeignKey(
                name: "FK_PersonalInformation_CheckUps_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PhysicalExamination_CheckUps_CheckUpId",
                table: "PhysicalExamination");

            migrationBuilder.DropForeignKey(
                name: "FK_ReportData_CheckUps_CheckUpId",
                table: "ReportData");

            migrationBuilder.DropForeignKey(
                name: "FK_SelectedTaskData_CheckUps_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropForeignKey(
                name: "FK_SpirometryData_CheckUps_CheckUpId",
                table: "SpirometryData");

            // Last referencing constraint. After this step nothing in the database depends on
            // PK_CheckUps, which the next call requires.
            migrationBuilder.DropForeignKey(
                name: "FK_VisualAcuityData_CheckUps_CheckUpId",
                table: "VisualAcuityData");

            // The key is dropped by name only so it can be re-added as PK_Visits. The Id column
            // and its values are not touched.
            migrationBuilder.DropPrimaryKey(
                name: "PK_CheckUps",
                table: "CheckUps");

            // The table is renamed in place, so its rows and identity values stay and no data is
            // copied. From here on, every operation in Up must refer to the table as Visits, as
            // the calls below do.
            migrationBuilder.RenameTable(
                name: "CheckUps",
                newName: "Visits");

            // A table rename keeps the old names of its indexes, so the non-unique CandidateId
            // index is renamed explicitly to IX_Visits_CandidateId. The table argument already
            // uses the new name because the rename above has run by the time this executes.
            migrationBuilder.RenameIndex(
                name: "IX_CheckUps_CandidateId",
                table: "Visits",
                newName: "IX_Visits_CandidateId");

            // Re-creates the key on the same Id column. Adding it builds the key's index over
            // every existing row, so the cost of this step grows with the size of the table. The
            // Id values were unique under the old key and have not changed, so creating the
            // constraint cannot hit duplicates.
            migrationBuilder.AddPrimaryKey(
                name: "PK_Visits",
                table: "Visits",
                column: "Id");

            // Re-adds each child constraint against Visits.Id. Only the constraint name and the
            // principal table change; the dependent column stays CheckUpId. SQL Server checks
            // existing rows when the constraint is added. They already met the dropped constraint
            // on the same column, so they pass unless rows changed in between. Cascade means
            // deleting a visit also deletes this dependent row.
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

            // Restores the link from each visit to its candidate under the new table's name. With
            // cascade, deleting a Candidates row deletes its Visits rows, and those deletions
            // cascade again into the eleven child tables. Example: a candidate with two visits,
            // each with all eleven results recorded, loses 2 visit rows and 22 child rows in one
            // delete.
            migrationBuilder.AddForeignKey(
                name: "FK_Visits_Candidates_CandidateId",
                table: "Visits",
                column: "CandidateId",
                principalTable: "Candidates",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Last of the twelve constraints re-created. Once it exists, every reference dropped
            // at the start of Up is back under a Visits-based name.
            migrationBuilder.AddForeignKey(
                name: "FK_VisualAcuityData_Visits_CheckUpId",
                table: "VisualAcuityData",
                column: "CheckUpId",
                principalTable: "Visits",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Reverts Up, with the same ordering for the same reason. All twelve Visits-named
        /// constraints must be gone before PK_Visits can be dropped. The CheckUps-named constraints
        /// can be re-added only after PK_CheckUps exists. The names dropped here must match exactly
        /// the ones Up created, or the first mismatching step fails.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops, by their Visits-based names, the constraints that Up created.
            migrationBuilder.DropForeignKey(
                name: "FK_AudiogramData_Visits_CheckUpId",
                table: "AudiogramData");

            migrationBuilder.DropForeignKey(
                name: "FK_IshiharaData_Visits_CheckUpId",
                table: "IshiharaData");

            migrationBuilder.DropForeignKey(
                name: "FK_LabHolder_Visits_CheckUpId",
                table: "LabHolder");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalInformation_Visits_CheckUpId",
                table: "OccupationalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_OccupationalVisionData_Visits_CheckUpId",
                table: "OccupationalVisionData");

            migrationBuilder.DropForeignKey(
                name: "FK_PersonalInformation_Visits_CheckUpId",
                table: "PersonalInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_PhysicalExamination_Visits_CheckUpId",
                table: "PhysicalExamination");

            migrationBuilder.DropForeignKey(
                name: "FK_ReportData_Visits_CheckUpId",
                table: "ReportData");

            migrationBuilder.DropForeignKey(
                name: "FK_SelectedTaskData_Visits_CheckUpId",
                table: "SelectedTaskData");

            migrationBuilder.DropForeignKey(
                name: "FK_SpirometryData_Visits_CheckUpId",
                table: "SpirometryData");

            // The candidate constraint sits on Visits itself. It is dropped in the same pass, so
            // no constraint named after Visits remains on the table once it is renamed back.
            migrationBuilder.DropForeignKey(
                name: "FK_Visits_Candidates_CandidateId",
                table: "Visits");

            migrationBuilder.DropForeignKey(
                name: "FK_VisualAcuityData_Visits_CheckUpId",
                table: "VisualAcuityData");

            // With no constraint left referencing it, the key can now be dropped.
            migrationBuilder.DropPrimaryKey(
                name: "PK_Visits",
                table: "Visits");

            // Renames the table back in place; as in Up, rows and identity values survive.
            migrationBuilder.RenameTable(
                name: "Visits",
                newName: "CheckUps");

            // Restores the original index name. The table argument is CheckUps because the rename
            // has already run.
            migrationBuilder.RenameIndex(
                name: "IX_Visits_CandidateId",
                table: "CheckUps",
                newName: "IX_CheckUps_CandidateId");

            // Rebuilds the key under its original name so the constraints below have a principal
            // key to reference.
            migrationBuilder.AddPrimaryKey(
                name: "PK_CheckUps",
                table: "CheckUps",
                column: "Id");

            // Re-adds the constraints with their original names and cascade behavior. Their order
            // differs from Up, which has no effect, because each of them only needs PK_CheckUps,
            // and that key exists by now.
            migrationBuilder.AddForeignKey(
                name: "FK_AudiogramData_CheckUps_CheckUpId",
                table: "AudiogramData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Restores the candidate link under its original name. Deleting a candidate again
            // removes its CheckUps rows and, through the child constraints, their dependent rows.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_Candidates_CandidateId",
                table: "CheckUps",
                column: "CandidateId",
                principalTable: "Candidates",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_IshiharaData_CheckUps_CheckUpId",
                table: "IshiharaData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_LabHolder_CheckUps_CheckUpId",
                table: "LabHolder",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalInformation_CheckUps_CheckUpId",
                table: "OccupationalInformation",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_OccupationalVisionData_CheckUps_CheckUpId",
                table: "OccupationalVisionData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PersonalInformation_CheckUps_CheckUpId",
                table: "PersonalInformation",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_PhysicalExamination_CheckUps_CheckUpId",
                table: "PhysicalExamination",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_ReportData_CheckUps_CheckUpId",
                table: "ReportData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SelectedTaskData_CheckUps_CheckUpId",
                table: "SelectedTaskData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SpirometryData_CheckUps_CheckUpId",
                table: "SpirometryData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Final step of Down. The schema now carries the table, key, index and constraint
            // names it had before Up ran.
            migrationBuilder.AddForeignKey(
                name: "FK_VisualAcuityData_CheckUps_CheckUpId",
                table: "VisualAcuityData",
                column: "CheckUpId",
                principalTable: "CheckUps",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Describes the whole entity model as it should look after this migration. EF Core reads
        /// it as this migration's target model; it issues no database commands. Entity and
        /// navigation names are given as plain strings, so they must match the entity types exactly
        /// as written.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide settings: identifiers may be up to 128 characters, which is SQL Server's
            // limit. Integer keys default to identity columns, so the database assigns them on
            // insert.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate is the root of the model. Its Guid key has no identity annotation, so the
            // value is generated when the entity is added rather than by an identity column.
            modelBuilder.Entity("Checkup.Core.Entities.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("BirthDate")
                        .HasColumnType("datetime2");

                    // Stored as tinyint, so any value from 0 to 255 fits; nothing in the model
                    // narrows that range.
                    b.Property<byte>("Gender")
                        .HasColumnType("tinyint");

                    b.Property<string>("HospitalNumber")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(max)");

                    // Every entity in this model carries a rowversion column marked as a
                    // concurrency token. SQL Server changes the value on each insert and update,
                    // and EF Core puts the value it last read into the WHERE clause of each UPDATE
                    // and DELETE. Example: two users load the same row. The first save changes
                    // RowVersion, so the second update matches zero rows and EF Core throws
                    // DbUpdateConcurrencyException instead of overwriting.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Surname")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    // Maps to the Candidates table, which this migration leaves untouched apart
                    // from the constraint that points at it.
                    b.ToTable("Candidates");
                });

            // First of the eleven per-visit result entities. Each has an identity int key, an int
            // VisitId and a unique index on VisitId, which allows at most one row of its kind per
            // visit.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", b =>
                {
                    // Identity column: SQL Server assigns the next Id on insert, so the real Id of
                    // a new row is known only after it has been saved.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    // One of fourteen double columns, seven with the L_ prefix and seven with R_,
                    // each ending in a number. SQL Server float is the 8-byte type that matches
                    // the C# double.
                    b.Property<double>("L_1000")
                        .HasColumnType("float");

                    b.Property<double>("L_2000")
                        .HasColumnType("float");

                    b.Property<double>("L_3000")
                        .HasColumnType("float");

                    b.Property<double>("L_4000")
                        .HasColumnType("float");

                    b.Property<double>("L_500")
                        .HasColumnType("float");

                    b.Property<double>("L_6000")
                        .HasColumnType("float");

                    b.Property<double>("L_8000")
                        .HasColumnType("float");

                    b.Property<double>("R_1000")
                        .HasColumnType("float");

                    b.Property<double>("R_2000")
                        .HasColumnType("float");

                    b.Property<double>("R_3000")
                        .HasColumnType("float");

                    b.Property<double>("R_4000")
                        .HasColumnType("float");

                    b.Property<double>("R_500")
                        .HasColumnType("float");

                    b.Property<double>("R_6000")
                        .HasColumnType("float");

                    b.Property<double>("R_8000")
                        .HasColumnType("float");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Suggestion")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    // The unique index makes the relationship one-to-one in the database itself. A
                    // second row with the same VisitId is rejected by SQL Server even if
                    // application code tries to add it.
                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("AudiogramData");
                });

            // Visit is the entity mapped to the renamed Visits table. Its CandidateId is a
            // non-null Guid, so every visit must belong to a candidate.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<Guid>("CandidateId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<DateTime>("VisitDate")
                        .HasColumnType("datetime2");

                    // Another tinyint column, accepting 0 to 255.
                    b.Property<byte>("VisitType")
                        .HasColumnType("tinyint");

                    b.HasKey("Id");

                    // Unlike the child tables, this index is not unique, so a candidate can have
                    // any number of visits.
                    b.HasIndex("CandidateId");

                    b.ToTable("Visits");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Company")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Department")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("JobDescription")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("JobDuration")
                        .HasColumnType("int");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("OccupationalInformation");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.PersonalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Allergies")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Diseases")
                        .HasColumnType("nvarchar(max)");

                    // Non-nullable int and double columns such as this one hold 0 when nothing was
                    // set. A stored 0 therefore cannot be told apart from a value that was never
                    // entered.
                    b.Property<int>("Drinking")
                        .HasColumnType("int");

                    b.Property<string>("DrinkingAmount")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("EarResting")
                        .HasColumnType("int");

                    b.Property<int>("LastestSmokingSession")
                        .HasColumnType("int");

                    b.Property<string>("Medications")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("PastHistory")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<int>("Smoking")
                        .HasColumnType("int");

                    // SmokingAmount is a double, while DrinkingAmount is free text, so the two are
                    // stored and compared differently.
                    b.Property<double>("SmokingAmount")
                        .HasColumnType("float");

                    b.Property<int>("VisionCorrectionUsage")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("PersonalInformation");
                });

            // PhysicalExamination mixes double measurements with free-text abnormality notes. The
            // text columns are nvarchar(max) and, having no IsRequired, accept null.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.PhysicalExamination", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Abdomen_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("BoneMuscle_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("ChestRadiograph_Reading")
                        .HasColumnType("nvarchar(max)");

                    // DBP, SBP, PulseRate, RespirationRate, Height and Weight are all non-nullable
                    // doubles, so an unmeasured value is stored as 0.
                    b.Property<double>("DBP")
                        .HasColumnType("float");

                    b.Property<string>("EKG_Reading")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Extremities_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("EyeEarNose_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Heart_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("Height")
                        .HasColumnType("float");

                    b.Property<string>("Lung_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Lymphnodes_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("MouthThroat_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Neuro_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Other_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("PulseRate")
                        .HasColumnType("float");

                    b.Property<double>("RespirationRate")
                        .HasColumnType("float");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<double>("SBP")
                        .HasColumnType("float");

                    b.Property<string>("Skin_Abnormality")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("Weight")
                        .HasColumnType("float");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("PhysicalExamination");
                });

            // LabHolder keeps its lab contents in a single varbinary(max) byte array. The database
            // sees only bytes and cannot filter or index on what they contain.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Lab.LabHolder", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<byte[]>("LabViewJson")
                        .HasColumnType("varbinary(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("LabHolder");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Reports.ReportData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    // Stored as raw bytes, like LabViewJson; the database neither checks nor
                    // indexes the contents.
                    b.Property<byte[]>("ConfinedSpaceAndHeightReportJSON")
                        .HasColumnType("varbinary(max)");

                    b.Property<string>("FinalConclusion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("FinalSuggestion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("ReportData");
                });

            // SelectedTaskData holds five bit flags, one per test named in its columns. A bool
            // maps to SQL Server bit, stored as 0 or 1.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Reports.SelectedTaskData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<bool>("IsAudiometryTested")
                        .HasColumnType("bit");

                    b.Property<bool>("IsColorBlindnessTested")
                        .HasColumnType("bit");

                    b.Property<bool>("IsOccupationalVisionTested")
                        .HasColumnType("bit");

                    b.Property<bool>("IsSpirometryTested")
                        .HasColumnType("bit");

                    b.Property<bool>("IsVisualAcuityTested")
                        .HasColumnType("bit");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("SelectedTaskData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Spirometry.SpirometryData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("FEF25_75")
                        .HasColumnType("float");

                    b.Property<double>("FEV1")
                        .HasColumnType("float");

                    b.Property<double>("FVC")
                        .HasColumnType("float");

                    // The image bytes live directly in the row as varbinary(max). Loading a whole
                    // SpirometryData entity therefore reads the full image unless the query
                    // projects only other columns.
                    b.Property<byte[]>("GraphPNGImage")
                        .HasColumnType("varbinary(max)");

                    b.Property<double>("PEF")
                        .HasColumnType("float");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Suggestion")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("SpirometryData");
                });

            // Plate1 through Plate17 are strings and Plate18 through Plate24 are bytes stored as
            // tinyint, so the two ranges use different column types.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.IshiharaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate1")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate10")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate11")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate12")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate13")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate14")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate15")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate16")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate17")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Plate18")
                        .HasColumnType("tinyint");

                    b.Property<byte>("Plate19")
                        .HasColumnType("tinyint");

                    b.Property<string>("Plate2")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Plate20")
                        .HasColumnType("tinyint");

                    b.Property<byte>("Plate21")
                        .HasColumnType("tinyint");

                    b.Property<byte>("Plate22")
                        .HasColumnType("tinyint");

                    b.Property<byte>("Plate23")
                        .HasColumnType("tinyint");

                    b.Property<byte>("Plate24")
                        .HasColumnType("tinyint");

                    b.Property<string>("Plate3")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate4")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate5")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate6")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate7")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate8")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Plate9")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Suggestion")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("IshiharaData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.OccupationalVisionData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    // Twelve bit columns, two for each image number from 1 to 6.
                    b.Property<bool>("ColorVision_Image1_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image1_2")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image2_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image2_2")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image3_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image3_2")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image4_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image4_2")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image5_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image5_2")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image6_1")
                        .HasColumnType("bit");

                    b.Property<bool>("ColorVision_Image6_2")
                        .HasColumnType("bit");

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    // DepthPerception is an int, while Fusion and JobClassification below are
                    // bytes stored as tinyint, limited to 0 to 255.
                    b.Property<int>("DepthPerception")
                        .HasColumnType("int");

                    b.Property<string>("Far_BionocularVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Far_LeftVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Far_RightVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Fusion")
                        .HasColumnType("tinyint");

                    b.Property<double>("HorizontalPhoria")
                        .HasColumnType("float");

                    b.Property<byte>("JobClassification")
                        .HasColumnType("tinyint");

                    b.Property<double>("LeftVisualField")
                        .HasColumnType("float");

                    b.Property<string>("Near_BionocularVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Near_LeftVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Near_RightVisualAcuity")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("RightVisualField")
                        .HasColumnType("float");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Suggestion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("VerticalPhoria")
                        .HasColumnType("float");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("OccupationalVisionData");
                });

            // VisualAcuityData repeats one layout for Test1 and Test2: a string value for BothEye,
            // LeftEye and RightEye, each paired with a byte Apparatus column stored as tinyint.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.VisualAcuityData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Suggestion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Test1_BothEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test1_BothEyeApparatus")
                        .HasColumnType("tinyint");

                    b.Property<string>("Test1_LeftEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test1_LeftEyeApparatus")
                        .HasColumnType("tinyint");

                    b.Property<string>("Test1_RightEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test1_RightEyeApparatus")
                        .HasColumnType("tinyint");

                    b.Property<string>("Test2_BothEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test2_BothEyeApparatus")
                        .HasColumnType("tinyint");

                    b.Property<string>("Test2_LeftEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test2_LeftEyeApparatus")
                        .HasColumnType("tinyint");

                    b.Property<string>("Test2_RightEye")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte>("Test2_RightEyeApparatus")
                        .HasColumnType("tinyint");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("VisualAcuityData");
                });

            // The relationship section follows the property section, and each Entity call here
            // configures the entity already declared earlier under the same name. Every child maps
            // to one Visit through VisitId with cascade delete. IsRequired makes that key
            // mandatory, so a child row cannot exist without its visit.
            modelBuilder.Entity("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", b =>
                {
                    // The string passed to WithOne names Visit's navigation for this child, here
                    // Audiometry. These names differ from the table names; for example, LabHolder
                    // is reached as Labs and IshiharaData as ColorBlindnessTest.
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("Audiometry")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Visit", b =>
                {
                    // One-to-many: Candidate's collection navigation is still named CheckUps
                    // although it now maps to rows in Visits. This migration renames only the
                    // table and its constraints.
                    b.HasOne("Checkup.Core.Entities.Candidate", "Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.OccupationalInformation", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("OccupationalInformation")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Informations.OccupationalInformation", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.PersonalInformation", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("PersonalInformation")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Informations.PersonalInformation", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.PhysicalExamination", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("PhysicalExamination")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Informations.PhysicalExamination", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Lab.LabHolder", b =>
                {
                    // Labs is the navigation from Visit to its LabHolder row.
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("Labs")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Lab.LabHolder", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Reports.ReportData", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("Report")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Reports.ReportData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Reports.SelectedTaskData", b =>
                {
                    // SelectedTasks is Visit's navigation to its flag row; like the other
                    // children, that row is removed with its visit.
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("SelectedTasks")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Reports.SelectedTaskData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Spirometry.SpirometryData", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("Spirometry")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Spirometry.SpirometryData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.IshiharaData", b =>
                {
                    // ColorBlindnessTest is Visit's navigation to IshiharaData, backed by the
                    // unique VisitId index declared above.
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("ColorBlindnessTest")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Vision.IshiharaData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.OccupationalVisionData", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("OccupationalVisionTest")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Vision.OccupationalVisionData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.VisualAcuityData", b =>
                {
                    // Last relationship. Together with the others, it gives Visit eleven
                    // one-to-one navigations that may be absent, each backed by a unique VisitId
                    // index, in addition to its required link to a candidate.
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("VisionTest")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Vision.VisualAcuityData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
