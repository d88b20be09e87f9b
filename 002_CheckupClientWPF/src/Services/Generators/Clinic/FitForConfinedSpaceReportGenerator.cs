/*
 * Builds the name-to-text dictionary for the confined-space certificate template.
 * CreateCandidateData runs the shared base steps in a fixed order and then runs the virtual
 * QuestionData and Special steps. Yes/no and normal/abnormal flags are turned into Thai wording
 * through YesOrNo and Ok. A subclass can pass another template path and override Special.
 */
using System.Collections.Generic;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Reports;

namespace Checkup.Client.WPF.Services.Generators.Clinic
{
    public class FitForConfinedSpaceReportGenerator : ReportGeneratorBase
    {     

        /// <summary>
        /// The template path can be replaced by a derived generator, as the height certificate
        /// does.
        /// </summary>
        public FitForConfinedSpaceReportGenerator(string templatePath = "Assets/Templates/MedicalCertificates/confinedspace_template.docx")
            : base(templatePath)
        {
        }

        /// <summary>
        /// The steps share one dictionary, and most of them write with Add, so two steps adding the
        /// same key would throw; the order decides which step writes each field.
        /// </summary>
        protected override IDictionary<string, string> CreateCandidateData(Candidate candidate, Visit checkup)
        {
            
            var data = new Dictionary<string, string>();

            CheckUpInformation(candidate, checkup, data);

            PersonalInformation(checkup, data);

            PhysicalExamination(data, candidate, checkup);

            Spriometry(data, candidate, checkup);

            VisualAcuity(checkup, data);

            QuestionData(data, candidate, checkup);

            Special(data, candidate, checkup);

            return data;
        }

        /// <summary>
        /// Report fields come from checkup.Report.ConfinedSpaceAndHeightReport.
        /// </summary>
        protected virtual void Special(Dictionary<string, string> data, Candidate candidate, Visit checkup)
        {
            var report = checkup.Report.ConfinedSpaceAndHeightReport;

            // The indexer assignment replaces any existing JobDescription entry instead of
            // throwing as Add would.
            data["JobDescription"] = this.MayEmpty(report.JobDescription_ConfinedSpace);
            data.Add("FBS_Conclusion", Ok(report.IsNormal_FBS));
            data.Add("Conclusion", report.Conclusion);
        }

        protected virtual void QuestionData(Dictionary<string, string> data, Candidate candidate, Visit checkup)
        {
            var report = checkup.Report.ConfinedSpaceAndHeightReport;

            data.Add("Q1", YesOrNo(report.Q1));
            data.Add("Q2", YesOrNo(report.Q2));
            data.Add("Q3", YesOrNo(report.Q3));
            data.Add("Q4", YesOrNo(report.Q4));
            data.Add("Q5", YesOrNo(report.Q5));
            data.Add("Q6", YesOrNo(report.Q6));
            data.Add("Q7", YesOrNo(report.Q7));
            data.Add("Q8", YesOrNo(report.Q8));
            data.Add("Q9", YesOrNo(report.Q9));
            data.Add("Q10", YesOrNo(report.Q10));
            data.Add("Q11", YesOrNo(report.Q11));
            data.Add("Q12", YesOrNo(report.Q12));
            data.Add("Q13", YesOrNo(report.Q13));
            data.Add("Q14", YesOrNo(report.Q14));
            data.Add("Q15", YesOrNo(report.Q15));
            data.Add("Q16", YesOrNo(report.Q16));
            data.Add("Q17", YesOrNo(report.Q17));
            data.Add("Q18", YesOrNo(report.Q18));
            data.Add("Q19", YesOrNo(report.Q19));
            // Q20 is free text, so it reads as yes when the text is not empty, and the text itself
            // goes into Q20_Detail.
            data.Add("Q20", YesOrNo(!string.IsNullOrEmpty(report.Q20)));
            data.Add("Q20_Detail", report.Q20);
            if (report.IsNormal_PE)
            {
                data.Add("PhysicalExamination_Conclusion", "ปกติ");
            }
            else
            {
                // An abnormal finding is written as the abnormal wording, a space, and then the
                // abnormality text.
                data.Add("PhysicalExamination_Conclusion", "ผิดปกติ "+report.PhysicalExamniation_Abnormality);
            }

            data.Add("Hearing", Ok(report.IsNormal_Hearing));

            data.Add("EKG", Ok(report.IsNormal_EKG));

            if (report.IsNormal_CBC)
            {
                data.Add("CBC_Conclusion", "ปกติ");
            }
            else
            {
                // As with the physical examination, an abnormal CBC puts the CBC text after the
                // abnormal wording.
                data.Add("CBC_Conclusion", "ผิดปกติ "+report.CBC);
            }
        }

        /// <summary>
        /// Maps true to the template's Thai yes and false to Thai no.
        /// </summary>
        protected virtual string YesOrNo(bool value)
        {
            if (!value)
            {
                return "ไม่";
            }

            return "ใช่";
        }

        /// <summary>
        /// Maps true to the Thai normal wording and false to the Thai abnormal wording.
        /// </summary>
        protected virtual string Ok(bool value)
        {
            if (!value)
            {
                return "ผิดปกติ";
            }

            return "ปกติ";
        }
    }
}
