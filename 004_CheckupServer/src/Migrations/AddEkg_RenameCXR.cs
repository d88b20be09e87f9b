/*
 * Moves the PhysicalExamination table one schema step. Up renames ChestRadiograph_Abnormality to
 * ChestRadiograph_Reading and adds a nullable EKG_Reading text column, and Down reverses both
 * steps. EF Core's migrator calls Up or Down when the database crosses this migration, and the ID
 * in the Migration attribute places the class among the other migrations. BuildTargetModel
 * restates the model as it stands after Up: the entities, keys, indexes and relationships, with
 * the Visit entity (table CheckUps) linking one candidate to its test records through foreign
 * keys.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Checkup.Server.Databases;

namespace Checkup.Server.Migrations
{
    /// <summary>
    /// Ties the migration to CheckUpDbContext so the migrator only applies it to that context. The
    /// ID string below sorts this migration among the others, and it is the value recorded in the
    /// migrations history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190724072245_AddEkg_RenameCXR")]
    public class AddEkg_RenameCXR : Migration
    {
        /// <summary>
        /// Both operations act on the PhysicalExamination table only, so no other table or row is
        /// rewritten when this runs.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The rename keeps the existing chest X-ray findings in place under the new name. A
            // drop-and-add would lose that data.
            migrationBuilder.RenameColumn(
                name: "ChestRadiograph_Abnormality",
                table: "PhysicalExamination",
                newName: "ChestRadiograph_Reading");

            // Added as nullable with no default, so existing rows get NULL here and no backfill is
            // needed. After this migration every row has an empty EKG reading until one is
            // written.
            migrationBuilder.AddColumn<string>(
                name: "EKG_Reading",
                table: "PhysicalExamination",
                nullable: true, 
                defaultValue: null,
                defaultValueSql: null);
        }

        /// <summary>
        /// Undoes Up in reverse order. Any values written to EKG_Reading since Up ran are lost,
        /// while ChestRadiograph_Reading values survive under the old name.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "EKG_Reading",
                table: "PhysicalExamination");

            migrationBuilder.RenameColumn(
                name: "ChestRadiograph_Reading",
                table: "PhysicalExamination",
                newName: "ChestRadiograph_Abnormality");
        }

        /// <summary>
        /// Gives EF Core the target model for this migration, meaning the schema as it should look
        /// once Up has run. Entity types are named by string rather than by CLR type, so this
        /// description stays fixed even if the client classes later change.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide settings: the EF Core tooling version string, SQL Server's 128-character
            // identifier limit, and identity columns as the default way int keys are generated.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview7.19362.6")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate is the one entity here with a Guid key, and it is the parent side of the
            // Visit relationship declared near the end.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    // Unlike the int keys elsewhere, this key has no identity annotation, so the
                    // database does not number it. EF Core supplies the Guid when a new Candidate
                    // is added.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    // DateTime is a value type, so this column is NOT NULL and every candidate row
                    // must carry a birth date.
                    b.Property<DateTime>("BirthDate");

                    // Stored as a single byte, which limits the column to values 0 through 255.
                    b.Property<byte>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // Concurrency token refreshed by the database on every insert and update. EF
                    // Core puts the value it last read into the WHERE clause of each UPDATE or
                    // DELETE. If another writer changed the row in between, the statement affects
                    // 0 rows and SaveChanges throws a concurrency exception instead of silently
                    // overwriting. Each entity in this model carries the same pattern.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            // An int-keyed entity whose identity column numbers rows from the database side, so an
            // unsaved instance has no usable Id until the insert returns.
            modelBuilder.Entity("Checkup.Client.Core.Entity.ReportData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // A byte array maps to a nullable binary column. The content is opaque to the
                    // database, so it cannot be queried or indexed by what it holds.
                    b.Property<byte[]>("ConfinedSpaceAndHeightReportJSON");

                    b.Property<string>("FinalConclusion");

                    b.Property<string>("FinalSuggestion");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("ReportData");
                });

            // Holds one flag per optional test. A Visit references it through the nullable
            // SelectedTasksId, so a visit may have no such row.
            modelBuilder.Entity("Checkup.Client.Core.Entity.SelectedTaskData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // bool is a value type, so each of these flag columns is NOT NULL.
                    b.Property<bool>("IsAudiometryTested");

                    b.Property<bool>("IsColorBlindnessTested");

                    b.Property<bool>("IsOccupationalVisionTested");

                    b.Property<bool>("IsSpirometryTested");

                    b.Property<bool>("IsVisualAcuityTested");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("SelectedTaskData");
                });

            // The entity type is Visit but its table is CheckUps. Raw SQL and database tools must
            // use the table name.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // A nullable int makes this relationship optional: a visit without an
                    // audiometry record stores NULL here.
                    b.Property<int?>("AudiometryId");

                    // A non-nullable Guid, so every visit must point at an existing Candidate.
                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    b.Property<byte>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    b.Property<int?>("LabsId");

                    // One of three non-nullable int foreign keys, along with PersonalInformationId
                    // and PhysicalExaminationId. A visit cannot be saved until all three related
                    // rows exist.
                    b.Property<int>("OccupationalInformationId");

                    b.Property<int?>("OccupationalVisionTestId");

                    b.Property<int>("PersonalInformationId");

                    b.Property<int>("PhysicalExaminationId");

                    b.Property<int?>("ReportId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SelectedTasksId");

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    // Each of the twelve foreign key columns gets its own index below, which
                    // speeds up joins from CheckUps and the lookups done when a referenced row is
                    // deleted.
                    b.HasKey("Id");

                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

                    b.HasIndex("LabsId");

                    b.HasIndex("OccupationalInformationId");

                    b.HasIndex("OccupationalVisionTestId");

                    b.HasIndex("PersonalInformationId");

                    b.HasIndex("PhysicalExaminationId");

                    b.HasIndex("ReportId");

                    b.HasIndex("SelectedTasksId");

                    b.HasIndex("SpirometryId");

                    b.HasIndex("VisionTestId");

                    b.ToTable("CheckUps");
                });

            // The test result columns are doubles, so they are NOT NULL. A missing measurement has
            // no NULL to fall back on and must be stored as some number.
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

            // Holds its whole payload in one binary column. The Visit entity reaches it through
            // the optional LabsId.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Lab.LabHolder", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte[]>("LabViewJson");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("LabHolder");
                });

            // Company, Department and JobDescription may be NULL. JobDuration is an int and cannot
            // be.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

            // The numeric columns here (Drinking, EarResting, LastestSmokingSession, Smoking,
            // SmokingAmount, VisionCorrectionUsage) are NOT NULL, while the free-text columns
            // allow NULL.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Allergies");

                    b.Property<string>("Diseases");

                    b.Property<int>("Drinking");

                    b.Property<string>("DrinkingAmount");

                    b.Property<int>("EarResting");

                    b.Property<int>("LastestSmokingSession");

                    b.Property<string>("Medications");

                    b.Property<string>("PastHistory");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int>("Smoking");

                    b.Property<double>("SmokingAmount");

                    b.Property<int>("VisionCorrectionUsage");

                    b.HasKey("Id");

                    b.ToTable("PersonalInformation");
                });

            // Column list after this migration: EKG_Reading is the new column from Up, and
            // ChestRadiograph_Reading is the renamed ChestRadiograph_Abnormality.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    // The Visit entity references this key through the required
                    // PhysicalExaminationId, so deleting a row here cascades to the visits that
                    // use it.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Abdomen_Abnormality");

                    b.Property<string>("BoneMuscle_Abnormality");

                    b.Property<string>("ChestRadiograph_Reading");

                    b.Property<double>("DBP");

                    // Declared without IsRequired, which matches the nullable: true that Up passes
                    // when it adds this column.
                    b.Property<string>("EKG_Reading");

                    b.Property<string>("Extremities_Abnormality");

                    b.Property<string>("EyeEarNose_Abnormality");

                    b.Property<string>("Heart_Abnormality");

                    // Height, Weight, PulseRate, RespirationRate, SBP and DBP are doubles, so each
                    // is NOT NULL, while the *_Abnormality and *_Reading text columns allow NULL.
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

            // Stores the chart as raw bytes next to the numeric results, so every row read for
            // this entity carries the whole image unless the query projects only selected columns.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<double>("FEF25_75");

                    b.Property<double>("FEV1");

                    b.Property<double>("FVC");

                    b.Property<byte[]>("GraphPNGImage");

                    b.Property<double>("PEF");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("SpirometryData");
                });

            // The plate columns change type partway through: Plate1 to Plate17 are nullable
            // strings and Plate18 to Plate24 are NOT NULL bytes. Code that loops over every plate
            // has to handle both kinds.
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

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("IshiharaData");
                });

            // The twelve ColorVision booleans form six Image pairs (_1 and _2), all NOT NULL. The
            // Near_ and Far_ acuity values are nullable strings.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // DepthPerception is an int, while Fusion and JobClassification below are
                    // single bytes (0 to 255). All three are NOT NULL.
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

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.Property<double>("VerticalPhoria");

                    b.HasKey("Id");

                    b.ToTable("OccupationalVisionData");
                });

            // Two test rounds, each with a string result and a byte apparatus value for the left
            // eye, the right eye and both eyes. That gives six strings and six NOT NULL bytes.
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

            // Relationships are declared in a second Entity block for Visit, after every target
            // entity exists in the model, so each HasOne can resolve its target type by name.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    // WithMany() without a navigation name means AudiogramData has no collection
                    // back to its visits, and nothing in the model stops two visits from
                    // referencing the same row. With no OnDelete, this optional link keeps EF
                    // Core's default for optional relationships, which does not cascade.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // The one relationship with a navigation on both sides: Candidate exposes its
                    // visits as CheckUps. Cascade means deleting a Candidate also deletes all of
                    // its visit rows, for example a candidate with three visits takes three
                    // CheckUps rows with it.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate", "Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Foreign key column names follow the navigation name, not the target type.
                    // ColorBlindnessTestId points at IshiharaData, and VisionTestId below points
                    // at VisualAcuityData.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Lab.LabHolder", "Labs")
                        .WithMany()
                        .HasForeignKey("LabsId");

                    // Required and cascading, like PersonalInformation and PhysicalExamination
                    // below. Deleting one of those records deletes every visit that references it,
                    // and those deletions in turn are not cascaded to the optional test rows.
                    b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInformation", "OccupationalInformation")
                        .WithMany()
                        .HasForeignKey("OccupationalInformationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", "OccupationalVisionTest")
                        .WithMany()
                        .HasForeignKey("OccupationalVisionTestId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInformation", "PersonalInformation")
                        .WithMany()
                        .HasForeignKey("PersonalInformationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Checkup.Client.Core.Model.Testing.PhysicalExamination", "PhysicalExamination")
                        .WithMany()
                        .HasForeignKey("PhysicalExaminationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Report, SelectedTasks, Spirometry and VisionTest follow the same optional
                    // pattern as Audiometry: a nullable key, no back-navigation and no cascade.
                    b.HasOne("Checkup.Client.Core.Entity.ReportData", "Report")
                        .WithMany()
                        .HasForeignKey("ReportId");

                    b.HasOne("Checkup.Client.Core.Entity.SelectedTaskData", "SelectedTasks")
                        .WithMany()
                        .HasForeignKey("SelectedTasksId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                        .WithMany()
                        .HasForeignKey("SpirometryId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });
#pragma warning restore 612, 618
        }
    }
}
