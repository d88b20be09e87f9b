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
    [Migration("20191014163030_RenameTable2")]
    partial class RenameTable2
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("Checkup.Core.Entities.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime>("BirthDate")
                        .HasColumnType("datetime2");

                    b.Property<byte>("Gender")
                        .HasColumnType("tinyint");

                    b.Property<string>("HospitalNumber")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<string>("Surname")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("AudiogramData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Informations.OccupationalInformation", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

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

                    b.Property<string>("Diseases")
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<double>("SmokingAmount")
                        .HasColumnType("float");

                    b.Property<int>("VisionCorrectionUsage")
                        .HasColumnType("int");

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("PersonalInformation");
                });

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

                    b.Property<string>("ChestRadiograph_Reading")
                        .HasColumnType("nvarchar(max)");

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.Property<double>("Weight")
                        .HasColumnType("float");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("PhysicalExamination");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Lab.LabHolder", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte[]>("LabViewJson")
                        .HasColumnType("varbinary(max)");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate()
                        .HasColumnType("rowversion");

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("ReportData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Reports.SelectedTaskData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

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

                    b.Property<string>("Conclusion")
                        .HasColumnType("nvarchar(max)");

                    b.Property<double>("FEF25_75")
                        .HasColumnType("float");

                    b.Property<double>("FEV1")
                        .HasColumnType("float");

                    b.Property<double>("FVC")
                        .HasColumnType("float");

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("SpirometryData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.IshiharaData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("OccupationalVisionData");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Vision.VisualAcuityData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("VisitId")
                        .HasColumnType("int");

                    b.HasKey("Id");

                    b.HasIndex("VisitId")
                        .IsUnique();

                    b.ToTable("VisualAcuityData");
                });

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

                    b.Property<byte>("VisitType")
                        .HasColumnType("tinyint");

                    b.HasKey("Id");

                    b.HasIndex("CandidateId");

                    b.ToTable("Visits");
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("Audiometry")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Audiogram.AudiogramData", "VisitId")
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
                    b.HasOne("Checkup.Core.Entities.Operations.Visit", "Visit")
                        .WithOne("VisionTest")
                        .HasForeignKey("Checkup.Core.Entities.Operations.Vision.VisualAcuityData", "VisitId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Checkup.Core.Entities.Operations.Visit", b =>
                {
                    b.HasOne("Checkup.Core.Entities.Candidate", "Candidate")
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
