/*
 * Applies an Entity Framework Core migration step that creates the CheckupPhysicalExamination
 * table. Each row holds one physical examination, with measurements and free-text comments, for
 * one participant in one checkup session. The row is tied to that session participant through a
 * composite foreign key, and deleting the participant removes its examinations.
 */
using System;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class CheckupSession : Migration
    {
        /// <summary>
        /// Up runs when this migration is applied and builds the table with its columns, key and
        /// foreign key in one CreateTable call.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is declared non-nullable, so each insert must supply a value for every
            // measurement and a non-null string for every comment and test result.
            migrationBuilder.CreateTable(
                name: "CheckupPhysicalExamination",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    Bmi = table.Column<float>(nullable: false),
                    Height = table.Column<float>(nullable: false),
                    Weight = table.Column<float>(nullable: false),
                    CheckupSessionId = table.Column<Guid>(nullable: false),
                    ParticipantId = table.Column<Guid>(nullable: false),
                    AspartameTestResult = table.Column<string>(nullable: false),
                    PantoprazoleTestResult = table.Column<string>(nullable: false),
                    CommentBmi = table.Column<string>(nullable: false),
                    CommentSaturation = table.Column<string>(nullable: false),
                    CommentEktg = table.Column<string>(nullable: false),
                    CommentLungsX = table.Column<string>(nullable: false),
                    CommentHealthCareQuestion = table.Column<string>(nullable: false),
                    CommentBloodPressureRight = table.Column<string>(nullable: false),
                    CommentPulseRight = table.Column<string>(nullable: false),
                    CommentExamInternalInspection = table.Column<string>(nullable: false),
                    CommentBloodPressureLeft = table.Column<string>(nullable: false),
                    CommentPulseLeft = table.Column<string>(nullable: false),
                    CommentBloodSugarStatus = table.Column<string>(nullable: false),
                    CommentUrinStatus = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is Id alone, so the session and participant pair is not
                    // itself a key of this table.
                    table.PrimaryKey("PK_CheckupPhysicalExamination", x => x.Id);
                    // The pair of CheckupSessionId and ParticipantId must match an existing
                    // CheckupSessionParticipant row, and cascade delete removes dependent
                    // examinations when that row is deleted.
                    table.ForeignKey(
                        name: "FK_CheckupPhysicalExamination_CheckupSessionParticipant_CheckupSessionId_ParticipantId",
                        columns: x => new { x.CheckupSessionId, x.ParticipantId },
                        principalTable: "CheckupSessionParticipant",
                        principalColumns: new[] { "CheckupSessionId", "ParticipantId" },
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
