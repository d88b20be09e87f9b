using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace Checkup.Server.Migrations
{
    [Migration("20190618031250_Initial")]
    [DbContext(typeof(CheckUpDbContext))]
    public partial class Initial : Migration
    {
        /// <summary>
        /// Drops every table this migration creates, so rolling back leaves none of the check-up
        /// schema. CheckUps goes first because it holds the foreign keys to Candidates and to every
        /// test table; dropping a referenced table while CheckUps still points at it would fail.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "CheckUps");

            // The test tables and Candidates are referenced only by CheckUps, so once it is gone
            // their relative order does not matter.
            migrationBuilder.DropTable(
                name: "AudiogramData");

            migrationBuilder.DropTable(
                name: "Candidates");

            migrationBuilder.DropTable(
                name: "IshiharaData");

            migrationBuilder.DropTable(
                name: "OccupationalInfomation");

            migrationBuilder.DropTable(
                name: "PersonalInfomation");

            migrationBuilder.DropTable(
                name: "PhysicalExamination");

            migrationBuilder.DropTable(
                name: "SpirometryData");

            migrationBuilder.DropTable(
                name: "VisualAcuityData");
        }

        /// <summary>
        /// Snapshot of the model this migration targets, which EF Core compares against the current
        /// model when the next migration is generated. Editing it by hand changes what later
        /// migrations believe the schema looked like, so change the entity classes and add a new
        /// migration instead.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Identifiers are limited to 128 characters, and integer keys default to SQL Server
            // identity columns unless a property says otherwise.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidates are keyed by a Guid rather than an identity int, so the key can exist
            // before the row is saved.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    // ValueGeneratedOnAdd on a Guid key means EF fills in a new Guid on insert
                    // when the key is left at its default value.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    // BirthDate and Gender are non-nullable value types, so a candidate saved
                    // without them stores DateTime.MinValue and 0, not NULL.
                    b.Property<DateTime>("BirthDate");

                    b.Property<int>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // RowVersion is a concurrency token that the database refreshes on every
                    // insert and update. An update or delete whose original RowVersion no longer
                    // matches the stored one affects no rows, and EF then throws a concurrency
                    // exception instead of overwriting another user's change. The same pattern
                    // appears on every table here.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            // A visit is stored in the CheckUps table, not a table named after the entity, so raw
            // SQL and reports must use CheckUps.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Each test link is a nullable int, so a visit can exist with any mix of tests
                    // not yet recorded.
                    b.Property<int?>("AudiometryId");

                    // CandidateId is a non-nullable Guid, so every visit must belong to a
                    // candidate.
                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

                    // CheckUpType and the other int fields in these tables presumably hold enum
                    // values. Renumbering such an enum changes the meaning of rows already stored.
                    b.Property<int>("CheckUpType");

                    b.Property<int?>("ColorBlindnessTestId");

                    b.Property<int?>("OccupationalInfomationId");

                    b.Property<int?>("PersonalInfomationId");

                    b.Property<int?>("PhysicalExaminationId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    b.HasKey("Id");

                    // One index per foreign key column, so joins from a visit to its tests and
                    // lookups of a candidate's visits do not scan CheckUps.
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

            // Hearing thresholds for each ear at each frequency, with L_ for left and R_ for
            // right. Every column is a non-nullable double, so an untested frequency reads back as
            // 0.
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

            // OccupationalInfomation and PersonalInfomation keep this spelling in both the type
            // names and the table names. Correcting it in code without a migration would point EF
            // at tables that do not exist.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInfomation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Company");

                    b.Property<string>("Department");

                    b.Property<string>("JobDescription");

                    // JobDuration is a plain int with no unit stated here, so any unit conversion
                    // has to match how rows were first written.
                    b.Property<int>("JobDuration");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("OccupationalInfomation");
                });

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PersonalInfomation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.ToTable("PersonalInfomation");
                });

            // SBP and DBP are separate non-nullable doubles. A missing reading is stored as 0, so
            // 0 cannot be told apart from "not measured".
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

            // Lung function results. Like the other tests, they are written once and linked from a
            // visit through SpirometryId.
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

            // Plates 1 to 17 store text answers and plates 18 to 24 store ints. Code that loops
            // over the plates has to handle both column types.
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

            // Two rounds of acuity per eye. Each reading is text and is paired with an int naming
            // the apparatus used.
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

            // Relationships for a visit. Each test table is one-to-many toward CheckUps with no
            // navigation back to the visit, so one test row could be linked from more than one
            // visit.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    // No OnDelete is set on the nullable test links. Under EF Core's default for
                    // optional relationships, deleting a test row sets the visit's FK to NULL
                    // instead of deleting the visit.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // Required with cascade delete, so deleting a candidate removes all of that
                    // candidate's CheckUps rows as well. The "CheckUps" navigation on Candidate is
                    // the collection side of this relationship.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.OccupationalInfomation", "OccupationalInfomation")
                        .WithMany()
                        .HasForeignKey("OccupationalInfomationId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.PersonalInfomation", "PersonalInfomation")
                        .WithMany()
                        .HasForeignKey("PersonalInfomationId");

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

            // The owned types below are table-split into PhysicalExamination. Each owned object's
            // columns live in the owner's row, and the owner's Id serves as both key and foreign
            // key. EF names the columns with the navigation as prefix, for example
            // Heart_Abnormality. No separate tables are created, which is why Down drops nothing
            // for them.
            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    b.OwnsOne("Checkup.Client.Core.Model.Testing.ChestRadiographResult", "ChestRadiograph", b1 =>
                        {
                            // The identity annotation on an owned key is inherited from the
                            // owner's column. Values still come from PhysicalExamination.Id, never
                            // from a separate sequence.
                            b1.Property<int>("PhysicalExaminationId")
                                .ValueGeneratedOnAdd()
                                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                            b1.Property<string>("Abnormality");

                            b1.HasKey("PhysicalExaminationId");

                            b1.ToTable("PhysicalExamination");

                            b1.WithOwner()
                                .HasForeignKey("PhysicalExaminationId");
                        });

                    // Abdomen and the other body-system findings share TestResultWithReason. A
                    // property added to that type adds a column once for every navigation that
                    // uses it, so the next migration grows by one column per finding.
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

                    // Other is a catch-all finding stored the same way as the named systems. Its
                    // column prefix is simply Other.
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
#pragma warning restore 612, 618
        }
    }
}
