/*
 * An Entity Framework Core migration that fixes the spelling of two tables, the foreign-key
 * columns pointing at them, and the names of their keys and indexes, all without moving any row
 * data. Up renames the objects in a fixed order: first the constraints that depend on them are
 * dropped, then the objects are renamed, then the constraints are rebuilt under the corrected
 * names. Down runs the same steps in reverse. BuildTargetModel records the full model as it stands
 * after Up, and EF compares against it when it scaffolds the next migration.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to CheckUpDbContext, so only that context's
    /// migrator applies it. The Migration attribute's id sorts it among the other migrations. That
    /// id is also the value written to the migrations history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190622000924_CorrectTypo_Information")]
    public class CorrectTypo_Information : Migration
    {
        /// <summary>
        /// The steps run in the order given, and the order matters. A primary key cannot be dropped
        /// while a foreign key still references it. A foreign key cannot be created until its
        /// principal key exists. So the sequence is: drop the foreign keys, drop the primary keys,
        /// rename, re-add the primary keys, re-add the foreign keys.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys from CheckUps are dropped before anything else. Their constraints
            // reference the primary keys dropped next, and their names carry the old spelling,
            // which is rebuilt later.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInfomation_OccupationalInfomationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInfomation_PersonalInfomationId",
                table: "CheckUps");

            // The primary keys are dropped rather than renamed, and then re-created under the
            // corrected names further down. The Id columns and their values stay in place; only
            // the constraint is rebuilt.
            migrationBuilder.DropPrimaryKey(
                name: "PK_PersonalInfomation",
                table: "PersonalInfomation");

            migrationBuilder.DropPrimaryKey(
                name: "PK_OccupationalInfomation",
                table: "OccupationalInfomation");

            // RenameTable changes only the table name, so existing rows and Id values carry over
            // unchanged. That is why the foreign-key values in CheckUps still match once the
            // constraints are rebuilt.
            migrationBuilder.RenameTable(
                name: "PersonalInfomation",
                newName: "PersonalInformation");

            migrationBuilder.RenameTable(
                name: "OccupationalInfomation",
                newName: "OccupationalInformation");

            // The columns in CheckUps are renamed rather than dropped and re-added. This keeps
            // each check-up's link values to its personal and occupational rows.
            migrationBuilder.RenameColumn(
                name: "PersonalInfomationId",
                table: "CheckUps",
                newName: "PersonalInformationId");

            migrationBuilder.RenameColumn(
                name: "OccupationalInfomationId",
                table: "CheckUps",
                newName: "OccupationalInformationId");

            // The indexes on the two renamed columns are renamed to match, so their names line up
            // with the corrected column names recorded in the target model.
            migrationBuilder.RenameIndex(
                name: "IX_CheckUps_PersonalInfomationId",
                table: "CheckUps",
                newName: "IX_CheckUps_PersonalInformationId");

            migrationBuilder.RenameIndex(
                name: "IX_CheckUps_OccupationalInfomationId",
                table: "CheckUps",
                newName: "IX_CheckUps_OccupationalInformationId");

            // The primary keys are re-created on the same Id column of each renamed table. This
            // must finish before the foreign keys below, because each of them points at one of
            // these keys.
            migrationBuilder.AddPrimaryKey(
                name: "PK_PersonalInformation",
                table: "PersonalInformation",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_OccupationalInformation",
                table: "OccupationalInformation",
                column: "Id");

            // The foreign keys are rebuilt with cascade delete. Deleting an
            // OccupationalInformation or PersonalInformation row also deletes every CheckUps row
            // that references it.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId",
                principalTable: "OccupationalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Same as above for the personal link, which is also rebuilt with cascade delete.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId",
                principalTable: "PersonalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Down undoes Up step for step with the names swapped back: drop the corrected foreign
        /// keys and primary keys, rename the tables, columns and indexes back, then re-add the keys
        /// under the old names.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The corrected foreign keys have to go first, for the same reason as in Up: the
            // primary keys dropped next are still referenced by them.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            migrationBuilder.DropPrimaryKey(
                name: "PK_PersonalInformation",
                table: "PersonalInformation");

            migrationBuilder.DropPrimaryKey(
                name: "PK_OccupationalInformation",
                table: "OccupationalInformation");

            // The renames back to the old spelling also keep every row and Id value, so the
            // restored foreign keys find matching rows.
            migrationBuilder.RenameTable(
                name: "PersonalInformation",
                newName: "PersonalInfomation");

            migrationBuilder.RenameTable(
                name: "OccupationalInformation",
                newName: "OccupationalInfomation");

            migrationBuilder.RenameColumn(
                name: "PersonalInformationId",
                table: "CheckUps",
                newName: "PersonalInfomationId");

            migrationBuilder.RenameColumn(
                name: "OccupationalInformationId",
                table: "CheckUps",
                newName: "OccupationalInfomationId");

            migrationBuilder.RenameIndex(
                name: "IX_CheckUps_PersonalInformationId",
                table: "CheckUps",
                newName: "IX_CheckUps_PersonalInfomationId");

            migrationBuilder.RenameIndex(
                name: "IX_CheckUps_OccupationalInformationId",
                table: "CheckUps",
                newName: "IX_CheckUps_OccupationalInfomationId");

            // The primary keys are restored under their old names before the foreign keys that
            // point at them.
            migrationBuilder.AddPrimaryKey(
                name: "PK_PersonalInfomation",
                table: "PersonalInfomation",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_OccupationalInfomation",
                table: "OccupationalInfomation",
                column: "Id");

            // The restored foreign keys use Restrict, not Cascade. After rolling back, deleting an
            // occupational or personal row that a CheckUps row still references is refused by the
            // database, not cascaded.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInfomation_OccupationalInfomationId",
                table: "CheckUps",
                column: "OccupationalInfomationId",
                principalTable: "OccupationalInfomation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInfomation_PersonalInfomationId",
                table: "CheckUps",
                column: "PersonalInfomationId",
                principalTable: "PersonalInfomation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// This is the model snapshot as it stands after Up. Entities are named by string, so it
        /// compiles without the client model types. Rows here are the schema EF expects, not rows
        /// in the database, and later migrations are diffed against it.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // These model-wide annotations make identity columns the default key generation
            // strategy. They also cap identifier names at 128 characters, the SQL Server limit EF
            // respects when it builds constraint and index names.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // The candidate is keyed by a Guid that EF generates on insert. The database does not
            // supply it, unlike the int identity keys of the other entities below.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("BirthDate");

                    b.Property<int>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // The RowVersion column is produced by the database on every insert and
                    // update. As a concurrency token it is added to the WHERE clause of updates
                    // and deletes. If the stored value has changed since the entity was read, no
                    // row matches and EF raises a concurrency exception rather than overwriting.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            // The Visit entity lives in the CheckUps table. The nullable int columns are optional
            // links to test results. The two non-nullable int columns are required links to the
            // personal and occupational records.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("AudiometryId");

                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    b.Property<int>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    // The property keeps its old spelling while its column gets the corrected one.
                    // Code that names the property, such as the index and foreign key below, does
                    // not change, but SQL sees OccupationalInformationId, matching the column
                    // renamed in Up.
                    b.Property<int>("OccupationalInfomationId")
                        .HasColumnName("OccupationalInformationId");

                    // Same split as the property above: the property name keeps the old spelling,
                    // while the column matches the renamed PersonalInformationId.
                    b.Property<int>("PersonalInfomationId")
                        .HasColumnName("PersonalInformationId");

                    b.Property<int?>("PhysicalExaminationId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    b.HasKey("Id");

                    // There is one index per foreign-key property. The two info indexes refer to
                    // the properties by their old-spelled names, but they sit on the renamed
                    // columns.
                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

                    b.HasIndex("OccupationalInfomationId");

                    b.HasIndex("PersonalInfomationId");

                    b.HasIndex("PhysicalExaminationId");

                    b.HasIndex("SpirometryId");

                    b.HasIndex("VisionTestId");

                    b.ToTable("CheckUps");
                });

            // Audiogram results are stored as fourteen double columns, seven with the L_ prefix
            // and seven with the R_ prefix, plus free-text conclusion and suggestion fields.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<double>("L_1000");

                    b.Property<double>("L_2000");

                    b.Property<double>("L_3000");

                    b.Property<double>("L_4000");

                    b.Property<double>("L_500");

                    b.Property<double>("L_6000");

                    b.Property<double>("L_8000");

                    b.Property<double>("R_1000");

                    b.Property<double>("R_2000");

                    b.Property<double>("R_3000");

                    b.Property<double>("R_4000");

                    b.Property<double>("R_500");

                    b.Property<double>("R_6000");

                    b.Property<double>("R_8000");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("AudiogramData");
                });

            // The entity type name still has the old spelling, but ToTable maps it onto the
            // renamed OccupationalInformation table. Changing the table name alone would not
            // require renaming the class.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInfomation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Company");

                    b.Property<string>("Department");

                    b.Property<string>("JobDescription");

                    // JobDuration is a plain int, not a time type, so whatever unit it holds is up
                    // to the code that writes it.
                    b.Property<int>("JobDuration");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("OccupationalInformation");
                });

            // As with the occupational entity, only the table mapping uses the corrected spelling;
            // the entity type name is unchanged.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInfomation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Allergies");

                    b.Property<string>("Diseases");

                    // The habit and usage fields are stored as ints. Their meanings are not fixed
                    // by the schema, so the database accepts any int value here.
                    b.Property<int>("DrinkingHabit");

                    b.Property<int>("EarResting");

                    b.Property<int>("LastestSmokingSession");

                    b.Property<string>("Medications");

                    b.Property<string>("PastHistory");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int>("Smoking");

                    b.Property<int>("SmokingAmount");

                    b.Property<int>("SmokingDuration");

                    b.Property<int>("VisionCorrectionUsage");

                    b.HasKey("Id");

                    b.ToTable("PersonalInformation");
                });

            // Only the numeric vitals are declared here. The examination's owned findings are
            // configured further down and are stored in this same table.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<double>("DBP");

                    b.Property<double>("Height");

                    b.Property<double>("PulseRate");

                    b.Property<double>("RespirationRate");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<double>("SBP");

                    b.Property<double>("Weight");

                    b.HasKey("Id");

                    b.ToTable("PhysicalExamination");
                });

            // Spirometry keeps four double measurements alongside the shared conclusion,
            // suggestion and row-version fields.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<double>("FEF25_75");

                    b.Property<double>("FEV1");

                    b.Property<double>("FVC");

                    b.Property<double>("PEF");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("SpirometryData");
                });

            // The Ishihara plates are not all the same type. Plates 1 through 17 are stored as
            // strings and plates 18 through 24 as ints, so code that reads or writes them must
            // treat the two ranges differently.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<string>("Plate1");

                    b.Property<string>("Plate10");

                    b.Property<string>("Plate11");

                    b.Property<string>("Plate12");

                    b.Property<string>("Plate13");

                    b.Property<string>("Plate14");

                    b.Property<string>("Plate15");

                    b.Property<string>("Plate16");

                    b.Property<string>("Plate17");

                    // This is where the plate columns switch from string to int, and the switch
                    // holds up to Plate24.
                    b.Property<int>("Plate18");

                    b.Property<int>("Plate19");

                    b.Property<string>("Plate2");

                    b.Property<int>("Plate20");

                    b.Property<int>("Plate21");

                    b.Property<int>("Plate22");

                    b.Property<int>("Plate23");

                    b.Property<int>("Plate24");

                    b.Property<string>("Plate3");

                    b.Property<string>("Plate4");

                    b.Property<string>("Plate5");

                    b.Property<string>("Plate6");

                    b.Property<string>("Plate7");

                    b.Property<string>("Plate8");

                    b.Property<string>("Plate9");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("IshiharaData");
                });

            // Each of two tests records a string result per eye, plus an int per eye for the
            // apparatus used.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.Property<string>("Test1_LeftEye");

                    b.Property<int>("Test1_LeftEyeApparatus");

                    b.Property<string>("Test1_RightEye");

                    b.Property<int>("Test1_RightEyeApparatus");

                    b.Property<string>("Test2_LeftEye");

                    b.Property<int>("Test2_LeftEyeApparatus");

                    b.Property<string>("Test2_RightEye");

                    b.Property<int>("Test2_RightEyeApparatus");

                    b.HasKey("Id");

                    b.ToTable("VisualAcuityData");
                });

            // The relationships are declared separately from the properties. Each HasOne names the
            // principal entity and the Visit navigation, and WithMany with no argument means the
            // principal keeps no collection of visits.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // The Visit side has no navigation back to the candidate. Candidate, by
                    // contrast, exposes a CheckUps collection. The link is required with cascade
                    // delete, so removing a candidate removes all of that candidate's visits.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate", null)
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    // The foreign key is given by the old-spelled property name, which resolves to
                    // the corrected column. It is required with cascade delete, matching the
                    // constraint Up creates.
                    b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInfomation", "OccupationalInformation")
                        .WithMany()
                        .HasForeignKey("OccupationalInfomationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The personal link is required with cascade delete, matching the constraint
                    // Up creates.
                    b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInfomation", "PersonalInformation")
                        .WithMany()
                        .HasForeignKey("PersonalInfomationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The test-result links have no OnDelete and are not marked required. EF's
                    // default for an optional relationship therefore applies, and a visit may have
                    // no row for a given test.
                    b.HasOne("Checkup.Client.Core.Model.Testing.PhysicalExamination", "PhysicalExamination")
                        .WithMany()
                        .HasForeignKey("PhysicalExaminationId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                        .WithMany()
                        .HasForeignKey("SpirometryId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });

            // Each OwnsOne maps an owned value into the PhysicalExamination table itself, so no
            // separate table is created. Every owned entry reuses the owner's key as its own key
            // and its foreign key, which gives exactly one owned value per examination row.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    // ChestRadiograph uses its own result type. The other owned entries all share
                    // TestResultWithReason, but each keeps its own Abnormality column, told apart
                    // by navigation name.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.ChestRadiographResult", "ChestRadiograph", b1 =>
                        {
                            // PhysicalExaminationId is both the owned entry's key and its link to
                            // the owner. Its value therefore comes from the examination's own Id
                            // and is not generated separately.
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            // WithOwner ties the shared key to the examination row, so the owned
                            // value is loaded and saved together with its owner.
                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Abdomen is the first of the owned entries that reuse TestResultWithReason.
                    // Reusing one type under several navigations works because each navigation is
                    // configured separately on the owner.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Abdomen", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "BoneMuscle", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Extremities", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "EyeEarNose", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Heart", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Lung follows the same pattern: one Abnormality value stored in the
                    // examination row, keyed by that row's Id.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Lung", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Lymphnodes", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "MouthThroat", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Neuro is configured the same way as the other TestResultWithReason entries,
                    // sharing the owner's key and table.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Neuro", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Other stays within the same owner as a single owned value, not a collection,
                    // like every entry in this block.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Other", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Skin is the last owned entry. Once it is done, the examination row carries
                    // the chest radiograph result plus eleven TestResultWithReason values
                    // alongside its vitals.
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.TestResultWithReason", "Skin", b1 =>
                        {
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });
                });
        }
    }
}
