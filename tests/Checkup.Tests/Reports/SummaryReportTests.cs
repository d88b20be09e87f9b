/*
 * Checks that the statistics export writes one spreadsheet row per CheckUpSummary, starting at row
 * 3. Two summaries go through SummaryExcelGenerator into a temporary file, and ClosedXML reads
 * back the date, index, split name, age and marked columns. Ticks reduces one row's I–R columns to
 * the letters of the cells that are filled.
 */
using Checkup.Client.WPF.Services.Generators.Statistic;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Models.Queries;
using ClosedXML.Excel;

namespace Checkup.Tests.Reports
{
    /// <summary>The statistics export, run through 002's generator, the shipped template and the XlsIO stand-in.</summary>
    public class SummaryReportTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder, which Dispose deletes recursively with
        /// the workbook.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("checkup-reports").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void SummaryWritesOneRowPerCheckupFromRow3WithTheTitleSplitOffAndTicks()
        {
            var summaries = new[]
            {
                new CheckUpSummary
                {
                    // The time of day on CheckUpDate is set on purpose; A3 is expected to hold the
                    // date alone.
                    CheckUpDate = new DateTime(2024, 3, 5, 10, 30, 0), IndexOfTheDay = 7, HospitalNumber = "HN001",
                    Name = "นาย สมชาย", Surname = "ใจดี", BirthDate = DateTime.Now.AddYears(-30), Company = "บริษัท ก",
                    Department = "ซ่อมบำรุง", VisitType = VisitType.Period, Audiometry = new AudiogramData(),
                },
                new CheckUpSummary { CheckUpDate = new DateTime(2024, 3, 5), Name = "สมหญิง", Surname = "รักดี", VisitType = VisitType.Risk },
            };
            var path = Path.Combine(_folder, "summary.xlsx");

            // The generator is disposed before ClosedXML opens the file it wrote.
            using (var generator = new SummaryExcelGenerator())
            {
                generator.GenerateSummary(summaries, path);
            }

            using var book = new XLWorkbook(path);
            var sheet = book.Worksheet(1);
            Assert.Equal(new DateTime(2024, 3, 5), sheet.Cell("A3").GetDateTime());
            Assert.Equal(7, sheet.Cell("B3").GetDouble());
            Assert.Equal("HN001", sheet.Cell("C3").GetString());
            // "นาย สมชาย" is split at its first space: the first word goes to D and the remainder,
            // joined with the surname, goes to E.
            Assert.Equal("นาย", sheet.Cell("D3").GetString());
            Assert.Equal("สมชาย ใจดี", sheet.Cell("E3").GetString());
            // The birth date is exactly 30 years back, so the age column reads 30.
            Assert.Equal(30, sheet.Cell("F3").GetDouble());
            // The period visit that has audiometry marks columns J, K and O.
            Assert.Equal(new[] { "J", "K", "O" }, Ticks(sheet, 3));
            // A one-word name has nothing to split off, so D4 stays empty and the whole name goes
            // to E4.
            Assert.True(sheet.Cell("D4").IsEmpty());
            Assert.Equal("สมหญิง รักดี", sheet.Cell("E4").GetString());
            // The risk visit with no test data marks only column L.
            Assert.Equal(new[] { "L" }, Ticks(sheet, 4));
        }

        private static string[] Ticks(IXLWorksheet sheet, int row)
            => "IJKLMNOPQR".Select(c => c.ToString()).Where(c => !sheet.Cell(c + row).IsEmpty()).ToArray();
    }
}
