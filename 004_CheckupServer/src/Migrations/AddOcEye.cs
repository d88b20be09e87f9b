/*
 * Reshapes the OccupationalVisionData table with an Entity Framework Core migration. Up swaps six
 * byte-valued color vision columns for twelve boolean columns, two per image. It also renames the
 * three existing acuity columns with a Near_ prefix and adds far acuity, conclusion and job
 * classification columns. Down undoes these steps in roughly reverse order and restores the
 * original names and byte columns. Values held in any dropped column are not carried into the
 * columns that replace it, in either direction.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Checkup.Server.Migrations
{
    public partial class AddOcEye : Migration
    {
        /// <summary>
        /// Up applies the change in three phases: drop the old color vision columns, rename the
        /// acuity columns, then add the new columns. The new boolean names carry _1 or _2 suffixes,
        /// so they never collide with the dropped ColorVision_ImageN names.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each drop discards the stored byte value for every row. Nothing here converts those
            // bytes into the new boolean pairs, so after Up every existing row has false in both
            // flags for each image.
            migrationBuilder.DropColumn(
                name: "ColorVision_Image1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image3",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image4",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image5",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image6",
                table: "OccupationalVisionData");

            // A rename is used instead of a drop and add, so acuity values already stored survive.
            // Existing readings become the Near_ values, while the matching Far_ columns added
            // below start out null.
            migrationBuilder.RenameColumn(
                name: "RightVisualAcuity",
                table: "OccupationalVisionData",
                newName: "Near_RightVisualAcuity");

            migrationBuilder.RenameColumn(
                name: "LeftVisualAcuity",
                table: "OccupationalVisionData",
                newName: "Near_LeftVisualAcuity");

            // The column name is spelled Bionocular in this table, and the rename keeps that
            // spelling. Any query or model mapping must use the same spelling, or the column will
            // not be found.
            migrationBuilder.RenameColumn(
                name: "BionocularVisualAcuity",
                table: "OccupationalVisionData",
                newName: "Near_BionocularVisualAcuity");

            // Each of the six images gets two non-nullable flags, named _1 and _2, which makes
            // twelve columns in total. Existing rows need a value for a NOT NULL column, and
            // defaultValue false supplies it when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image1_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image1_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image2_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image2_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image3_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image3_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image4_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image4_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image5_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image5_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image6_1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ColorVision_Image6_2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: false);

            // Conclusion is nullable, so existing rows simply hold null and no default is needed.
            migrationBuilder.AddColumn<string>(
                name: "Conclusion",
                table: "OccupationalVisionData",
                nullable: true);

            // The three Far_ acuity columns are nullable strings, matching the type of the renamed
            // Near_ columns. Rows that existed before this migration have no far reading until one
            // is written.
            migrationBuilder.AddColumn<string>(
                name: "Far_BionocularVisualAcuity",
                table: "OccupationalVisionData",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Far_LeftVisualAcuity",
                table: "OccupationalVisionData",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Far_RightVisualAcuity",
                table: "OccupationalVisionData",
                nullable: true);

            // JobClassification is a non-nullable byte, so the default of 0 fills every existing
            // row. Any code reading this column will see 0 for records created before the
            // migration.
            migrationBuilder.AddColumn<byte>(
                name: "JobClassification",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);
        }

        /// <summary>
        /// Down reverts Up, removing the added columns first, then renaming, then re-adding the
        /// original byte columns. Rolling back loses every far acuity value, conclusion, job
        /// classification and boolean color vision flag.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the twelve flag columns discards their values, because Down has no
            // conversion back to the single byte per image.
            migrationBuilder.DropColumn(
                name: "ColorVision_Image1_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image1_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image2_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image2_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image3_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image3_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image4_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image4_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image5_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image5_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image6_1",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "ColorVision_Image6_2",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "Conclusion",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "Far_BionocularVisualAcuity",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "Far_LeftVisualAcuity",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "Far_RightVisualAcuity",
                table: "OccupationalVisionData");

            migrationBuilder.DropColumn(
                name: "JobClassification",
                table: "OccupationalVisionData");

            // These renames restore the original acuity names. Data stored under the Near_ names
            // survives the rollback, unlike the Far_ values dropped above.
            migrationBuilder.RenameColumn(
                name: "Near_RightVisualAcuity",
                table: "OccupationalVisionData",
                newName: "RightVisualAcuity");

            migrationBuilder.RenameColumn(
                name: "Near_LeftVisualAcuity",
                table: "OccupationalVisionData",
                newName: "LeftVisualAcuity");

            migrationBuilder.RenameColumn(
                name: "Near_BionocularVisualAcuity",
                table: "OccupationalVisionData",
                newName: "BionocularVisualAcuity");

            // The six byte columns are re-created with the type, nullability and names they had
            // before Up ran. Every row gets 0 rather than the value that Up dropped, so rolling
            // back does not recover the old color vision data.
            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image1",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image2",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image3",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image4",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image5",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ColorVision_Image6",
                table: "OccupationalVisionData",
                nullable: false,
                defaultValue: (byte)0);
        }
    }
}
