/*
 * Exports participants to an Excel sheet and a Word booklet in a temporary folder, then reopens
 * the files with ClosedXML and the Open XML SDK to check where values, styles and text land. Each
 * test builds participants through the helper, runs a generator, disposes it, and only then reads
 * the output. The folder belongs to one test instance and is deleted with everything in it when
 * xUnit disposes that instance after the test.
 */
using Checkup.Client.WPF.Services.Generators.Checkup;
using Checkup.Core.Models.Excel;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Checkup.Tests.Reports
{
    /// <summary>
    /// The check-up management exports (Excel sheet and Word booklets), run through 002's generators, the shipped
    /// templates and the XlsIO/DocIO stand-ins.
    /// </summary>
    public class CheckupReportsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder; the
        /// booklet test relies on this when it asserts that the folder holds exactly one file.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("checkup-reports").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Sets only the name and the interpretation entries; every other section keeps what the
        /// model's constructor gives it.
        /// </summary>
        private static ParticipantModel Participant(string name, params InterpretationModel[] suggestions)
        {
            var participant = new ParticipantModel();
            participant.IdentityData.Name = name;
            participant.Suggestions.AddRange(suggestions);
            return participant;
        }

        [Fact]
        public void ExcelPutsValuesUnderTheirHeadersFromRow4AndMarksAbnormalAndUninterpretedCells()
        {
            var first = Participant("นาย หนึ่ง ทดสอบ",
                new InterpretationModel { Result = "โลหิตจาง", Suggestion = "พบแพทย์", IsNormal = false },
                new InterpretationModel { Result = "ไขมันปกติ", IsNormal = true });
            first.HematologyData = new HematologyModel
            {
                Hb = new DoubleData(9.5) { IsInterpreted = true, IsNormal = false },
                Hct = new DoubleData(40),
                MCV = new DoubleData(88) { IsInterpreted = true, IsNormal = true },
            };
            first.IdentityData.Id = 1;
            first.IdentityData.HospitalNumber = 6500011;
            var path = Path.Combine(_folder, "checkup.xlsx");

            // The generator is disposed before the workbook is opened, so the file is complete
            // when it is read.
            using (var generator = new CheckupExcelGenerator())
            {
                generator.Generate(new[] { first, Participant("นาง สอง ทดสอบ") }, path);
            }

            using var book = new XLWorkbook(path);
            var sheet = book.Worksheet(1);
            // Finds a column by exact header text in row 2; Single throws if the header is missing
            // or repeated, which fails the test.
            IXLCell Cell(int row, string header)
                => sheet.Cell(row, sheet.Row(2).CellsUsed().Single(c => c.GetString() == header).Address.ColumnNumber);

            Assert.Equal("นาย หนึ่ง ทดสอบ", Cell(4, "ชื่อ-สกุล").GetString());
            Assert.Equal("นาง สอง ทดสอบ", Cell(5, "ชื่อ-สกุล").GetString());
            Assert.Equal((1, 6500011), (Cell(4, "ลำดับ").GetValue<int>(), Cell(4, "HN").GetValue<int>()));
            // HN is identity data rather than a lab value, so it must not get the light-yellow
            // fill that the uninterpreted Hct cell gets below.
            Assert.False(Cell(4, "HN").Style.Fill.BackgroundColor.Equals(XLColor.FromColor(System.Drawing.Color.LightGoldenrodYellow)));
            Assert.Equal(9.5, Cell(4, "Hb").GetDouble());
            // Hb is interpreted and abnormal, so it is marked with a red fill and a white font.
            Assert.Equal(XLColor.Red, Cell(4, "Hb").Style.Fill.BackgroundColor);
            Assert.Equal(XLColor.White, Cell(4, "Hb").Style.Font.FontColor);
            Assert.Equal(XLColor.FromColor(System.Drawing.Color.LightGoldenrodYellow), Cell(4, "Hct").Style.Fill.BackgroundColor);
            Assert.Equal(88, Cell(4, "MCV").GetDouble());
            Assert.False(Cell(4, "MCV").Style.Fill.BackgroundColor.Equals(XLColor.Red));
            // The second participant has no hematology values, so its Hb cell stays empty.
            Assert.True(Cell(5, "Hb").IsEmpty());
            // CV4 is a fixed address; it holds only the abnormal entry, with its result and
            // suggestion joined by a space, while the normal entry is left out.
            Assert.Equal("โลหิตจาง พบแพทย์", sheet.Cell("CV4").GetRichText().Text);
            Assert.True(sheet.Cell("CV4").GetRichText().First().Bold);
        }

        [Fact]
        public void BookletMergesEachParticipantAndPutsAbnormalSuggestionsWhereThePlaceholderWas()
        {
            var first = Participant("นาย หนึ่ง ทดสอบ",
                new InterpretationModel { Result = "โลหิตจาง", Suggestion = "พบแพทย์", IsNormal = false },
                new InterpretationModel { Result = "ไขมันปกติ", Suggestion = "ออกกำลังกาย", IsNormal = true },
                new InterpretationModel { Result = "น้ำตาลสูง", Suggestion = "ลดหวาน", IsNormal = false },
                new InterpretationModel { Result = "ไขมันสูง", IsNormal = false });
            first.HematologyData = new HematologyModel { Hb = new DoubleData(9.5), RBCMorphology = new StringData("Normochromic") };
            first.IdentityData.Age = 41.5;
            first.IdentityData.HospitalNumber = 6500011;
            first.ImagingData = new ImagingModel { ChestXray = "Findings: clear lungs\nImpression: Normal heart size" };

            // Dispose is called explicitly after MultiParticipants because the generator is not in
            // a using block; the output is read only afterwards.
            var generator = new CheckUpBookletGenerator();
            generator.MultiParticipants(new[] { first, Participant("นาง สอง ทดสอบ") }, Path.Combine(_folder, "booklet.docx"));
            generator.Dispose();

            // No file is written under the requested name; both participants go into a single
            // file, booklet1.docx.
            Assert.Equal(new[] { "booklet1.docx" }, Directory.GetFiles(_folder).Select(Path.GetFileName));
            using var document = WordprocessingDocument.Open(Path.Combine(_folder, "booklet1.docx"), false);
            var body = document.MainDocumentPart.Document.Body;
            var text = body.InnerText;
            Assert.Contains("นาย หนึ่ง ทดสอบ", text);
            Assert.Contains("นาง สอง ทดสอบ", text);
            Assert.Contains("Hb 9.5", text);
            Assert.Contains("Normochromic", text);
            Assert.Contains("อายุ 41.5", text);
            Assert.Contains("HN 6500011", text);
            Assert.Contains("Normal heart size", text);
            Assert.DoesNotContain("«", text); // fields given no value print blank
            Assert.DoesNotContain("Suggestion_placeholder", text);
            // The two participants produce two sections.
            Assert.Equal(2, body.Descendants<W.SectionProperties>().Count());

            var suggestions = body.Descendants<W.Paragraph>().Single(p => p.InnerText.Contains("โลหิตจาง"));
            // Maps each run to its text, or to "|" if it holds a break, so the order of text and
            // line breaks can be compared.
            var runs = suggestions.Elements<W.Run>().Select(r => r.GetFirstChild<W.Break>() != null ? "|" : r.InnerText).ToArray();
            // Only abnormal entries appear, in their given order; the entry with no suggestion
            // adds just its result, with no break after it.
            Assert.Equal(new[] { "โลหิตจาง", "|", "พบแพทย์", "|", "น้ำตาลสูง", "|", "ลดหวาน", "|", "ไขมันสูง" }, runs);
            Assert.NotNull(suggestions.Elements<W.Run>().First().RunProperties?.Bold);
        }
    }
}
