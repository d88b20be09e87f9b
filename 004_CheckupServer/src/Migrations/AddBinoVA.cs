/*
 * Adds four columns to the VisualAcuityData table when applied and drops the same four when
 * reverted. Two are nullable text columns; the other two are non-nullable byte columns that start
 * at zero.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class AddBinoVA : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "Test1_BothEye",
                table: "VisualAcuityData",
                nullable: true);

            // Existing rows have no value for this non-nullable column, so the default of 0 fills
            // them. Without it, adding the column to a table that already has rows would fail.
            migrationBuilder.AddColumn<byte>(
                name: "Test1_BothEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<string>(
                name: "Test2_BothEye",
                table: "VisualAcuityData",
                nullable: true);

            migrationBuilder.AddColumn<byte>(
                name: "Test2_BothEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                defaultValue: (byte)0);
        }

        /// <summary>
        /// Reverses Up column by column; any values already stored in these four columns are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Test1_BothEye",
                table: "VisualAcuityData");

            migrationBuilder.DropColumn(
                name: "Test1_BothEyeApparatus",
                table: "VisualAcuityData");

            migrationBuilder.DropColumn(
                name: "Test2_BothEye",
                table: "VisualAcuityData");

            migrationBuilder.DropColumn(
                name: "Test2_BothEyeApparatus",
                table: "VisualAcuityData");
        }
    }
}
