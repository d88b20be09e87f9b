/*
 * Reuses the confined-space certificate data with the height template, changing only Special so
 * JobDescription and Conclusion come from the height fields of the same
 * ConfinedSpaceAndHeightReport.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using
    System.Collections.Generic;

namespace Checkup.Client.WPF.Services.Generators.Clinic
{
    public class FitForHeightReportGenerator : FitForConfinedSpaceReportGenerator
    {
        public FitForHeightReportGenerator(string templatePath = "Assets/Templates/MedicalCertificates/height_template.docx")
            : base(templatePath)
        {
        }

        protected override void Special(Dictionary<string, string> data, Candidate candidate, Visit checkup)
        {
            var report = checkup.Report.ConfinedSpaceAndHeightReport;

            data["JobDescription"] = this.MayEmpty(report.JobDescription_Height);
            data.Add("FBS_Conclusion", Ok(report.IsNormal_FBS));
            data.Add("Conclusion", report.Conclusion_Height);
        }
    }
}
