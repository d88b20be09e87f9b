/*
 * Renames the PersonalInformation table's DrinkingHabit column to Drinking, and can undo that
 * rename, for the CheckUpDbContext database. Up applies the rename and Down applies its inverse.
 * BuildTargetModel records the whole model as it stands once Up has run, which is why its
 * PersonalInformation entity already lists Drinking. That model has nine tables keyed by Id, each
 * with a RowVersion concurrency token, plus a CheckUps table whose rows link one candidate to
 * optional rows in the test tables. Up and Down must stay exact inverses, or a rollback followed
 * by a reapply would leave the column under a name the model does not expect.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;
using Checkup.Server.Databases;

namespace Checkup.Server.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to CheckUpDbContext, so the tools pick it up
    /// only for that context. The Migration attribute's ID is the key written to the migrations
    /// history table. Migrations are applied in ascending ID order, so this one runs after every
    /// migration with a smaller ID.
    /// </summary>
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20190701052756_ChangeDrinkingHabitToDrinking")]
    public class ChangeDrinkingHabitToDrinking : Migration
    {
        /// <summary>
        /// A rename keeps the column's existing values and type, whereas dropping DrinkingHabit and
        /// adding Drinking would lose every stored value. If the table has no DrinkingHabit column,
        /// for example because the rename was already made outside the migration history, the
        /// database rejects the rename and the migration fails.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "DrinkingHabit",
                table: "PersonalInformation",
                newName: "Drinking");
        }

        /// <summary>
        /// Runs when the database is rolled back to a migration before this one. It must name the
        /// same table and swap the same two names as Up, or the rollback would leave the column
        /// under a name no earlier model knows.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "Drinking",
                table: "PersonalInformation",
                newName: "DrinkingHabit");
        }

        /// <summary>
        /// EF reads this as the migration's target model, meaning the schema after Up. Entities are
        /// named by string rather than by CLR type, so this description stays fixed even if those
        /// classes are later changed or renamed.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 128 matches SQL Server's limit on identifier names. The
            // IdentityColumn default means int keys marked ValueGeneratedOnAdd become IDENTITY
            // columns, whose values the database assigns on insert.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Candidate's key is a Guid, so unlike the int keys below it carries no identity
            // annotation. EF assigns the value when the entity is added instead of reading one
            // back from the database.
            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("BirthDate");

                    // A byte maps to a SQL Server tinyint column, so this property and every other
                    // byte property below can hold only 0 through 255.
                    b.Property<byte>("Gender");

                    // Strings with no maximum length become nvarchar(max) columns. Since no
                    // IsRequired is set, they accept NULL, and the same holds for every string
                    // property in this model.
                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    // As a concurrency token, the value EF last read is added to the WHERE clause
                    // of each UPDATE and DELETE on the row. If another writer changed the row
                    // first, no row matches and SaveChanges throws DbUpdateConcurrencyException.
                    // ValueGeneratedOnAddOrUpdate makes EF read the value back after each insert
                    // and update instead of sending one. Every table below repeats this pattern.
                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            // The first entity with an int key. Its per-property IdentityColumn annotation repeats
            // the model-wide default set above, and the same annotation appears on every int key
            // that follows.
            modelBuilder.Entity("Checkup.Client.Core.Entity.ReportData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // A byte array with no length maps to a nullable varbinary(max) column.
                    // GraphPNGImage in SpirometryData follows the same rule.
                    b.Property<byte[]>("ConfinedSpaceReportJSON");

                    b.Property<string>("FinalConclusion");

                    b.Property<string>("FinalSuggestion");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.HasKey("Id");

                    b.ToTable("ReportData");
                });

            // Visit is stored in a table named CheckUps rather than one named after the entity.
            // Its relationships are configured separately, in the second Visit block at the end of
            // this method.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Every test foreign key, from AudiometryId through VisionTestId, is a
                    // nullable int. A visit row can therefore be saved before any of its tests
                    // exist, with each column left NULL until a result is linked.
                    b.Property<int?>("AudiometryId");

                    // CandidateId is a non-nullable Guid and is the only required foreign key in
                    // this table, so every visit must point to an existing candidate.
                    b.Property<Guid>("CandidateId");

                    b.Property<DateTime>("VisitDate");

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

                    // Each foreign key column gets its own index, so finding the visits that
                    // reference a given test row or candidate does not scan the whole table. The
                    // indexes are not unique, so two visits may reference the same test row.
                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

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

                    b.Property<string>("Conclusion");

                    // Properties are listed in ordinal string order, not numeric order. For
                    // example, "L_4000" sorts before "L_500" because the character '4' comes
                    // before '5'. The same rule places Plate10 directly after Plate1 in
                    // IshiharaData.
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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Company");

                    b.Property<string>("Department");

                    b.Property<string>("JobDescription");

                    // Value-type properties such as this int are non-nullable, so an unset value
                    // is stored as 0 rather than NULL.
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

                    // This is the column renamed by Up. Its int type is unchanged, because a
                    // rename keeps the column definition. If this name and the Up target ever
                    // differed, the next scaffolded migration would add another schema change to
                    // reconcile them.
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

                    // Each double maps to a float column. Like the other value types here, it is
                    // non-nullable, so an unset measurement is stored as 0.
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

                    // As in every table, this RowVersion guards updates to the row with the
                    // optimistic check described at the Candidate entity.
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

                    b.Property<string>("Plate1");

                    b.Property<string>("Plate10");

                    b.Property<string>("Plate11");

                    b.Property<string>("Plate12");

                    b.Property<string>("Plate13");

                    b.Property<string>("Plate14");

                    b.Property<string>("Plate15");

                    b.Property<string>("Plate16");

                    b.Property<string>("Plate17");

                    // Plate1 through Plate17 are strings, while Plate18 through Plate24 are bytes.
                    // Each of the later plates therefore stores one tinyint value from 0 to 255
                    // and cannot hold text.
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

                    // Each bool maps to a non-nullable bit column, so each ColorVision entry is
                    // stored as true or false and defaults to false.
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

                    // Fusion and JobClassification are bytes and so are stored as tinyint values.
                    // DepthPerception is an int, and the phoria and field values are doubles.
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

                    b.Property<string>("Test1_LeftEye");

                    // Each eye's result in a test is stored as a string, with a separate tinyint
                    // in its Apparatus column. Each test row therefore holds two values per eye.
                    b.Property<byte>("Test1_LeftEyeApparatus");

                    b.Property<string>("Test1_RightEye");

                    b.Property<byte>("Test1_RightEyeApparatus");

                    b.Property<string>("Test2_LeftEye");

                    b.Property<byte>("Test2_LeftEyeApparatus");

                    b.Property<string>("Test2_RightEye");

                    b.Property<byte>("Test2_RightEyeApparatus");

                    b.HasKey("Id");

                    b.ToTable("VisualAcuityData");
                });

            // This second Visit block adds relationships to the entity configured earlier, and EF
            // merges the two blocks into one Visit entity. Each WithMany() with no argument means
            // the related test entity has no collection of visits pointing back.
            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    // AudiometryId is nullable and no IsRequired is set, so this relationship is
                    // optional. No OnDelete is given, so EF's default for optional relationships
                    // applies here instead of a cascade. The same holds for every test
                    // relationship below.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    // Passing null as the navigation name means Visit has no property leading to
                    // its Candidate, while Candidate reaches its visits through the CheckUps
                    // collection. Cascade delete removes all of a candidate's visit rows when the
                    // candidate is deleted. The test rows those visits reference are not removed,
                    // because in those relationships the visit is the dependent side.
                    b.HasOne("Checkup.Client.Core.Entity.Candidate", null)
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The navigation names differ from the target entities: ColorBlindnessTest
                    // points to IshiharaData, and VisionTest points to VisualAcuityData. These
                    // lines are the only link between each foreign key column and its table.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.IshiharaData", "ColorBlindnessTest")
                        .WithMany()
                        .HasForeignKey("ColorBlindnessTestId");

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

                    // Report links a visit to a ReportData row. Like the test links, it is
                    // optional and uses the non-cascading default, so deleting a visit leaves its
                    // report row in place.
                    b.HasOne("Checkup.Client.Core.Entity.ReportData", "Report")
                        .WithMany()
                        .HasForeignKey("ReportId");

                    b.HasOne("Checkup.Client.Core.Model.Testing.Spirometry.SpirometryData", "Spirometry")
                        .WithMany()
                        .HasForeignKey("SpirometryId");

                    // This is the last relationship in the block. With it, all ten nullable
                    // foreign keys declared on Visit have a matching HasOne, and CandidateId is
                    // covered by the required relationship above.
                    b.HasOne("Checkup.Client.Core.Model.Testing.Visual.VisualAcuityData", "VisionTest")
                        .WithMany()
                        .HasForeignKey("VisionTestId");
                });
#pragma warning restore 612, 618
        }
    }
}
