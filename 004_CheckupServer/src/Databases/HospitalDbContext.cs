/*
 * Entity Framework Core context over the hospital database, choosing between PostgreSQL and SQL
 * Server from configuration the same way the checkup context does. Visit master and prescription
 * rows are mapped with composite keys. Lab results, candidate search results, patient references
 * and X-ray results are keyless shapes that EF can query but cannot track or save.
 */
using Checkup.Core.Dtos.Hospitals;
using Checkup.Core.Entities.Hospital;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.Extensions.Configuration;

namespace Checkup.Server.Databases
{
    public class HospitalDbContext : DbContext
    {
        private readonly IConfiguration configuration;
        /// <summary>
        /// Static like its checkup counterpart, so every instance connects with the
        /// HospitalDatabase string read by the latest constructed instance.
        /// </summary>
        public static string ConnectionString;
        public DbSet<VNMST_Entity> VNMST { get; set; }
        public DbSet<VNPRES_Entity> VNPRES { get; set; }
        public DbSet<PATIENT_INFO_Entity> PATIENT_INFO { get; set; }
        public DbSet<PATIENT_NAME_Entity> PATIENT_NAME { get; set; }
        public DbSet<LabEntity> ResultView { get; set; }
        public DbSet<SearchCandidateResultDto> SearchCandidateView { get; set; }
        public DbSet<HNSearchResult> PATIENT_REF { get; set; }
        public DbSet<XrayResult> XRAYRESULT { get; set; }

        public HospitalDbContext(IConfiguration configuration)
        {
            this.configuration = configuration;
            ConnectionString = configuration.GetConnectionString("HospitalDatabase");
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // "DatabaseProvider": "PostgreSQL" points the context at PostgreSQL instead.
            if (configuration["DatabaseProvider"] == "PostgreSQL")
            {
                optionsBuilder.UseNpgsql(ConnectionString);
                return;
            }
            optionsBuilder.UseSqlServer(ConnectionString ?? "Server=(localdb)\\mssqllocaldb;Database=Hospital;Integrated Security=True;MultipleActiveResultSets=True");
        }

        /// <summary>
        /// The hospital's columns may be null, although Checkup.Core is compiled with nullable annotations.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Conventions.Remove(typeof(NonNullableReferencePropertyConvention));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<VNMST_Entity>().HasKey(v => new { v.VISITDATE, v.VN });
            // Prescription rows add SUFFIX to the visit key, so one visit date and VN can carry
            // several rows told apart by suffix.
            modelBuilder.Entity<VNPRES_Entity>().HasKey(v => new { v.VISITDATE, v.VN, v.SUFFIX });
            modelBuilder.Entity<LabEntity>().HasNoKey();
            modelBuilder.Entity<SearchCandidateResultDto>().HasNoKey();
            modelBuilder.Entity<HNSearchResult>().HasNoKey();
            modelBuilder.Entity<XrayResult>().HasNoKey();

            // EF reads and writes LabEntity through its property accessors rather than backing
            // fields, so any logic in the getters and setters runs during materialisation.
            modelBuilder.Entity<LabEntity>().UsePropertyAccessMode(PropertyAccessMode.Property);
            modelBuilder.Entity<LabEntity>().Property(b => b.Group).HasColumnName("กลุ่ม");

            base.OnModelCreating(modelBuilder);
        }
    }
}
