using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

// ReSharper disable InconsistentNaming
// ReSharper disable ArrangeTypeMemberModifiers
namespace Checkup.Server.Migrations {
  public partial class CheckupSession : Migration {
    protected override void Down(MigrationBuilder migrationBuilder) {
      migrationBuilder.DropForeignKey(
          name: "FK_CheckupOccupationalInformation_CheckupSessionParticipant_CheckupSessionId_ParticipantId",
          table: "CheckupOccupationalInformation");

      migrationBuilder.DropForeignKey(
          name: "FK_CheckupPersonalInformation_CheckupSessionParticipant_CheckupSessionId_ParticipantId",
          table: "CheckupPersonalInformation");

      migrationBuilder.DropForeignKey(
          name: "FK_CheckupPhysicalExamination_CheckupSessionParticipant_CheckupSessionId_ParticipantId",
          table: "CheckupPhysicalExamination");

      migrationBuilder.DropTable(
          name: "CheckupSessionParticipant");

      migrationBuilder.DropTable(
          name: "CheckupSessions");

      migrationBuilder.DropTable(
          name: "CheckupOccupationalInformation");

      migrationBuilder.DropTable(
          name: "Participant");

      migrationBuilder.DropTable(
          name: "CheckupPersonalInformation");

      migrationBuilder.DropTable(
          name: "CheckupPhysicalExamination");
    }
  }
}
