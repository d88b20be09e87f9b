/*
 * Defines the first database migration, which builds the SQL Server schema for checkup records.
 * Eight standalone tables hold a candidate or one kind of test result, and each has its own key
 * and a concurrency column. A final CheckUps table links a candidate to at most one row of each
 * test table through foreign-key columns. Indexes on those foreign-key columns come last. Tables
 * must be created in this order because each foreign key needs its target table to exist already.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class Initial : Migration
    {
        /// <summary>
        /// Builds the whole schema in one pass: the seven test tables and Candidates first, then
        /// CheckUps with its eight foreign keys, then one index per foreign-key column. Reordering
        /// the CreateTable calls so that CheckUps comes before any table it references would make
        /// the foreign-key creation fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Holds pure-tone hearing thresholds for each ear at seven frequencies, each a
            // required double (SQL Server float). A row exists apart from any checkup until a
            // CheckUps row points at it through AudiometryId. Impression and TechSignature have no
            // length limit, so they map to nvarchar(max).
            migrationBuilder.CreateTable(
                name: "AudiogramData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    FrequencyD1000HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD1000HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD2000HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD2000HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD250HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD250HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD3000HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD3000HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD4000HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD4000HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD500HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD500HzRightEar = table.Column<double>(nullable: false),
                    FrequencyD8000HzLeftEar = table.Column<double>(nullable: false),
                    FrequencyD8000HzRightEar = table.Column<double>(nullable: false),
                    Impression = table.Column<string>(nullable: true),
                    TechSignature = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Id uses the SqlServer:ValueGenerationStrategy annotation, so SQL Server
                    // assigns it as an identity column on insert, and inserts must not supply
                    // their own value. Every int-keyed table in this migration follows the same
                    // pattern.
                    table.PrimaryKey("PK_AudiogramData", x => x.Id);
                });

            // Candidates is the only table with a Guid key, and its Id has no value-generation
            // annotation. The database therefore never creates the key, so each insert has to
            // carry a Guid. Age and Sex are required integers, and the contact fields may be null.
            migrationBuilder.CreateTable(
                name: "Candidates",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Address = table.Column<string>(nullable: true),
                    Age = table.Column<int>(nullable: false),
                    ContactNo = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Sex = table.Column<int>(nullable: false),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // ConcurrencyToken is declared with rowVersion: true, which makes it a SQL
                    // Server rowversion column. The server writes a new value on every insert and
                    // update, so the nullable flag does not mean application code fills it. The
                    // same column appears in every table here.
                    table.PrimaryKey("PK_Candidates", x => x.Id);
                });

            // Stores colour-vision plate results. TestImage and TestResult columns are numbered 1
            // to 11, and two more pairs are named One and Two. TestResult1, 2, 10 and 11 are
            // nullable strings, while TestResult3 to 9 are required ints, so code that reads them
            // must treat the two groups differently.
            migrationBuilder.CreateTable(
                name: "IshiharaData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    OneImage = table.Column<string>(nullable: true),
                    OneResult = table.Column<string>(nullable: true),
                    TestImage1 = table.Column<string>(nullable: true),
                    TestImage10 = table.Column<string>(nullable: true),
                    TestImage11 = table.Column<string>(nullable: true),
                    TestImage2 = table.Column<string>(nullable: true),
                    TestImage3 = table.Column<string>(nullable: true),
                    TestImage4 = table.Column<string>(nullable: true),
                    TestImage5 = table.Column<string>(nullable: true),
                    TestImage6 = table.Column<string>(nullable: true),
                    TestImage7 = table.Column<string>(nullable: true),
                    TestImage8 = table.Column<string>(nullable: true),
                    TestImage9 = table.Column<string>(nullable: true),
                    TestResult1 = table.Column<string>(nullable: true),
                    TestResult10 = table.Column<string>(nullable: true),
                    TestResult11 = table.Column<string>(nullable: true),
                    TestResult2 = table.Column<string>(nullable: true),
                    TestResult3 = table.Column<int>(nullable: false),
                    TestResult4 = table.Column<int>(nullable: false),
                    TestResult5 = table.Column<int>(nullable: false),
                    TestResult6 = table.Column<int>(nullable: false),
                    TestResult7 = table.Column<int>(nullable: false),
                    TestResult8 = table.Column<int>(nullable: false),
                    TestResult9 = table.Column<int>(nullable: false),
                    TwoImage = table.Column<string>(nullable: true),
                    TwoResult = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The key name PK_IshiharaData is what later migrations must use if they drop
                    // or rename this primary key.
                    table.PrimaryKey("PK_IshiharaData", x => x.Id);
                });

            // Holds one work-history entry: workplace, position, period and a required year count.
            // CheckUps can reference only one row here per checkup, through
            // OccupationalInfomationId.
            migrationBuilder.CreateTable(
                name: "OccupationalInfomation",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    NumberOfYearsWork = table.Column<int>(nullable: false),
                    PeriodCovered = table.Column<string>(nullable: true),
                    Position = table.Column<string>(nullable: true),
                    Workplace = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Table and key names keep the OccupationalInfomation spelling, and mapping
                    // code and raw SQL must match it exactly.
                    table.PrimaryKey("PK_OccupationalInfomation", x => x.Id);
                });

            // The lifestyle fields, such as alcohol, diet, drug use, exercise, sleep, smoking and
            // stress, are required ints. A row always stores some integer for each of them, while
            // the four free-text history columns may be null.
            migrationBuilder.CreateTable(
                name: "PersonalInfomation",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    AlcoholIntake = table.Column<int>(nullable: false),
                    Diet = table.Column<int>(nullable: false),
                    DrugUse = table.Column<int>(nullable: false),
                    Exercise = table.Column<int>(nullable: false),
                    SleepHours = table.Column<int>(nullable: false),
                    SmokingHabit = table.Column<int>(nullable: false),
                    StressLevel = table.Column<int>(nullable: false),
                    FamilyHistory = table.Column<string>(nullable: true),
                    MedicalHistory = table.Column<string>(nullable: true),
                    MiscellaneousHistory = table.Column<string>(nullable: true),
                    SocialHistory = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Primary key for PersonalInfomation; CheckUps.PersonalInfomationId references
                    // it below.
                    table.PrimaryKey("PK_PersonalInfomation", x => x.Id);
                });

            // Vital signs and body measurements are required doubles. BloodPressure is stored as
            // text rather than a number, and the Pe-prefixed columns hold free-text findings for
            // each body area.
            migrationBuilder.CreateTable(
                name: "PhysicalExamination",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    Height = table.Column<double>(nullable: false),
                    HipMeasurement = table.Column<double>(nullable: false),
                    Pulse = table.Column<double>(nullable: false),
                    Respiration = table.Column<double>(nullable: false),
                    Temperature = table.Column<double>(nullable: false),
                    Weight = table.Column<double>(nullable: false),
                    BloodPressure = table.Column<string>(nullable: true),
                    RecommendationF = table.Column<string>(nullable: true),
                    PeAbdomen = table.Column<string>(nullable: true),
                    PeChestLungs = table.Column<string>(nullable: true),
                    PeCurvature_LumbarLordosis = table.Column<string>(nullable: true),
                    PeCurvature_ThoracicKyphosis = table.Column<string>(nullable: true),
                    PeEom = table.Column<string>(nullable: true),
                    PeGenitalia = table.Column<string>(nullable: true),
                    PeHeart = table.Column<string>(nullable: true),
                    PePhysiognomy = table.Column<string>(nullable: true),
                    PeSkinLesions = table.Column<string>(nullable: true),
                    Remarks = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Primary key for PhysicalExamination; CheckUps references it through
                    // PhysicalExaminationId.
                    table.PrimaryKey("PK_PhysicalExamination", x => x.Id);
                });

            // Holds predicted and measured (pretest) FEV1 and FVC values as required doubles, plus
            // free-text impression and signature. No ratio is stored, so anything derived, such as
            // FEV1 divided by FVC, has to be computed from these columns.
            migrationBuilder.CreateTable(
                name: "SpirometryData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    Fev1Predicted = table.Column<double>(nullable: false),
                    Fev1Pretest = table.Column<double>(nullable: false),
                    FvcPredicted = table.Column<double>(nullable: false),
                    FvcPretest = table.Column<double>(nullable: false),
                    Impression = table.Column<string>(nullable: true),
                    TechSignature = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Primary key for SpirometryData; CheckUps references it through SpirometryId.
                    table.PrimaryKey("PK_SpirometryData", x => x.Id);
                });

            // Records eye-chart results for each eye, with and without correction, as required
            // ints. Each measurement set also has free-text companion columns. TestResult and
            // TechSignature are optional text.
            migrationBuilder.CreateTable(
                name: "VisualAcuityData",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    TechSignature = table.Column<string>(nullable: true),
                    TestResult = table.Column<string>(nullable: true),
                    VisualAcuityLE = table.Column<int>(nullable: false),
                    VisualAcuityRE = table.Column<int>(nullable: false),
                    With_ReVL = table.Column<string>(nullable: true),
                    With_ReVLConscious = table.Column<string>(nullable: true),
                    WithoutVisualAcuityLE = table.Column<int>(nullable: false),
                    WithoutVisualAcuityRE = table.Column<int>(nullable: false),
                    Without_ReVL = table.Column<string>(nullable: true),
                    Without_ReVLConscious = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Primary key for VisualAcuityData; the CheckUps column that refers to it is
                    // named VisionTestId, not after the table.
                    table.PrimaryKey("PK_VisualAcuityData", x => x.Id);
                });

            // CheckUps ties together one candidate, a date and a checkup number, plus optional
            // links to one row in each of the seven test tables. Every test link is a nullable
            // int, so a checkup can exist before any test is recorded. CandidateId is a required
            // Guid, so every checkup belongs to exactly one candidate.
            migrationBuilder.CreateTable(
                name: "CheckUps",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn),
                    ConcurrencyToken = table.Column<byte[]>(rowVersion: true, nullable: true),
                    CheckupNumber = table.Column<int>(nullable: false),
                    DateOfCheckup = table.Column<DateTime>(nullable: false),
                    AudiometryId = table.Column<int>(nullable: true),
                    ColorBlindnessTestId = table.Column<int>(nullable: true),
                    OccupationalInfomationId = table.Column<int>(nullable: true),
                    PersonalInfomationId = table.Column<int>(nullable: true),
                    PhysicalExaminationId = table.Column<int>(nullable: true),
                    SpirometryId = table.Column<int>(nullable: true),
                    VisionTestId = table.Column<int>(nullable: true),
                    CandidateId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // Primary key for CheckUps, an identity int like the test tables.
                    table.PrimaryKey("PK_CheckUps", x => x.Id);
                    // Restrict means SQL Server refuses to delete an AudiogramData row while any
                    // checkup still points at it. The checkup's AudiometryId has to be cleared, or
                    // the checkup deleted, first.
                    table.ForeignKey(
                        name: "FK_CheckUps_AudiogramData_AudiometryId",
                        column: x => x.AudiometryId,
                        principalTable: "AudiogramData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade is the only cascading key here. Deleting a candidate deletes all of
                    // that candidate's checkups, but the test rows those checkups referenced
                    // remain as rows with no checkup pointing to them.
                    table.ForeignKey(
                        name: "FK_CheckUps_Candidates_CandidateId",
                        column: x => x.CandidateId,
                        principalTable: "Candidates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Links to IshiharaData under the name ColorBlindnessTestId. As with the other
                    // test links, a referenced row cannot be deleted while a checkup still points
                    // to it.
                    table.ForeignKey(
                        name: "FK_CheckUps_IshiharaData_ColorBlindnessTestId",
                        column: x => x.ColorBlindnessTestId,
                        principalTable: "IshiharaData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Restricts deleting an OccupationalInfomation row while a checkup still
                    // references it.
                    table.ForeignKey(
                        name: "FK_CheckUps_OccupationalInfomation_OccupationalInfomationId",
                        column: x => x.OccupationalInfomationId,
                        principalTable: "OccupationalInfomation",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Restricts deleting a PersonalInfomation row while a checkup still references
                    // it.
                    table.ForeignKey(
                        name: "FK_CheckUps_PersonalInfomation_PersonalInfomationId",
                        column: x => x.PersonalInfomationId,
                        principalTable: "PersonalInfomation",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Restricts deleting a PhysicalExamination row while a checkup still
                    // references it.
                    table.ForeignKey(
                        name: "FK_CheckUps_PhysicalExamination_PhysicalExaminationId",
                        column: x => x.PhysicalExaminationId,
                        principalTable: "PhysicalExamination",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Restricts deleting a SpirometryData row while a checkup still references it;
                    // the column is named SpirometryId.
                    table.ForeignKey(
                        name: "FK_CheckUps_SpirometryData_SpirometryId",
                        column: x => x.SpirometryId,
                        principalTable: "SpirometryData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Restricts deleting a VisualAcuityData row while a checkup references it; the
                    // column is named VisionTestId.
                    table.ForeignKey(
                        name: "FK_CheckUps_VisualAcuityData_VisionTestId",
                        column: x => x.VisionTestId,
                        principalTable: "VisualAcuityData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // The indexes are created after CheckUps because they are defined on its columns. None
            // is unique, so the schema itself lets several checkups point to the same test row; a
            // one-to-one link has to be kept by application code.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_AudiometryId",
                table: "CheckUps",
                column: "AudiometryId");

            // Speeds up listing a candidate's checkups. It also serves the cascade delete, which
            // must find every CheckUps row for the candidate being removed.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_CandidateId",
                table: "CheckUps",
                column: "CandidateId");

            // Lets SQL Server check the restrict rule quickly when an IshiharaData row is deleted,
            // without scanning all checkups.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_ColorBlindnessTestId",
                table: "CheckUps",
                column: "ColorBlindnessTestId");

            // Index on OccupationalInfomationId, used for joins and the restrict check on delete.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_OccupationalInfomationId",
                table: "CheckUps",
                column: "OccupationalInfomationId");

            // Index on PersonalInfomationId, used for joins and the restrict check on delete.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_PersonalInfomationId",
                table: "CheckUps",
                column: "PersonalInfomationId");

            // Index on PhysicalExaminationId, used for joins and the restrict check on delete.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_PhysicalExaminationId",
                table: "CheckUps",
                column: "PhysicalExaminationId");

            // Index on SpirometryId, used for joins and the restrict check on delete.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_SpirometryId",
                table: "CheckUps",
                column: "SpirometryId");

            // Last step of Up: indexes VisionTestId so joins to VisualAcuityData and the restrict
            // check on delete can seek instead of scanning CheckUps.
            migrationBuilder.CreateIndex(
                name: "IX_CheckUps_VisionTestId",
                table: "CheckUps",
                column: "VisionTestId");
        }
    }
}
