/*
 * This is an Entity Framework Core migration for CheckUpDbContext that renames a single column in
 * the ReportData table. The column keeps its data. Up renames ConfinedSpaceReportJSON to
 * ConfinedSpaceAndHeightReportJSON, and Down reverses that rename. BuildTargetModel records the
 * whole model as it stands once Up has run: every entity, column, key, index, table name and
 * relationship. The id string in the Migration attribute is what places this migration among the
 * others for the same context, so Up and Down run in that order.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations {
    /// <summary>
    /// Binds the migration to CheckUpDbContext, so the tooling applies it only to that context's
    /// database. The id string must stay unique, and its sort position fixes when the migration
    /// runs relative to its neighbours.
    /// </summary>
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190702041601_ReportEntity_RenameJson")]
    public class ReportEntity_RenameJson : Migration {
        /// <summary>
        /// Uses a rename rather than a drop and add, so existing report bytes in the column
        /// survive. The column type and nullability are not touched.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The arguments are old name, table, new name and schema. The null schema means the
            // table's default schema. This fails if the ReportData table has no column with the
            // old name, for example when the migration has already been applied by hand.
            migrationBuilder.RenameColumn("ConfinedSpaceReportJSON", "ReportData", "ConfinedSpaceAndHeightReportJSON", (string)null);
        }

        /// <summary>
        /// Must mirror Up exactly, so that rolling back restores the earlier column name. If Up is
        /// ever changed, this must change with it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder) {
            // Swaps the old and new names from Up on the same ReportData table and default schema.
            migrationBuilder.RenameColumn("ConfinedSpaceAndHeightReportJSON", "ReportData", "ConfinedSpaceReportJSON", (string)null);
        }

        /// <summary>
        /// Describes the model after Up rather than running any SQL. Its ReportData entity must
        /// show the new column name so that it agrees with the database this migration leaves
        /// behind.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder) {
            // Model-wide annotations: 128 is SQL Server's limit on identifier length, and
            // IdentityColumn makes identity the default way to generate numeric keys.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation(
                    "SqlServer:ValueGenerationStrategy",
                    SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate is the only entity here keyed by a Guid rather than an identity int. Visit
            // refers to it through the CandidateId column.
            modelBuilder.Entity(
                "Checkup.Client.Core.Entity.Candidate",
                b => {
                    // Marked as generated on add, so a new Candidate needs no Id set by the
                    // caller.
                    b.Property<Guid>("Id").ValueGeneratedOnAdd();

                    b.Property<DateTime>("BirthDate");

                    // Stored as a single-byte column. Any mapping from this number to meaning
                    // lives in entity code, not in this model.
                    b.Property<byte>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // A concurrency token refreshed on every insert and update. EF adds it to the
                    // WHERE clause of updates and deletes, so a row changed by someone else since
                    // it was read affects zero rows, and EF raises a concurrency exception instead
                    // of overwriting.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    // Explicit table name. Without it, EF's naming convention would choose one.
                    b.ToTable("Candidates");
                });

            // The entity whose column this migration renames. Its int key is an identity column,
            // so the database assigns Ids on insert.
            modelBuilder.Entity(
                "Checkup.Client.Core.Entity.ReportData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

                    // Must match the new name used in Up. If the two disagree, the next migration
                    // generated would try to rename or re-create this column.
                    b.Property<byte[]>("ConfinedSpaceAndHeightReportJSON");

                    b.Property<string>("FinalConclusion");

                    b.Property<string>("FinalSuggestion");

                    // Same concurrency pattern as Candidate. Every entity in this model carries
                    // one of these RowVersion columns.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    // The table name here is the same one passed to RenameColumn in Up and Down.
                    b.ToTable("ReportData");
                });

            // Visit maps to the CheckUps table. This block declares only columns and indexes, and
            // the relationships are added in the second Visit block at the end. Each test section
            // is linked through a nullable int foreign key, so a visit can exist with any of them
            // still missing.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Visit.Visit",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int?>("AudiometryId");

                    // Non-nullable Guid, so every visit must belong to a candidate. This matches
                    // the required relationship declared below.
                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    // A byte column. Its values are interpreted outside this model.
                    b.Property<byte>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    b.Property<int?>("OccupationalInformationId");

                    b.Property<int?>("OccupationalVisionTestId");

                    b.Property<int?>("PersonalInformationId");

                    b.Property<int?>("PhysicalExaminationId");

                    b.Property<int?>("ReportId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    b.HasKey("Id");

                    // One non-unique index per foreign key column, ten in all. Lookups and joins
                    // from a visit to each section can then use an index.
                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

                    b.HasIndex("OccupationalInformationId");

                    b.HasIndex("OccupationalVisionTestId");

                    b.HasIndex("PersonalInformationId");

                    b.HasIndex("PhysicalExaminationId");

                    // Not unique, so as far as the schema is concerned several visits may point at
                    // the same ReportData row.
                    b.HasIndex("ReportId");

                    b.HasIndex("SpirometryId");

                    b.HasIndex("VisionTestId");

                    // The table is named CheckUps even though the entity type is Visit.
                    b.ToTable("CheckUps");
                });

            // Fourteen non-nullable double columns, seven with an L_ prefix and seven with R_,
            // each followed by a number. Properties are listed in ordinal string order, which is
            // why L_500 comes after L_4000: the character '5' sorts after '4'.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // Every test entity below repeats this RowVersion setup, so concurrent edits
                    // to one test row are detected independently of the visit row.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("AudiogramData");
                });

            // Plain record of strings plus one int. The int is non-nullable, so rows always hold a
            // number for it.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.OccupationalInformation",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

            // The int columns here are non-nullable, so unanswered values must still be stored as
            // some number. The string columns accept null.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.PersonalInformation",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("SmokingAmount");

                    b.Property<int>("SmokingDuration");

                    b.Property<int>("VisionCorrectionUsage");

                    b.HasKey("Id");

                    b.ToTable("PersonalInformation");
                });

            // Measurements are non-nullable doubles, while each *_Abnormality column is a nullable
            // string.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.PhysicalExamination",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

            // GraphPNGImage is stored as a binary column, with the image bytes kept inline in each
            // row beside the numeric results.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<double>("FEF25_75");

                    b.Property<double>("FEV1");

                    b.Property<double>("FVC");

                    // A byte array without a configured length maps to an unbounded binary column
                    // on SQL Server, so large images fit.
                    b.Property<byte[]>("GraphPNGImage");

                    b.Property<double>("PEF");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("SpirometryData");
                });

            // Twenty-four plate columns: Plate1 to Plate17 are strings and Plate18 to Plate24 are
            // bytes. The same string ordering puts Plate10 to Plate17 ahead of Plate2.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.Visual.IshiharaData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // From here on through Plate24 the plate columns hold a byte rather than a
                    // string.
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

            // Twelve bool ColorVision columns (images 1 to 6, two each) sit beside acuity strings,
            // doubles and byte values. The bool columns are non-nullable, so every row stores true
            // or false for each.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.Property<double>("VerticalPhoria");

                    b.HasKey("Id");

                    b.ToTable("OccupationalVisionData");
                });

            // Two tests are each recorded for the left eye, right eye and both eyes. Every result
            // string is paired with a byte Apparatus column, giving six pairs.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData",
                b => {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation(
                            "SqlServer:ValueGenerationStrategy",
                            SqlServerValueGenerationStrategy.IdentityColumn);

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

            // A second builder call for the same entity name. EF merges it with the earlier Visit
            // block, so it only has to add relationships. It comes after every entity is declared,
            // so each referenced type already exists.
            modelBuilder.Entity(
                "Checkup.Client.Core.Model.Visit.Visit",
                b => {
                    // HasOne with a navigation name, and WithMany with none, means a visit can
                    // reach its audiogram but an audiogram has no list of visits. The nullable key
                    // makes the link optional, and no cascade is declared.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // The one relationship with a collection on the principal side:
                    // Candidate.CheckUps. Visit has no navigation back to it. Cascade delete means
                    // deleting a candidate also deletes all of that candidate's visits. IsRequired
                    // matches the non-nullable Guid column.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The navigation is named ColorBlindnessTest, but its target and foreign key
                    // are the IshiharaData entity and the ColorBlindnessTestId column.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInformation", "OccupationalInformation")
                        .WithMany()
                        .HasForeignKey("OccupationalInformationId");

                    // The navigation is named OccupationalVisionTest and points at
                    // OccupationalVisionData through OccupationalVisionTestId.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", "OccupationalVisionTest")
                        .WithMany()
                        .HasForeignKey("OccupationalVisionTestId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInformation", "PersonalInformation")
                        .WithMany()
                        .HasForeignKey("PersonalInformationId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.PhysicalExamination", "PhysicalExamination")
                        .WithMany()
                        .HasForeignKey("PhysicalExaminationId");

                    // Links a visit to the ReportData row whose column this migration renames. The
                    // link is optional, so a visit with a null ReportId has no report yet.
                    b.HasOne("Checkup.Client.Core.Entity.ReportData", "Report")
                        .WithMany()
                        .HasForeignKey("ReportId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                        .WithMany()
                        .HasForeignKey("SpirometryId");

                    // The last optional link. VisionTest reaches VisualAcuityData through
                    // VisionTestId, which follows the same pattern as the other test sections.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });
        }
    }
}
