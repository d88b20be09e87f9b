/*
 * Describes one Entity Framework Core migration on the CheckUps table, where each row is a visit.
 * Up makes the PersonalInformationId and OccupationalInformationId columns nullable and stops a
 * delete of the linked row from cascading. Down restores required columns and cascading deletes.
 * In both directions the two foreign keys are dropped, the columns are altered, and then the keys
 * are added back, in that order. BuildTargetModel records the entity model as it stands once Up
 * has run, and the mapped table names it uses are the ones Up and Down alter.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to CheckUpDbContext. The Migration attribute
    /// supplies the identifier that EF Core sorts migrations by and writes to its history table
    /// when the migration is applied.
    /// </summary>
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190623123948_RemoveOwnEntity")]
    public class RemoveOwnEntity : Migration
    {
        /// <summary>
        /// Applies the change by running the six operations in order: drop both foreign keys, relax
        /// both columns, then recreate both keys with Restrict.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign keys have to go first because SQL Server will not alter a column that a
            // foreign key constraint depends on. Altering while the key is in place makes the
            // migration fail partway.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            // Only nullability changes: the type stays int, and oldClrType tells the provider what
            // the column was before. Existing ids are kept, so every current row still points at
            // its PersonalInformation row.
            migrationBuilder.AlterColumn<int>(
                name: "PersonalInformationId",
                table: "CheckUps",
                nullable: true,
                oldClrType: typeof(int));

            // Same change for the occupational link. After this, a CheckUps row can exist with no
            // OccupationalInformation attached.
            migrationBuilder.AlterColumn<int>(
                name: "OccupationalInformationId",
                table: "CheckUps",
                nullable: true,
                oldClrType: typeof(int));

            // Recreated under the same constraint name so that Down can drop it by that name. With
            // Restrict, the database refuses to delete an OccupationalInformation row while any
            // CheckUps row still references it, instead of deleting those visits.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId",
                principalTable: "OccupationalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            // Same Restrict rule for PersonalInformation. A NULL in PersonalInformationId
            // satisfies the constraint, so only rows that hold an id are checked.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId",
                principalTable: "PersonalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Reverses Up in the same drop, alter, re-add order, so the constraint names and columns
        /// end where they were before this migration.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped again for the same reason as in Up: the columns below cannot be altered
            // while these keys exist.
            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps");

            migrationBuilder.DropForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps");

            // Making the column NOT NULL fails on the database if any CheckUps row holds NULL in
            // PersonalInformationId. Rows written after Up without personal information would have
            // to be given an id or removed before Down can run.
            migrationBuilder.AlterColumn<int>(
                name: "PersonalInformationId",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);

            // Same precondition for OccupationalInformationId: every row must carry a value, or
            // the ALTER is rejected.
            migrationBuilder.AlterColumn<int>(
                name: "OccupationalInformationId",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);

            // With Cascade restored, deleting an OccupationalInformation row also deletes every
            // CheckUps row that points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_OccupationalInformation_OccupationalInformationId",
                table: "CheckUps",
                column: "OccupationalInformationId",
                principalTable: "OccupationalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Same cascade for PersonalInformation, matching the behaviour in place before Up was
            // applied.
            migrationBuilder.AddForeignKey(
                name: "FK_CheckUps_PersonalInformation_PersonalInformationId",
                table: "CheckUps",
                column: "PersonalInformationId",
                principalTable: "PersonalInformation",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Builds the model snapshot tied to this migration, with entities named by CLR type string
        /// and mapped to the tables that Up and Down alter.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength of 128 is the SQL Server limit on identifiers, so EF Core
            // shortens any generated key, index or constraint name that is longer. The value
            // generation strategy makes int keys identity columns unless an entity overrides it.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate is the only entity here with a Guid key, and that key is what each visit's
            // CandidateId refers to.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    // For a Guid key marked ValueGeneratedOnAdd, EF Core creates the value on the
                    // client when an entity is added, rather than using an identity column.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("BirthDate");

                    b.Property<int>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // The database fills this column on every insert and update. Because it is a
                    // concurrency token, EF Core adds it to the WHERE clause of updates and
                    // deletes, and it throws DbUpdateConcurrencyException when no row matches.
                    // Each entity below uses the same pattern.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            // The Visit type maps to the CheckUps table, so the foreign keys altered in Up and
            // Down belong to this entity. Its relationships are declared in a second Entity call
            // near the end.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    // Every test link is int? and therefore optional. CandidateId is a
                    // non-nullable Guid, so a visit cannot exist without a candidate.
                    b.Property<int?>("AudiometryId");

                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    b.Property<int>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    // Nullable here, which matches the state of the column after Up.
                    b.Property<int?>("OccupationalInformationId");

                    // Also nullable after Up. Down makes the column required in the database
                    // again, but this snapshot still shows the post-Up shape.
                    b.Property<int?>("PersonalInformationId");

                    b.Property<int?>("PhysicalExaminationId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    b.HasKey("Id");

                    // One index per foreign key column, so lookups and joins from CheckUps to each
                    // related table can use an index.
                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

                    b.HasIndex("OccupationalInformationId");

                    b.HasIndex("PersonalInformationId");

                    b.HasIndex("PhysicalExaminationId");

                    b.HasIndex("SpirometryId");

                    b.HasIndex("VisionTestId");

                    b.ToTable("CheckUps");
                });

            // Hearing results: a double for each ear (L_ or R_) at each listed number. These
            // columns are non-nullable, so every stored audiogram has a value for all fourteen.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // Work details linked from a visit through OccupationalInformationId. JobDuration is a
            // required int.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Company");

                    b.Property<string>("Department");

                    b.Property<string>("JobDescription");

                    b.Property<int>("JobDuration");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("OccupationalInformation");
                });

            // The int properties such as Smoking and DrinkingHabit are non-nullable, so every row
            // stores a number for each of them. The string properties can be null.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Allergies");

                    b.Property<string>("Diseases");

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

            // Vital signs are stored as doubles and findings as one free-text column per body
            // area. The text columns are nullable, and the measurements are required.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Abdomen_Abnormality");

                    b.Property<string>("BoneMuscle_Abnormality");

                    b.Property<string>("ChestRadiograph_Abnormality");

                    b.Property<double>("DBP");

                    b.Property<string>("Extremities_Abnormality");

                    b.Property<string>("EyeEarNose_Abnormality");

                    b.Property<string>("Heart_Abnormality");

                    b.Property<double>("Height");

                    b.Property<string>("Lung_Abnormality");

                    b.Property<string>("Lymphnodes_Abnormality");

                    b.Property<string>("MouthThroat_Abnormality");

                    b.Property<string>("Neuro_Abnormality");

                    b.Property<string>("Other_Abnormality");

                    b.Property<double>("PulseRate");

                    b.Property<double>("RespirationRate");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<double>("SBP");

                    b.Property<string>("Skin_Abnormality");

                    b.Property<double>("Weight");

                    b.HasKey("Id");

                    b.ToTable("PhysicalExamination");
                });

            // The four measured values are required doubles, with free-text Conclusion and
            // Suggestion beside them.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // Plate answers use two column types: Plate1 to Plate17 are nullable strings, and
            // Plate18 to Plate24 are required ints.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // From here on, each int plate column is non-nullable, so an inserted row must
                    // carry a number for each of them.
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

            // Two rounds of readings for each eye: the reading is a string, and the paired
            // Apparatus int is required.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // This is the same Visit entity as above. This call adds its relationships to the
            // entity instead of defining a new one.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    // WithMany() without a name means AudiogramData has no navigation back to
                    // visits. In the schema, one audiogram row could therefore be referenced by
                    // several visits.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // The only required relationship, and the only one set to cascade: deleting a
                    // Candidate deletes all of that candidate's CheckUps rows. The candidate side
                    // exposes them through its CheckUps collection.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The Ishihara result is exposed on Visit as ColorBlindnessTest, even though
                    // its table is IshiharaData.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    // An optional link through the nullable column created by Up. The
                    // database-level Restrict rule for this key comes from the AddForeignKey call
                    // in Up.
                    b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInformation", "OccupationalInformation")
                        .WithMany()
                        .HasForeignKey("OccupationalInformationId");

                    // Optional in the same way as OccupationalInformation, and restricted in the
                    // database by Up.
                    b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInformation", "PersonalInformation")
                        .WithMany()
                        .HasForeignKey("PersonalInformationId");

                    // An optional reference with no inverse navigation, keyed on the nullable
                    // PhysicalExaminationId.
                    b.HasOne("Checkup.Client.Core.Model.Testing.PhysicalExamination", "PhysicalExamination")
                        .WithMany()
                        .HasForeignKey("PhysicalExaminationId");

                    // SpirometryData is exposed on Visit as Spirometry, keyed on SpirometryId.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                        .WithMany()
                        .HasForeignKey("SpirometryId");

                    // VisualAcuityData is reached as VisionTest. This is the last of the seven
                    // optional test links on a visit.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });
#pragma warning restore 612, 618
        }
    }
}
