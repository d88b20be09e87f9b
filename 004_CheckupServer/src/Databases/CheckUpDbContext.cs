/*
 * Entity Framework Core context for checkup data that picks PostgreSQL or SQL Server from
 * configuration and maps candidates, visits and checkup sessions, plus the join entity linking a
 * session to its participants. Each constructor overwrites a static connection string, so every
 * instance configures itself with the value read by the most recently built context. Personal,
 * physical-examination and occupational records each hang one-to-one off that join row through its
 * composite key.
 */
#nullable disable

using Checkup.Core.Entities;
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Entities.Operations;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Splat;

namespace Checkup.Server.Databases
{
    public class CheckUpDbContext : DbContext
    {
        /// <summary>
        /// Shared by all instances of the context; it is null when the configuration has no
        /// CheckupDatabase entry.
        /// </summary>
        public static string ConnectionString;

        private readonly IConfiguration configuration;

        public DbSet<Candidate> Candidates { get; set; }
        public DbSet<Visit> Visits { get; set; }
        public DbSet<CheckupSession> CheckupSessions { get; set; }

        public CheckUpDbContext(IConfiguration configuration)
        {
            this.configuration = configuration;
            ConnectionString = configuration.GetConnectionString("CheckupDatabase");
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // "DatabaseProvider": "PostgreSQL" points the context at PostgreSQL instead.
            if (configuration["DatabaseProvider"] == "PostgreSQL")
            {
                optionsBuilder.UseNpgsql(ConnectionString);
                return;
            }
            // The LocalDB fallback only covers the SQL Server branch, so a null connection string
            // here selects the local Visit database.
            optionsBuilder.UseSqlServer(ConnectionString ?? "Server=(localdb)\\mssqllocaldb;Database=Visit;Integrated Security=True;MultipleActiveResultSets=True");
        }

        /// <summary>
        /// The entities' strings are optional columns, as the migrations have them, although Checkup.Core is
        /// compiled with nullable annotations.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Conventions.Remove(typeof(NonNullableReferencePropertyConvention));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The pair of session and participant ids is the join row's key, so a participant can
            // appear in a given session at most once.
            modelBuilder.Entity<CheckupSessionParticipant>()
                .HasKey(cp => new { cp.CheckupSessionId, cp.ParticipantId });
            // Each join row belongs to one session, and the session lists its rows in
            // CheckupSessionParticipants.
            modelBuilder.Entity<CheckupSessionParticipant>()
             .HasOne(cp => cp.CheckupSession)
             .WithMany(p => p.CheckupSessionParticipants)
             .HasForeignKey(cp => cp.CheckupSessionId);

            // With the previous mapping this gives a many-to-many link between sessions and
            // participants. The three one-to-one mappings below key each information record by the
            // same two ids as its join row, and naming the foreign key by strings lets EF use
            // shadow properties when the dependent type does not declare them.
            modelBuilder.Entity<CheckupSessionParticipant>()
                .HasOne(cp => cp.Participant)
                .WithMany(t => t.CheckupSessionParticipants)
                .HasForeignKey(cp => cp.ParticipantId);
            //PersonalInformation
            modelBuilder.Entity<CheckupSessionParticipant>()
               .HasOne(cp => cp.PersonalInformation)
               .WithOne()
               .HasForeignKey<CheckupPersonalInformation>("CheckupSessionId", "ParticipantId")
               .HasPrincipalKey<CheckupSessionParticipant>(p => new { p.CheckupSessionId, p.ParticipantId });

            //HealthInformation
            modelBuilder.Entity<CheckupSessionParticipant>()
               .HasOne(cp => cp.PhysicalExamination)
               .WithOne()
               .HasForeignKey<CheckupPhysicalExamination>("CheckupSessionId", "ParticipantId")
               .HasPrincipalKey<CheckupSessionParticipant>(p => new { p.CheckupSessionId, p.ParticipantId });

            //OccupationalInformation
            modelBuilder.Entity<CheckupSessionParticipant>()
               .HasOne(cp => cp.OccupationalInformation)
               .WithOne()
               .HasForeignKey<CheckupOccupationalInformation>("CheckupSessionId", "ParticipantId")
               .HasPrincipalKey<CheckupSessionParticipant>(p => new { p.CheckupSessionId, p.ParticipantId });

            base.OnModelCreating(modelBuilder);
        }
    }
}
