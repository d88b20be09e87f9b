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
    [Migration("20190625035248_OccupationalVisionTest")]
    partial class OccupationalVisionTest
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.0.0-preview6.19304.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("Checkup.Client.Core.Entity.Candidate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("BirthDate");

                    b.Property<int>("Gender");

                    b.Property<string>("HospitalNumber");

                    b.Property<string>("Name");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<string>("Surname");

                    b.HasKey("Id");

                    b.ToTable("Candidates");
                });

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

                    b.Property<int?>("OccupationalInformationId");

                    b.Property<int?>("OccupationalVisionTestId");

                    b.Property<int?>("PersonalInformationId");

                    b.Property<int?>("PhysicalExaminationId");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

                    b.Property<int?>("SpirometryId");

                    b.Property<int?>("VisionTestId");

                    b.HasKey("Id");

                    b.HasIndex("AudiometryId");

                    b.HasIndex("CandidateId");

                    b.HasIndex("ColorBlindnessTestId");

                    b.HasIndex("OccupationalInformationId");

                    b.HasIndex("OccupationalVisionTestId");

                    b.HasIndex("PersonalInformationId");

                    b.HasIndex("PhysicalExaminationId");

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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.PhysicalExamination", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

            modelBuilder.Entity("Checkup.Client.Core.Model.Testing.Visual.OccupationalVisionData", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("BionocularVisualAcuity");

                    b.Property<byte>("ColorVision_Image1");

                    b.Property<byte>("ColorVision_Image2");

                    b.Property<byte>("ColorVision_Image3");

                    b.Property<byte>("ColorVision_Image4");

                    b.Property<byte>("ColorVision_Image5");

                    b.Property<byte>("ColorVision_Image6");

                    b.Property<int>("DepthPerception");

                    b.Property<byte>("Fusion");

                    b.Property<double>("HorizontalPhoria");

                    b.Property<string>("LeftVisualAcuity");

                    b.Property<double>("LeftVisualField");

                    b.Property<string>("RightVisualAcuity");

                    b.Property<double>("RightVisualField");

                    b.Property<byte[]>("RowVersion")
                        .IsConcurrencyToken()
                        .ValueGeneratedOnAddOrUpdate();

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

            modelBuilder.Entity("Checkup.Client.Core.Model.Visit.Visit", b =>
                {
                    b.HasOne("Checkup.Client.Core.Model.Testing.Audiogram.AudiogramData", "Audiometry")
                        .WithMany()
                        .HasForeignKey("AudiometryId");

                    b.HasOne("Checkup.Client.Core.Entity.Candidate", null)
                        .WithMany("CheckUps")
                        .HasForeignKey("CandidateId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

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
