/*
 * Fills a Word template with one candidate's checkup results and saves it as a .docx. Generate
 * opens the template read-only, indexes every block content control by title, then calls the
 * subclass's CreateCandidateData. That method fills a field-to-value dictionary by calling the
 * protected section helpers. The helpers also change the document: they delete a section's content
 * control when its test is missing, and they replace image placeholders with graph pictures. The
 * document is then mail-merged with the dictionary and saved. The section lookups depend on the
 * index, so the indexing has to finish before CreateCandidateData runs.
 */
using Checkup.Client.Core.Services.Generators;
using Checkup.Core;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using Checkup.Core.Models.Operations.Audiogram;
using Checkup.Core.Models.Operations.Spirometry;
using Checkup.Core.Models.Operations.Vision;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Checkup.Client.WPF.Services.Generators
{
    /// <summary>
    /// Derived generators supply CreateCandidateData and pick which section helpers to call. The
    /// helpers share the dictionary passed to them and the ContentControls index filled during
    /// Generate.
    /// </summary>
    public abstract class ReportGeneratorBase : WordGeneratorBase, IReportGenerator
    {
        /// <summary>
        /// Used to format dates with the th-TH culture, whose default calendar is the Thai Buddhist
        /// one. Years therefore print 543 higher than the Gregorian year.
        /// </summary>
        protected CultureInfo ThaiCulture = CultureInfo.GetCultureInfo("th-TH");
        /// <summary>
        /// Maps a content control's title to the control. It is filled per Generate call and
        /// emptied in its finally block, so it only holds controls of the document currently open.
        /// </summary>
        protected Dictionary<string, BlockContentControl> ContentControls = new Dictionary<string, BlockContentControl>();

        protected ReportGeneratorBase(
            string templatePath = "Assets/Templates/MedicalCertificates/checkup_template.docx") : base(templatePath)
        {

        }

        public virtual void Generate(Candidate candidate, Visit checkup, string outputDocxPath)
        {
            if (candidate == null)
            {
                throw new ArgumentNullException(nameof(candidate));
            }

            if (checkup == null)
            {
                throw new ArgumentNullException(nameof(checkup));
            }

            // WordDocument and TemplatePath are inherited from WordGeneratorBase.
            WordDocument.OpenReadOnly(TemplatePath, FormatType.Docx);
            try
            {
                // The search walks each section body recursively, so controls nested inside tables
                // or other composites are indexed too. A repeated or null title makes
                // Dictionary.Add throw, and the finally block still runs.
                foreach (WSection section in WordDocument.Sections)
                {
                    ContentControlRecursiveSearch(section.Body.ChildEntities);
                }

                // Runs after indexing because the section helpers look up controls by title. A
                // title missing from the template throws KeyNotFoundException there.
                var data = CreateCandidateData(candidate, checkup);
                // Each key is a merge-field name and the value at the same position is its text.
                // Keys and Values of one unchanged dictionary enumerate in matching order.
                WordDocument.MailMerge.Execute(data.Keys.ToArray(), data.Values.ToArray());

                WordDocument.Save(outputDocxPath, FormatType.Docx);
            }
            finally
            {
                // Clears the index so the next Generate call starts with an empty map.
                ContentControls.Clear();

                // Runs even when saving or merging fails, so the template is not left open.
                WordDocument.Close();
            }
        }

        /// <summary>
        /// Returns merge-field names mapped to their text. Implementations call the helpers below,
        /// and they must not add the same key twice because Dictionary.Add throws on duplicates.
        /// </summary>
        protected abstract IDictionary<string, string> CreateCandidateData(Candidate candidate, Visit checkup);

        /// <summary>
        /// Removes the entity from its parent's child list, so the whole block, including its merge
        /// fields, is gone before the mail merge. If the owner is not composite, nothing is
        /// removed.
        /// </summary>
        protected static void DeleteContentControl(Entity entity)
        {
            if (entity.Owner.IsComposite)
            {
                (entity.Owner as ICompositeEntity)?.ChildEntities.Remove(entity);
            }
        }

        protected void ContentControlRecursiveSearch(EntityCollection collection)
        {
            foreach (var item in collection)
            {
                BlockContentControl control = item as BlockContentControl;
                if (control != null)
                {
                    // Keyed by the control's Title property, so template controls must have unique
                    // titles.
                    ContentControls.Add(control.ContentControlProperties.Title, control);
                }

                // A content control is also checked for being composite, so controls nested inside
                // another control are indexed as well.
                ICompositeEntity composite = item as ICompositeEntity;
                if (composite != null)
                {
                    ContentControlRecursiveSearch(composite.ChildEntities);
                }
            }
        }

        protected virtual void CheckUpInformation(Candidate candidate, Visit checkup, Dictionary<string, string> data)
        {
            data.Add("Name", candidate.Name);
            data.Add("Surname", candidate.Surname);
            data.Add("Gender", candidate.Gender.GetEnumDescription());
            data.Add("HospitalNumber", candidate.HospitalNumber);
            // Truncation drops the fraction instead of rounding, e.g. an age of 34.9 prints as
            // "34".
            data.Add("Age", Math.Truncate(candidate.Age).ToString());
            // Formats like "d MMMM yyyy" with Thai month names and a Buddhist-era year.
            data.Add("BirthDate", candidate.BirthDate.ToString("d MMMM yyyy", ThaiCulture));
            data.Add("VisitDate", checkup.VisitDate.ToString("d MMMM yyyy", ThaiCulture));
            data.Add("VisitType", checkup.VisitType.GetEnumDescription());
        }

        protected virtual void PersonalInformation(Visit checkup, Dictionary<string, string> data)
        {
            // MayEmpty turns null or whitespace-only values into an empty string so the merge
            // field prints blank.
            data.Add("Company", MayEmpty(checkup.OccupationalInformation.Company));
            data.Add("Department", MayEmpty(checkup.OccupationalInformation.Department));
            data.Add("JobDescription", MayEmpty(checkup.OccupationalInformation.JobDescription));

            // General puts a fixed Thai history text, with a leading space, in place of blank
            // values.
            data.Add("Allergies", General(checkup.PersonalInformation.Allergies));
            data.Add("Diseases", General(checkup.PersonalInformation.Diseases));
            data.Add("PastHistory", General(checkup.PersonalInformation.PastHistory));
            data.Add("Medications", General(checkup.PersonalInformation.Medications));

            // A pack-year amount is appended only while smoking. Other smoking values print
            // just their description.
            data.Add("Smoking", checkup.PersonalInformation.Smoking == global::Checkup.Core.Entities.Operations.Informations.Smoking.Smoking
                    ? $"{checkup.PersonalInformation.Smoking.GetEnumDescription()} {checkup.PersonalInformation.SmokingAmount} แพค-ปี"
                    : checkup.PersonalInformation.Smoking.GetEnumDescription());

            // A blank drinking amount leaves "Alcohol" as the description followed by a single
            // trailing space.
            string alcoholAmount = string.IsNullOrWhiteSpace(checkup.PersonalInformation.DrinkingAmount)
                ? string.Empty
                : checkup.PersonalInformation.DrinkingAmount + " ดริงค์";

            data.Add("Alcohol", checkup.PersonalInformation.Drinking.GetEnumDescription() + " " + alcoholAmount);
        }

        protected void PhysicalExamination(IDictionary<string, string> data, Candidate candidate, Visit checkup)
        {
            data.Add("Height", checkup.PhysicalExamination.Height.ToString());
            data.Add("Weight", checkup.PhysicalExamination.Weight.ToString());
            // Rounded to two decimals, e.g. 22.857 becomes "22.86". Numbers use the current
            // culture, not ThaiCulture.
            data.Add("BMI", Math.Round(checkup.PhysicalExamination.BMI, 2).ToString());

            data.Add("SBP", checkup.PhysicalExamination.SBP.ToString());
            data.Add("DBP", checkup.PhysicalExamination.DBP.ToString());
            data.Add("PulseRate", checkup.PhysicalExamination.PulseRate.ToString());
            data.Add("RespirationRate", checkup.PhysicalExamination.RespirationRate.ToString());

            var pe = checkup.PhysicalExamination;
            // Each organ prints a fixed Thai label when marked normal, and otherwise prints its
            // abnormality text as entered.
            data.Add("EyeEarNose", pe.EyeEarNose_IsNormal ? "ปกติ" : pe.EyeEarNose_Abnormality);
            data.Add("MouthThroat", pe.MouthThroat_IsNormal ? "ปกติ" : pe.MouthThroat_Abnormality);
            data.Add("Lymphnodes", pe.Lymphnodes_IsNormal ? "ปกติ" : pe.Lymphnodes_Abnormality);

            data.Add("Heart", pe.Heart_IsNormal ? "ปกติ" : pe.Heart_Abnormality);
            data.Add("Lung", pe.Lung_IsNormal ? "ปกติ" : pe.Lung_Abnormality);
            data.Add("Abdomen", pe.Abdomen_IsNormal ? "ปกติ" : pe.Abdomen_Abnormality);
            data.Add("BoneMuscle", pe.BoneMuscle_IsNormal ? "ปกติ" : pe.BoneMuscle_Abnormality);
            data.Add("Extremities", pe.Extremities_IsNormal ? "ปกติ" : pe.Extremities_Abnormality);

            data.Add("Neuro", pe.Neuro_IsNormal ? "ปกติ" : pe.Neuro_Abnormality);
            data.Add("Skin", pe.Skin_IsNormal ? "ปกติ" : pe.Skin_Abnormality);
            data.Add("Other", pe.Other_IsNormal ? "ปกติ" : pe.Other_Abnormality);

            // Only null counts as missing, so an empty or whitespace reading still prints the Thai
            // prefix. Two fields are supplied: one with the prefix and one bare.
            data.Add("ChestRadiograph", pe.ChestRadiograph_Reading == null ? string.Empty : "ภาพรังสีทรวงอก " + pe.ChestRadiograph_Reading);
            data.Add("ChestRadiograph2", pe.ChestRadiograph_Reading == null ? string.Empty : pe.ChestRadiograph_Reading);
            // The prefix is always added, even when the reading is null or empty.
            data.Add("EKG_Reading", "คลื่นไฟฟ้าหัวใจ " + pe.EKG_Reading);
        }

        /// <summary>
        /// Maps true and false to the Thai pass and fail labels used in the occupational vision
        /// fields.
        /// </summary>
        protected string IsPass(bool statement) => statement ? "ผ่าน" : "ไม่ผ่าน";

        protected virtual void VisualAcuity(Visit checkup, IDictionary<string, string> data, bool isConfinedSpace = false)
        {
            // With no vision test, the "Vision" block is removed and no VA keys are added.
            if (checkup.VisionTest == null)
            {
                DeleteContentControl(ContentControls["Vision"]);
                return;
            }

            var interpretation = checkup.VisionTest.Interpret();

            // A test counts as present only when both its left-eye and right-eye values are
            // non-blank. The both-eyes value is not checked.
            bool isTest1NotNull =
                !string.IsNullOrWhiteSpace(checkup.VisionTest.Test1_LeftEye) &&
                !string.IsNullOrWhiteSpace(checkup.VisionTest.Test1_RightEye);

            bool isTest2NotNull =
                !string.IsNullOrWhiteSpace(checkup.VisionTest.Test2_LeftEye) &&
                !string.IsNullOrWhiteSpace(checkup.VisionTest.Test2_RightEye);

            // Test 1 alone: apparatus text is prefixed when the report is for confined space or
            // either eye used an apparatus. For example, a right eye of "6/6" with glasses gives
            // the Thai "wear" prefix, the glasses description, then "6/6". Otherwise the raw
            // values are used.
            if (isTest1NotNull && !isTest2NotNull)
            {
                if (isConfinedSpace)
                {
                    data.Add("VA_Bino", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_BothEyeApparatus)} {checkup.VisionTest.Test1_BothEye}");
                    data.Add("VA_Right", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_RightEyeApparatus)} {checkup.VisionTest.Test1_RightEye}");
                    data.Add("VA_Left", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_LeftEyeApparatus)} {checkup.VisionTest.Test1_LeftEye}");
                }
                else if (
                    checkup.VisionTest.Test1_RightEyeApparatus != VisualApparatus.None ||
                    checkup.VisionTest.Test1_LeftEyeApparatus != VisualApparatus.None)
                {
                    data.Add("VA_Bino", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_BothEyeApparatus)} {checkup.VisionTest.Test1_BothEye}");
                    data.Add("VA_Right", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_RightEyeApparatus)} {checkup.VisionTest.Test1_RightEye}");
                    data.Add("VA_Left", $"{GenerateVaApparatusText(checkup.VisionTest.Test1_LeftEyeApparatus)} {checkup.VisionTest.Test1_LeftEye}");
                }
                else
                {
                    data.Add("VA_Bino", checkup.VisionTest.Test1_BothEye);
                    data.Add("VA_Right", checkup.VisionTest.Test1_RightEye);
                    data.Add("VA_Left", checkup.VisionTest.Test1_LeftEye);
                }
            }

            else if (isTest1NotNull && isTest2NotNull)
            {
                if (isConfinedSpace)
                {
                    data.Add("VA_Bino", $"{checkup.VisionTest.Test1_BothEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_BothEyeApparatus)} {checkup.VisionTest.Test2_BothEye}");
                    data.Add("VA_Right", $"{checkup.VisionTest.Test1_RightEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_RightEyeApparatus)} {checkup.VisionTest.Test2_RightEye}");
                    data.Add("VA_Left", $"{checkup.VisionTest.Test1_LeftEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_LeftEyeApparatus)} {checkup.VisionTest.Test2_LeftEye}");
                }
                else
                {
                    data.Add("VA_Bino", $"{checkup.VisionTest.Test1_BothEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_BothEyeApparatus)} {checkup.VisionTest.Test2_BothEye}");
                    data.Add("VA_Right", $"{checkup.VisionTest.Test1_RightEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_RightEyeApparatus)} {checkup.VisionTest.Test2_RightEye}");
                    data.Add("VA_Left", $"{checkup.VisionTest.Test1_LeftEye} {GenerateVaApparatusText(checkup.VisionTest.Test2_LeftEyeApparatus)} {checkup.VisionTest.Test2_LeftEye}");
                }
            }

            // Turns an apparatus into a Thai prefix plus the enum description. None and any
            // unlisted value give an empty string, which leaves a leading space in the
            // interpolated text.
            static string GenerateVaApparatusText(VisualApparatus appratus)
            {
                switch (appratus)
                {
                    case VisualApparatus.None:
                        return string.Empty;
                    case VisualApparatus.PinHole:
                        return "มองผ่าน" + appratus.GetEnumDescription();
                    case VisualApparatus.ContactLens:
                        return "ใส่" + appratus.GetEnumDescription();
                    case VisualApparatus.Glasses:
                        return "ใส่" + appratus.GetEnumDescription();
                    default:
                        return string.Empty;
                }
            }

            // These three keys are added whenever a vision test exists, whichever acuity branch
            // was taken.
            data.Add("VA_Conclusion", checkup.VisionTest.Conclusion);
            // Comes from Interpret() on the vision test, not from the stored Conclusion text.
            data.Add("FFW_VA_Conclusion", interpretation.IsNormal ? "ปกติ" : "ผิดปกติ");
            data.Add("VA_Suggestion", MayEmpty(checkup.VisionTest.Suggestion));
        }

        protected virtual void Ishihara(Visit checkup, IDictionary<string, string> data)
        {
            // A missing color test removes the "IshiharaTest" block, and its two keys are not
            // added.
            if (checkup.ColorBlindnessTest == null)
            {
                DeleteContentControl(ContentControls["IshiharaTest"]);
                return;
            }
            data.Add("Ishihara_Conclusion", checkup.ColorBlindnessTest.Conclusion);
            data.Add("Ishihara_Suggestion", MayEmpty(checkup.ColorBlindnessTest.Suggestion));
        }

        protected virtual void OccupationalVision(Visit checkup, IDictionary<string, string> data)
        {
            // A missing occupational vision test removes the "OccupationalVision" block, and none
            // of its keys are added.
            if (checkup.OccupationalVisionTest == null)
            {
                DeleteContentControl(ContentControls["OccupationalVision"]);
                return;
            }

            var interpretation = checkup.OccupationalVisionTest.Interpret();
            data.Add("JobClassification", checkup.OccupationalVisionTest.JobClassification.GetEnumDescription());

            // Each acuity value is followed by a space and the pass or fail label that Interpret()
            // computed for that eye and distance.
            data.Add("Oc_V_Far_Bino", checkup.OccupationalVisionTest.Far_BionocularVisualAcuity + " " + IsPass(interpretation.Is_FarBinoVA_Pass));
            data.Add("Oc_V_Far_Right", checkup.OccupationalVisionTest.Far_RightVisualAcuity + " " + IsPass(interpretation.Is_FarRightVA_Pass));
            data.Add("Oc_V_Far_Left", checkup.OccupationalVisionTest.Far_LeftVisualAcuity + " " + IsPass(interpretation.Is_FarLeftVA_Pass));

            data.Add("Oc_V_Near_Bino", checkup.OccupationalVisionTest.Near_BionocularVisualAcuity + " " + IsPass(interpretation.Is_NearBinoVA_Pass));
            data.Add("Oc_V_Near_Right", checkup.OccupationalVisionTest.Near_RightVisualAcuity + " " + IsPass(interpretation.Is_NearRightVA_Pass));
            data.Add("Oc_V_Near_Left", checkup.OccupationalVisionTest.Near_LeftVisualAcuity + " " + IsPass(interpretation.Is_NearLeftVA_Pass));

            data.Add("Oc_V_Fusion", IsPass(interpretation.Is_Fusion_Pass));
            data.Add("Oc_V_SterioDepth", IsPass(interpretation.Is_Depth_Pass));

            data.Add("Oc_V_Phoria_Vertical", IsPass(interpretation.Is_VerticalPhoria_Pass));
            data.Add("Oc_V_Phoria_Lateral", IsPass(interpretation.Is_HorizontalPhoria_Pass));

            data.Add("Oc_V_VisualField_Right", IsPass(interpretation.Is_RightVF_Pass));
            data.Add("Oc_V_VisualField_Left", IsPass(interpretation.Is_LeftVF_Pass));

            // Normal color vision prints one fixed phrase. Otherwise a Thai color-blindness phrase
            // is followed by a Thai color word for each anomaly Interpret() flags, each word
            // ending in a space. With no flag set, the phrase stands alone.
            data.Add("Oc_V_Color", interpretation.Is_NormalColorVision
                ? "ไม่พบภาวะตาบอดสี"
                : "มีภาวะตาบอดสี" + (interpretation.Is_Protanomaly ? "แดง " : "") + (interpretation.Is_Deuteranomaly ? "เขียว " : "") + (interpretation.Is_Tritanomaly ? "ฟ้า " : "")
                );

            data.Add("Oc_V_Conclusion", checkup.OccupationalVisionTest.Conclusion);
            data.Add("Oc_V_Suggestion", MayEmpty(checkup.OccupationalVisionTest.Suggestion));
        }

        protected virtual void Conclusion(Visit checkup, IDictionary<string, string> data)
        {
            // With no report, no final keys are added and no content control is removed, unlike
            // the other sections.
            if (checkup.Report == null)
            {
                return;
            }

            data.Add("Final_Conclusion", checkup.Report.FinalConclusion);
            data.Add("Final_Suggestion_Header", "คำแนะนำ");
            data.Add("Final_Suggestion", MayEmpty(checkup.Report.FinalSuggestion));
        }

        protected void Audiometry(
            IDictionary<string, string> data,
            Candidate candidate,
            Visit checkup,
            bool includeAudiogramImage = true)
        {
            // A missing audiometry result removes the "Audiometry" block and skips the image.
            if (checkup.Audiometry == null)
            {
                DeleteContentControl(ContentControls["Audiometry"]);
                return;
            }

            var result = checkup.Audiometry;
            data.Add("L_500", result.L_500.ToString());
            data.Add("L_1000", result.L_1000.ToString());
            data.Add("L_2000", result.L_2000.ToString());
            data.Add("L_3000", result.L_3000.ToString());
            data.Add("L_4000", result.L_4000.ToString());
            data.Add("L_6000", result.L_6000.ToString());
            data.Add("L_8000", result.L_8000.ToString());

            data.Add("R_500", result.R_500.ToString());
            data.Add("R_1000", result.R_1000.ToString());
            data.Add("R_2000", result.R_2000.ToString());
            data.Add("R_3000", result.R_3000.ToString());
            data.Add("R_4000", result.R_4000.ToString());
            data.Add("R_6000", result.R_6000.ToString());
            data.Add("R_8000", result.R_8000.ToString());

            var interpretation = result.Interpret();
            // Math.Round with no mode rounds halves to even, e.g. an average of 22.5 prints "22"
            // and 23.5 prints "24".
            data.Add("AVG_R_LOW", Math.Round(interpretation.AverageLowFreq_RightEar).ToString());
            data.Add("AVG_R_HIGH", Math.Round(interpretation.AverageHighFreq_RightEar).ToString());
            data.Add("AVG_L_LOW", Math.Round(interpretation.AverageLowFreq_LeftEar).ToString());
            data.Add("AVG_L_HIGH", Math.Round(interpretation.AverageHighFreq_LeftEar).ToString());

            data.Add("Audiometry_Suggestion", MayEmpty(result.Suggestion));
            data.Add("Audiometry_Conclusion", result.Conclusion);

            // The image is loaded whenever requested, with no check on the PNG bytes, unlike the
            // spirometry graph.
            if (includeAudiogramImage)
            {
                WPicture picture = new WPicture(WordDocument);
                picture.LoadImage(result.GraphPNGImage);
                // The picture is sized 2.2 by 2 inches, converted to points.
                picture.Width = PointsConverter.FromInch(2.2F);
                picture.Height = PointsConverter.FromInch(2F);

                // The "AudiometryImage" control must sit directly in a WTextBody, otherwise the
                // cast gives null. Clearing that body removes the control and all of its siblings,
                // leaving one paragraph that holds only the picture.
                WTextBody body = ContentControls["AudiometryImage"].Owner as WTextBody;
                body.ChildEntities.Clear();
                body.AddParagraph().ChildEntities.Add(picture);
            }
        }

        /// <summary>
        /// Same shape as Audiometry: it either removes the "Spirometry" block or fills the values
        /// and optionally swaps in the graph.
        /// </summary>
        protected void Spriometry(
            IDictionary<string, string> data,
            Candidate candidate,
            Visit checkup,
            bool includeSpirometryImage = true)
        {
            if (checkup.Spirometry == null)
            {
                DeleteContentControl(ContentControls["Spirometry"]);
                return;
            }

            var result = checkup.Spirometry;
            data.Add("FVC", result.FVC.ToString());
            data.Add("FEV1", result.FEV1.ToString());
            // The stored ratio is a fraction scaled to a percent, e.g. 0.8234 becomes "82.34".
            data.Add("FEV1_FVC", Math.Round(result.FEV1_FVC * 100, 2).ToString());
            data.Add("FEF25_75", result.FEF25_75.ToString());

            // Percent-predicted values depend on the candidate's gender, age and measured height.
            // This method therefore reads PhysicalExamination too, and it must not be null.
            var interpretation = result.Interpret(candidate.Gender, candidate.Age, checkup.PhysicalExamination.Height);
            data.Add("FVC_P", Math.Round(interpretation.FVC_PercentPredicted * 100, 2).ToString());
            data.Add("FEF25_75_P", Math.Round(interpretation.FEF25_75_PercentPredicted * 100, 2).ToString());
            data.Add("FEV1_P", Math.Round(interpretation.FEV1_PercentPredicted * 100, 2).ToString());

            data.Add("Spirometry_Conclusion", result.Conclusion);
            data.Add("Spirometry_Suggestion", MayEmpty(result.Suggestion));

            // The graph is inserted only when requested and the PNG bytes are non-empty. Otherwise
            // the "SpirometryImage" placeholder stays in the document.
            if (includeSpirometryImage && result.GraphPNGImage != null && result.GraphPNGImage.Length > 0)
            {
                WPicture picture = new WPicture(WordDocument);
                picture.LoadImage(result.GraphPNGImage);
                picture.Width = PointsConverter.FromInch(4.67F);
                picture.Height = PointsConverter.FromInch(2.08F);
                // As with the audiogram, the owning body is cleared and replaced by one paragraph
                // that holds the picture.
                WTextBody body = ContentControls["SpirometryImage"].Owner as WTextBody;
                body.ChildEntities.Clear();
                body.AddParagraph().ChildEntities.Add(picture);
            }
        }

        /// <summary>
        /// Whitespace-only input also gets the Thai denial text.
        /// </summary>
        protected string General(string s)
            => string.IsNullOrWhiteSpace(s) ? " ปฏิเสธประวัติ" : s;

        protected string MayEmpty(string s)
           => string.IsNullOrWhiteSpace(s) ? string.Empty : s;
    }
}
