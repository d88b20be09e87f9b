/*
 * Describes to Entity Framework Core the whole database model as it should stand once the Labs
 * migration has run: twelve entity types with their columns, keys and table names, plus the
 * foreign keys of the visit entity stored in the CheckUps table. Each entity type is first
 * declared on its own with its properties, key and table. A final block then wires the visit's
 * references, once every principal type named in them has been declared. Types are identified by
 * full string names, so moving or renaming an entity class leaves this description out of step
 * until a later migration records the change.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Checkup.Server.Migrations
{
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190703055301_Labs")]
    partial class Labs
    {
        /// <summary>
        /// EF calls this to obtain the target model for this migration. Every property, key and
        /// relationship must agree with the entity classes and with the Up and Down steps of the
        /// same migration, or later migrations will be computed against a wrong starting point.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // These are model-wide defaults. Identifiers are capped at 128 characters, the SQL
            // Server limit. Integer keys become IDENTITY columns unless configured otherwise. The
            // version annotation only records the tooling and has no effect on the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // The candidate key is a Guid with no identity annotation. When a new Candidate still
            // holds Guid.Empty, EF itself assigns a value on insert instead of the database.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    // Non-nullable value types such as DateTime and byte become NOT NULL columns.
                    // An unset BirthDate is therefore stored as DateTime.MinValue, not as null.
                    b.Property<DateTime>("BirthDate");

                    // Gender is kept as a single byte, so only values 0 to 255 fit.
                    b.Property<byte>("Gender");

                    // String properties without IsRequired map to nullable columns, so the
                    // hospital number, name and surname may all be absent.
                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // RowVersion is the optimistic concurrency token used by every table here. The
                    // database refreshes it on each insert and update, and EF puts the value it
                    // last read into the WHERE clause of UPDATE and DELETE. If another writer
                    // changed the row in between, zero rows match and SaveChanges throws
                    // DbUpdateConcurrencyException instead of silently overwriting.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    // The table name is plural and differs from the entity type name, so raw SQL
                    // must use Candidates.
                    b.ToTable("Candidates");
                });

            modelBuilder.Entity("Checkup.Client.Core.Entity.ReportData", b =>
                {
                    // The integer identity key is assigned by the database on insert. With the
                    // default seed and step, the first row gets 1 and the next gets 2, and EF
                    // reads the value back into the entity.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // This report payload is stored as raw bytes (varbinary), not text, so
                    // whatever writes it and whatever reads it must agree on the encoding.
                    b.Property<byte[]>("ConfinedSpaceAndHeightReportJSON");

                    b.Property<string>("FinalConclusion");

                    b.Property<string>("FinalSuggestion");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("ReportData");
                });

            // The visit entity lives in the CheckUps table. Each test or form result is its own
            // row in another table, referenced here through a nullable integer foreign key.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // A null test id means the visit has no result of that kind. A non-null value
                    // must match an existing row in the referenced table.
                    b.Property<int?>("AudiometryId");

                    // CandidateId is non-nullable, so every visit row must belong to an existing
                    // candidate.
                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    b.Property<byte>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    // LabsId is the column that the Labs migration adds to CheckUps.
                    b.Property<int?>("LabsId");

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

                    // Every foreign key column gets its own index. This serves joins from a visit
                    // to its results and lets the database find dependent visits quickly when a
                    // referenced row is deleted or checked.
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
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Conclusion and Suggestion are free text and nullable. The same pair recurs
                    // on most test tables.
                    b.Property<string>("Conclusion");

                    // There are fourteen required doubles: an L_ set and an R_ set with the
                    // suffixes 500, 1000, 2000, 3000, 4000, 6000 and 8000. Because none is
                    // nullable, a value never entered is stored as 0 and cannot be told apart from
                    // a measured 0.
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

            // This entity is created by the Labs migration. It holds only an opaque byte[]
            // payload, plus the key and the row version.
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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Company");

                    b.Property<string>("Department");

                    b.Property<string>("JobDescription");

                    // JobDuration is a required int, so a missing value is stored as 0.
                    b.Property<int>("JobDuration");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("OccupationalInformation");
                });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Allergies");

                    b.Property<string>("Diseases");

                    // The ints here are required and default to 0, while the free-text history
                    // fields are nullable. LastestSmokingSession must keep this exact spelling,
                    // because it is the column name.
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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Abdomen_Abnormality");

                    b.Property<string>("BoneMuscle_Abnormality");

                    b.Property<string>("ChestRadiograph_Abnormality");

                    // The measured values are required doubles, and each *_Abnormality string is
                    // nullable. A null abnormality therefore differs from an empty string only in
                    // the data, not in the schema.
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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    b.Property<double>("FEF25_75");

                    b.Property<double>("FEV1");

                    b.Property<double>("FVC");

                    // GraphPNGImage is a nullable varbinary column holding image bytes inside the
                    // row, so loading a spirometry row also loads the image unless a query
                    // projects it away.
                    b.Property<byte[]>("GraphPNGImage");

                    b.Property<double>("PEF");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Suggestion");

                    b.HasKey("Id");

                    b.ToTable("SpirometryData");
                });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion");

                    // There are twenty-four plate columns. Plate1 to Plate17 are nullable strings,
                    // while Plate18 to Plate24 are required bytes and default to 0 when unset.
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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // There are twelve required booleans, two per image for Image1 to Image6, each
                    // defaulting to false.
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

                    // The acuity values are nullable strings, while the phoria, visual field and
                    // depth values are required numbers defaulting to 0.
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

                    // Two test rounds are stored. Each round has a nullable string result for the
                    // left eye, the right eye and both eyes, and each result has a required byte
                    // apparatus code beside it.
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

            // Relationships are declared separately, after every entity type above exists, because
            // each HasOne names a principal type that must already be in the model.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    // WithMany() without an inverse navigation means the principal type has no
                    // collection of visits, and nothing stops several visits from pointing at the
                    // same result row. No OnDelete is given, and for these optional keys the
                    // database constraint restricts deletion, as the Labs migration shows for
                    // LabsId.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // This is the only required relationship. Passing null as the navigation means
                    // the visit has no Candidate property, and the candidate reaches its visits
                    // through its CheckUps collection. Cascade means that deleting a candidate
                    // deletes all of its CheckUps rows.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate", null)
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    // This relationship matches the FK_CheckUps_LabHolder_LabsId constraint that
                    // the Labs migration creates with Restrict.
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

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });
#pragma warning restore 612, 618
        }
    }
}
