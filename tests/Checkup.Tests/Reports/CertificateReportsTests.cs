/*
 * Checks that the certificate exports write a Word file whose text, content controls and picture
 * match a visit built in memory. Subject supplies the candidate and visit, and each test adds the
 * record its certificate needs. The test then runs the generator to a path in a temporary folder
 * that belongs to this test instance. Read loads the result back through the Open XML SDK. The
 * assertions check filled fields, removed sections and answers, as paragraph text joined with line
 * breaks.
 */
using Checkup.Client.WPF.Services.Generators.Clinic;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Reports;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Checkup.Tests.Reports
{
    /// <summary>
    /// The certificate exports (medical, confined-space, height), run through 002's generators, the shipped
    /// templates and the DocIO stand-in.
    /// </summary>
    public class CertificateReportsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes into its own folder and
        /// Dispose removes it afterwards.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("checkup-reports").FullName;

        /// <summary>
        /// The recursive delete also removes the generated .docx files inside the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        // A 1x1 PNG: the audiogram picture the certificate page renders.
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Builds a shared subject that has personal, occupational and physical-exam data but no
        /// test results, so each test chooses which sections exist.
        /// </summary>
        private static (Candidate Candidate, Visit Visit) Subject()
        {
            // The birth date is 40 years and 30 days ago, so the candidate turned 40 a month ago
            // and the age line reads 40 whatever day the test runs.
            var candidate = new Candidate
            {
                Name = "สมชาย", Surname = "ใจดี", HospitalNumber = "HN001", Gender = Gender.Male,
                BirthDate = DateTime.Now.AddYears(-40).AddDays(-30),
            };
            // Only Heart_Abnormality is set among the exam findings; the assertions expect that
            // value on the heart row and a fixed word on the lung row, whose field is unset.
            var visit = new Visit
            {
                VisitDate = new DateTime(2024, 3, 5),
                PersonalInformation = new PersonalInformation { Allergies = "เพนิซิลลิน" },
                OccupationalInformation = new OccupationalInformation { Company = "บริษัท ก", JobDescription = "ช่างซ่อม" },
                PhysicalExamination = new PhysicalExamination { Height = 170, Weight = 70, SBP = 120, DBP = 80, Heart_Abnormality = "murmur" },
            };
            return (candidate, visit);
        }

        /// <summary>
        /// Reads the generated document back as text, the alias of each block-level content
        /// control, and the body itself.
        /// </summary>
        private static (string Text, string[] Controls, W.Body Body) Read(string path)
        {
            // The file is read into memory first, so the package holds no handle on it and Dispose
            // can later delete the folder.
            var bytes = File.ReadAllBytes(path);
            using var document = WordprocessingDocument.Open(new MemoryStream(bytes), false);
            // The body is cloned because the document is disposed when the method returns, and the
            // caller still queries the body after that.
            var body = (W.Body)document.MainDocumentPart.Document.Body.CloneNode(true);
            var controls = body.Descendants<W.SdtBlock>().Select(s => s.SdtProperties.GetFirstChild<W.SdtAlias>().Val.Value).ToArray();
            // Paragraph texts are joined with line breaks, so a Contains check can only match
            // within a single paragraph.
            return (string.Join("\n", body.Descendants<W.Paragraph>().Select(p => p.InnerText)), controls, body);
        }

        [Fact]
        public void MedicalCertificateFillsTheFieldsDropsTheSectionsOfTestsNotDoneAndPlacesTheAudiogram()
        {
            var (candidate, visit) = Subject();
            // Audiometry is the only test result set on the visit. Its section is the one expected
            // to survive, and R_4000 = 45 is the value traced on the right-ear line.
            visit.Audiometry = new AudiogramData { L_500 = 20, R_4000 = 45, Conclusion = "การได้ยินปกติ", GraphPNGImage = Png };
            var path = Path.Combine(_folder, "certificate.docx");

            // The generator is disposed before the file is read, so it has finished with the
            // output when Read opens it.
            using (var generator = new MedicalCertificateGenerator())
            {
                generator.Generate(candidate, visit, path);
            }

            var (text, controls, body) = Read(path);
            // Exactly one content control is left, and its alias is Audiometry; the sections for
            // tests the visit lacks have been removed.
            Assert.Equal(new[] { "Audiometry" }, controls);
            // A single drawing extent shows the audiogram PNG was placed once.
            var extent = Assert.Single(body.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent>());
            // At 914400 EMU per inch, 2.2 inches is 2011680 EMU, which falls inside the accepted
            // range.
            Assert.InRange(extent.Cx.Value, 2011000, 2012000); // 2.2 inches in EMU
            Assert.Contains("ชื่อ สมชาย ใจดี", text);
            Assert.Contains("อายุ 40 ปี", text);
            // The visit year is printed in the Buddhist era, 543 above the Gregorian year: 2024 +
            // 543 = 2567.
            Assert.Contains("วันที่ตรวจ 5 มีนาคม 2567", text);
            // The doubled spaces are where unset fields render as empty text between their labels.
            Assert.Contains("แพ้ยา เพนิซิลลิน  โรคประจำตัว  ปฏิเสธประวัติ", text);
            Assert.Contains("หัวใจ murmur", text);
            Assert.Contains("ปอด ปกติ", text);
            // The right ear prints seven values; R_4000 = 45 lands in the fifth slot and every
            // unset threshold prints 0.
            Assert.Contains("หูขวา  0 / 0 / 0 / 0 / 45 / 0 / 0", text);
            Assert.Contains("สรุป การได้ยินปกติ", text);
            // No merge-field placeholder remains in the text, even for a field the visit never
            // set.
            Assert.DoesNotContain("«Final_Conclusion»", text);
        }

        [Fact]
        public void HeightCertificateTakesTheHeightJobAndConclusionAndAnswersTheQuestionnaire()
        {
            var (candidate, visit) = Subject();
            // Both the confined-space and the height answers are filled, so the test can show that
            // the height certificate takes only the height ones.
            visit.Report = new ReportData
            {
                ConfinedSpaceAndHeightReport = new ConfinedSpaceAndHeightReportData
                {
                    Q3 = true, Q20 = "หอบหืด", IsNormal_PE = true, IsNormal_CBC = false, CBC = "Hb ต่ำ",
                    JobDescription_ConfinedSpace = "ลงถังน้ำมัน", JobDescription_Height = "ทำงานบนนั่งร้าน",
                    Conclusion = "เหมาะสมกับงานในที่อับอากาศ", Conclusion_Height = "เหมาะสมกับงานบนที่สูง",
                },
            };
            var path = Path.Combine(_folder, "height.docx");

            using (var generator = new FitForHeightReportGenerator())
            {
                generator.Generate(candidate, visit, path);
            }

            var (text, controls, _) = Read(path);
            // No content controls remain in the height certificate.
            Assert.Empty(controls);
            Assert.Contains("ลักษณะงาน ทำงานบนนั่งร้าน", text);
            // Q1 is unset and prints the negative answer, while Q3 = true prints the positive one.
            Assert.Contains("ข้อ 1: ไม่", text);
            Assert.Contains("ข้อ 3: ใช่", text);
            // A non-empty text answer such as Q20 prints the positive answer followed by that
            // text.
            Assert.Contains("ข้อ 20: ใช่ หอบหืด", text);
            Assert.Contains("การตรวจร่างกาย ปกติ", text);
            // IsNormal_CBC = false prints the abnormal wording followed by the CBC note, whereas
            // IsNormal_PE = true prints the normal wording alone.
            Assert.Contains("ความสมบูรณ์ของเม็ดเลือด ผิดปกติ Hb ต่ำ", text);
            Assert.Contains("เหมาะสมกับงานบนที่สูง", text);
            // The confined-space conclusion and job description must not appear on the height
            // certificate.
            Assert.DoesNotContain("เหมาะสมกับงานในที่อับอากาศ", text);
            Assert.DoesNotContain("ลงถังน้ำมัน", text);
        }
    }
}
