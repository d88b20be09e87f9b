/*
 * Entity Framework Core migration that narrows several enum-like columns from int to byte and adds
 * two nullable columns. Up changes the eye-apparatus columns in VisualAcuityData, Plate18 to
 * Plate24 in IshiharaData, CheckUpType in CheckUps and Gender in Candidates to byte, then adds
 * GraphPNGImage to SpirometryData and DrinkingAmount to PersonalInformation. Down reverses each
 * step: it drops the two new columns and widens the altered columns back to int.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class AddSpirometryGraph_DrinkingAmount_EnumByte : Migration
    {
        /// <summary>
        /// Called by the migrations runner when the database is moved forward to this migration;
        /// the steps run in the order written.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each of the four eye-apparatus alterations assumes that every stored value already
            // fits in a byte, 0 to 255; a stored 300 or -1 cannot be kept after the change.
            // nullable false keeps the column required, and oldClrType tells the builder the type
            // it is converting from.
            migrationBuilder.AlterColumn<byte>(
                name: "Test2_RightEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Test2_LeftEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Test1_RightEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Test1_LeftEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(int));

            // The PNG bytes are stored in the row itself. Because the column is nullable, existing
            // spirometry rows get null rather than needing a default value.
            migrationBuilder.AddColumn<byte[]>(
                name: "GraphPNGImage",
                table: "SpirometryData",
                nullable: true);

            // Existing PersonalInformation rows get null here, so code reading DrinkingAmount must
            // handle a missing value.
            migrationBuilder.AddColumn<string>(
                name: "DrinkingAmount",
                table: "PersonalInformation",
                nullable: true);

            // Plates 24 down to 18 get the same int-to-byte narrowing; any plate value outside 0
            // to 255 cannot be represented as a byte.
            migrationBuilder.AlterColumn<byte>(
                name: "Plate24",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate23",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate22",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate21",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate20",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate19",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Plate18",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(int));

            // CheckUpType and Gender follow the same narrowing, so their stored enum values must
            // also fall within 0 to 255.
            migrationBuilder.AlterColumn<byte>(
                name: "CheckUpType",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(int));

            migrationBuilder.AlterColumn<byte>(
                name: "Gender",
                table: "Candidates",
                nullable: false,
                oldClrType: typeof(int));
        }

        /// <summary>
        /// Called when the database is rolled back past this migration. It restores the column
        /// layout that Up started from.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping GraphPNGImage and DrinkingAmount permanently discards any images and
            // drinking answers saved since Up ran. A later Up recreates both columns empty.
            migrationBuilder.DropColumn(
                name: "GraphPNGImage",
                table: "SpirometryData");

            migrationBuilder.DropColumn(
                name: "DrinkingAmount",
                table: "PersonalInformation");

            // Widening from byte to int keeps every stored value, because each byte value from 0
            // to 255 is also a valid int.
            migrationBuilder.AlterColumn<int>(
                name: "Test2_RightEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Test2_LeftEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Test1_RightEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Test1_LeftEyeApparatus",
                table: "VisualAcuityData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate24",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate23",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate22",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate21",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate20",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate19",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "Plate18",
                table: "IshiharaData",
                nullable: false,
                oldClrType: typeof(byte));

            migrationBuilder.AlterColumn<int>(
                name: "CheckUpType",
                table: "CheckUps",
                nullable: false,
                oldClrType: typeof(byte));

            // Gender is the last column widened, and its oldClrType of byte mirrors the target
            // type used in Up.
            migrationBuilder.AlterColumn<int>(
                name: "Gender",
                table: "Candidates",
                nullable: false,
                oldClrType: typeof(byte));
        }
    }
}
