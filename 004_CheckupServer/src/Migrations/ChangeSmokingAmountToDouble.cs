/*
 * Reshapes the PersonalInformation table so that SmokingAmount can hold fractional values and the
 * SmokingDuration column is gone, and records the whole model as it stands after that change. Up
 * applies the two schema edits, and Down reverses them in the opposite order. BuildTargetModel
 * describes the entities, keys, indexes and relationships that Up leaves behind, so EF Core can
 * compare later model changes against this state. The three overrides share no state. EF Core
 * calls Up when migrating forward, Down when rolling back, and reads BuildTargetModel for the
 * resulting model.
 */
namespace Checkup.Server.Migrations
{
    using System;

    using Checkup.Server.Databases;

    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <summary>
    /// The DbContext attribute binds this migration to CheckUpDbContext, so tooling run against
    /// another context will not pick it up. The Migration ID string fixes where this step sits in
    /// the ordered sequence EF applies, and it is the key recorded in the migrations history once
    /// the step has run.
    /// </summary>
    [DbContext (typeof(CheckUpDbContext))]
    [Migration ("20190708002819_ChangeSmokingAmountToDouble")]
    public class ChangeSmokingAmountToDouble : Migration
    {
        /// <summary>
        /// Forward step. Both edits target the same table and do not depend on each other. Rows are
        /// kept throughout, but every value in the dropped column is discarded.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Removing SmokingDuration deletes its data outright. Down can recreate the column but
            // has no way to bring the old values back.
            migrationBuilder.DropColumn(
                name: "SmokingDuration",
                table: "PersonalInformation");

            // Widens SmokingAmount from int to double, which SQL Server stores as float, and keeps
            // it non-nullable. Existing integers convert without loss, so a stored 10 reads back
            // as 10.0. The oldClrType argument tells EF what the column held before, which it
            // needs to emit the ALTER COLUMN.
            migrationBuilder.AlterColumn<double>(
                name: "SmokingAmount",
                table: "PersonalInformation",
                nullable: false,
                oldClrType: typeof(int));
        }

        /// <summary>
        /// Rollback step. It undoes Up in reverse: it narrows the column back first, then restores
        /// the dropped column. The schema returns to its earlier shape, but not all of the data
        /// does.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Narrows SmokingAmount back to int. Any fractional amount written while the column
            // was double cannot survive this, so a stored 1.5 comes back as a whole number. A
            // value beyond the int range would make the conversion fail.
            migrationBuilder.AlterColumn<int>(
                name: "SmokingAmount",
                table: "PersonalInformation",
                nullable: false,
                oldClrType: typeof(double));

            // SmokingDuration returns as a non-nullable int, so existing rows need a value. The
            // defaultValue of 0 supplies it, which means every row reads 0 rather than its pre-Up
            // duration.
            migrationBuilder.AddColumn<int>(
                name: "SmokingDuration",
                table: "PersonalInformation",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Describes the model as it exists once Up has run. Entities are named by string rather
        /// than by CLR type, so this description does not depend on the current shape of the entity
        /// classes. PersonalInformation here already has SmokingAmount as double and no
        /// SmokingDuration, which matches the edits in Up.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide settings. The value-generation strategy makes integer keys SQL Server
            // identity columns unless overridden. The identifier limit of 128 keeps names that EF
            // generates, such as index and key names, within SQL Server's maximum length.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate is the only entity here with a Guid key, and its table is named
            // Candidates. Because it has no identity annotation, the Guid is produced by EF on
            // insert rather than by the database.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
            {
                b.Property<Guid>("Id").ValueGeneratedOnAdd();

                b.Property<DateTime>("BirthDate");

                b.Property<byte>("Gender");

                b.Property<string>("HospitalNumber");

                b.Property<string>("Name");

                // RowVersion, which recurs on every entity, is a concurrency token that the
                // database produces on insert and update. EF never writes it, reads it back after
                // each save, and includes the original value when updating. If the row changed in
                // between, the update matches nothing and EF raises a concurrency exception
                // instead of overwriting the other change.
                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Surname");

                b.HasKey("Id");

                b.ToTable("Candidates");
            });

            modelBuilder.Entity("Checkup.Client.Core.Entity.ReportData", b =>
            {
                // Integer keys like this one are identity columns, so the database assigns Id on
                // insert and the value is available after SaveChanges.
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                // This report content is stored as a raw byte array, not as a string column.
                // Reading it requires the same encoding that was used to write it.
                b.Property<byte[]>("ConfinedSpaceAndHeightReportJSON");

                b.Property<string>("FinalConclusion");

                b.Property<string>("FinalSuggestion");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.HasKey("Id");

                b.ToTable("ReportData");
            });

            // The Visit entity maps to the CheckUps table, so the entity name and the table name
            // differ. Each test and result is linked through its own nullable foreign key, while
            // CandidateId is the only required link.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                // An int? key makes the linked test optional. A visit can exist with none, some or
                // all of its tests recorded, and null means that test is absent.
                b.Property<int?>("AudiometryId");

                b.Property<Guid>("CandidateId");

                b.Property<DateTime>("VisitDate");

                b.Property<byte>("CheckUpType");

                b.Property<int?>("ColorBlindnessTestId");

                b.Property<int?>("LabsId");

                b.Property<int?>("OccupationalInformationId");

                b.Property<int?>("OccupationalVisionTestId");

                b.Property<int?>("PersonalInformationId");

                b.Property<int?>("PhysicalExaminationId");

                b.Property<int?>("ReportId");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<int?>("SpirometryId");

                b.Property<int?>("VisionTestId");

                b.HasKey("Id");

                // Each foreign key on Visit gets its own index, which keeps lookups and joins from
                // a visit to any single test from scanning CheckUps.
                b.HasIndex("AudiometryId");

                b.HasIndex("CandidateId");

                b.HasIndex("ColorBlindnessTestId");

                b.HasIndex("LabsId");

                b.HasIndex("OccupationalInformationId");

                b.HasIndex("OccupationalVisionTestId");

                b.HasIndex("PersonalInformationId");

                b.HasIndex("PhysicalExaminationId");

                b.HasIndex("ReportId");

                b.HasIndex("SpirometryId");

                b.HasIndex("VisionTestId");

                b.ToTable("CheckUps");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Suggestion");

                b.HasKey("Id");

                b.ToTable("AudiogramData");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Lab.LabHolder", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                // Lab results are held as a single byte array rather than in typed columns. This
                // means lab fields cannot be queried individually in SQL.
                b.Property<byte[]>("LabViewJson");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.HasKey("Id");

                b.ToTable("LabHolder");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInformation", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("Company");

                b.Property<string>("Department");

                b.Property<string>("JobDescription");

                b.Property<int>("JobDuration");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.HasKey("Id");

                b.ToTable("OccupationalInformation");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInformation", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("Allergies");

                b.Property<string>("Diseases");

                b.Property<int>("Drinking");

                b.Property<string>("DrinkingAmount");

                b.Property<int>("EarResting");

                b.Property<int>("LastestSmokingSession");

                b.Property<string>("Medications");

                b.Property<string>("PastHistory");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<int>("Smoking");

                // SmokingAmount is now double, which agrees with the column type produced by Up.
                // SmokingDuration no longer appears, so the model and the table stay in step.
                b.Property<double>("SmokingAmount");

                b.Property<int>("VisionCorrectionUsage");

                b.HasKey("Id");

                b.ToTable("PersonalInformation");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<double>("SBP");

                b.Property<string>("Skin_Abnormality");

                b.Property<double>("Weight");

                b.HasKey("Id");

                b.ToTable("PhysicalExamination");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("Conclusion");

                b.Property<double>("FEF25_75");

                b.Property<double>("FEV1");

                b.Property<double>("FVC");

                b.Property<byte[]>("GraphPNGImage");

                b.Property<double>("PEF");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Suggestion");

                b.HasKey("Id");

                b.ToTable("SpirometryData");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                // Plates 1 to 17 store strings, but Plates 18 to 24 store single bytes. Code that
                // reads or writes plates needs to respect the differing column types.
                b.Property<byte>("Plate18");

                b.Property<byte>("Plate19");

                b.Property<string>("Plate2");

                b.Property<byte>("Plate20");

                b.Property<byte>("Plate21");

                b.Property<byte>("Plate22");

                b.Property<byte>("Plate23");

                b.Property<byte>("Plate24");

                b.Property<string>("Plate3");

                b.Property<string>("Plate4");

                b.Property<string>("Plate5");

                b.Property<string>("Plate6");

                b.Property<string>("Plate7");

                b.Property<string>("Plate8");

                b.Property<string>("Plate9");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Suggestion");

                b.HasKey("Id");

                b.ToTable("IshiharaData");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<bool>("ColorVision_Image1_1");

                b.Property<bool>("ColorVision_Image1_2");

                b.Property<bool>("ColorVision_Image2_1");

                b.Property<bool>("ColorVision_Image2_2");

                b.Property<bool>("ColorVision_Image3_1");

                b.Property<bool>("ColorVision_Image3_2");

                b.Property<bool>("ColorVision_Image4_1");

                b.Property<bool>("ColorVision_Image4_2");

                b.Property<bool>("ColorVision_Image5_1");

                b.Property<bool>("ColorVision_Image5_2");

                b.Property<bool>("ColorVision_Image6_1");

                b.Property<bool>("ColorVision_Image6_2");

                b.Property<string>("Conclusion");

                b.Property<int>("DepthPerception");

                b.Property<string>("Far_BionocularVisualAcuity");

                b.Property<string>("Far_LeftVisualAcuity");

                b.Property<string>("Far_RightVisualAcuity");

                b.Property<byte>("Fusion");

                b.Property<double>("HorizontalPhoria");

                b.Property<byte>("JobClassification");

                b.Property<double>("LeftVisualField");

                b.Property<string>("Near_BionocularVisualAcuity");

                b.Property<string>("Near_LeftVisualAcuity");

                b.Property<string>("Near_RightVisualAcuity");

                b.Property<double>("RightVisualField");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Suggestion");

                b.Property<double>("VerticalPhoria");

                b.HasKey("Id");

                b.ToTable("OccupationalVisionData");
            });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", b =>
            {
                b.Property<int>("Id").ValueGeneratedOnAdd().HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("Conclusion");

                b.Property<byte[]>("RowVersion").IsConcurrencyToken().ValueGeneratedOnAddOrUpdate();

                b.Property<string>("Suggestion");

                b.Property<string>("Test1_BothEye");

                b.Property<byte>("Test1_BothEyeApparatus");

                b.Property<string>("Test1_LeftEye");

                b.Property<byte>("Test1_LeftEyeApparatus");

                b.Property<string>("Test1_RightEye");

                b.Property<byte>("Test1_RightEyeApparatus");

                b.Property<string>("Test2_BothEye");

                b.Property<byte>("Test2_BothEyeApparatus");

                b.Property<string>("Test2_LeftEye");

                b.Property<byte>("Test2_LeftEyeApparatus");

                b.Property<string>("Test2_RightEye");

                b.Property<byte>("Test2_RightEyeApparatus");

                b.HasKey("Id");

                b.ToTable("VisualAcuityData");
            });

            // Relationships are declared after all entities, since each HasOne refers to an entity
            // defined above. Every relationship starts from Visit, which is the dependent side
            // holding all the foreign keys.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
            {
                // WithMany() with no argument gives the test entity no navigation back to Visit.
                // Nothing in the model stops two visits from referring to the same test row.
                b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                    .WithMany()
                    .HasForeignKey("AudiometryId");

                // Candidate is the only required relationship, and the only one with a collection
                // navigation, CheckUps, on the principal side. Cascade means deleting a Candidate
                // also deletes all of that candidate's visits.
                b.HasOne("Checkup.Client.Core.Entity.Candidate", "Candidate")
                    .WithMany("CheckUps")
                    .HasForeignKey("CandidateId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // The navigation name ColorBlindnessTest differs from the entity name
                // IshiharaData. The foreign key column follows the navigation name,
                // ColorBlindnessTestId, not the entity name.
                b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                    .WithMany()
                    .HasForeignKey("ColorBlindnessTestId");

                b.HasOne("Checkup.Client.Core.Model.Testing.Lab.LabHolder", "Labs")
                    .WithMany()
                    .HasForeignKey("LabsId");

                b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInformation", "OccupationalInformation")
                    .WithMany()
                    .HasForeignKey("OccupationalInformationId");

                b.HasOne("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", "OccupationalVisionTest")
                    .WithMany()
                    .HasForeignKey("OccupationalVisionTestId");

                b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInformation", "PersonalInformation")
                    .WithMany()
                    .HasForeignKey("PersonalInformationId");

                b.HasOne("Checkup.Client.Core.Model.Testing.PhysicalExamination", "PhysicalExamination")
                    .WithMany()
                    .HasForeignKey("PhysicalExaminationId");

                b.HasOne("Checkup.Client.Core.Entity.ReportData", "Report")
                    .WithMany()
                    .HasForeignKey("ReportId");

                b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                    .WithMany()
                    .HasForeignKey("SpirometryId");

                // The VisionTest navigation points at VisualAcuityData, while
                // OccupationalVisionTest above points at a separate entity. The two vision results
                // are therefore stored independently for each visit.
                b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                    .WithMany()
                    .HasForeignKey("VisionTestId");
            });
        }
    }
}
