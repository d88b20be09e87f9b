/*
 * Defines an Entity Framework Core schema migration for CheckUpDbContext. Up creates three tables
 * plus two indexes, and Down drops those tables again. A session-participant link table keyed by
 * the pair of IDs is created first, so the personal-information table can reference that pair
 * through a composite foreign key. The session table links to CheckupPersonnel and CheckupVenue,
 * which must already exist in the database when Up runs.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    [DbContext(typeof(CheckUpDbContext))]
    [Migration("20191015044351_CheckupSession")]
    public partial class CheckupSession : Migration
    {
        /// <summary>
        /// Tables are created in dependency order. Creating CheckupPersonalInformation before
        /// CheckupSessionParticipant would fail, because a foreign key's target table must already
        /// exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                "CheckupSessionParticipant",
                table => new
                {
                    CheckupSessionId = table.Column<Guid>(),
                    ParticipantId = table.Column<Guid>()
                },
                constraints: table =>
                {
                    // The composite key lets one participant appear in many sessions and one
                    // session hold many participants, but each pair can appear only once.
                    table.PrimaryKey("PK_CheckupSessionParticipant", x => new {x.CheckupSessionId, x.ParticipantId});
                });

            #region forms

            migrationBuilder.CreateTable(
                "CheckupPersonalInformation",
                table => new
                {
                    Id = table.Column<Guid>(),
                    CheckupSessionId = table.Column<Guid>(),
                    ParticipantId = table.Column<Guid>()
                }, constraints: table =>
                {
                    table.PrimaryKey("PK_CheckupPersonalInformation", x => x.Id);
                    // A personal-information row must match an existing session-participant pair.
                    // Deleting that pair also deletes its personal-information rows through the
                    // cascade.
                    table.ForeignKey(
                        "FK_CheckupPersonalInformation_CheckupSessionParticipant_CheckupSessionId_ParticipantId",
                        x => new {x.CheckupSessionId, x.ParticipantId},
                        "CheckupSessionParticipant",
                        new[] {"CheckupSessionId", "ParticipantId"},
                        onDelete: ReferentialAction.Cascade);
                });

            #endregion

            // ScheduledAt is required, while CheckupAt, ParticipantId, HandlerId and EventId are
            // nullable, so a row can be stored without them.
            migrationBuilder.CreateTable(
                "CheckupSession",
                table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    ScheduledAt = table.Column<DateTime>(type: "datetime2", nullable: false),
                    CheckupAt = table.Column<DateTime>(type: "datetime2", nullable: true),
                    ParticipantId = table.Column<Guid>(nullable: true),
                    HandlerId = table.Column<Guid>(nullable: true),
                    VenueId = table.Column<Guid>(nullable: false),
                    EventId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CheckupSession", x => x.Id);
                    // No onDelete is given, so the default NoAction applies. The database rejects
                    // deleting a personnel row that a session still references, unlike the
                    // cascading venue key below.
                    table.ForeignKey(
                        "FK_CheckupSession_CheckupPersonnel_HandlerId",
                        x => x.HandlerId,
                        "CheckupPersonnel",
                        "Id");
                    // Deleting a venue deletes all sessions held there.
                    table.ForeignKey(
                        "FK_CheckupSession_CheckupVenue_VenueId",
                        x => x.VenueId,
                        "CheckupVenue",
                        "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes on both foreign-key columns speed up joins and the reference checks made
            // when personnel or venue rows are deleted.
            migrationBuilder.CreateIndex(
                "IX_CheckupSession_HandlerId",
                "CheckupSession",
                "HandlerId");

            migrationBuilder.CreateIndex(
                "IX_CheckupSession_VenueId",
                "CheckupSession",
                "VenueId");
        }

        /// <summary>
        /// CheckupPersonalInformation is dropped before CheckupSessionParticipant because its
        /// foreign key references that table. Reversing these two drops would fail.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                "CheckupSession");

            migrationBuilder.DropTable(
                "CheckupPersonalInformation");

            migrationBuilder.DropTable(
                "CheckupSessionParticipant");
        }
    }
}
