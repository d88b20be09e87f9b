/*
 * Builds the data for the general checkup certificate by calling the shared base steps in order,
 * with Audiometry and Spriometry given true. LabWriter is the exception: it writes the selected
 * lab results straight into the Investigation content control of the opened document instead of
 * adding them to the dictionary. The lab groups are laid out across the two cells of one
 * borderless, window-width table row.
 */
using System;
using System.Collections.Generic;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using System.Linq;
using System.Text.RegularExpressions;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Entities.Hospital;

namespace Checkup.Client.WPF.Services.Generators.Clinic
{
    public class MedicalCertificateGenerator : ReportGeneratorBase
    {
        public MedicalCertificateGenerator()
            : base("Assets/Templates/MedicalCertificates/checkup_template.docx")
        {
        }

        protected override IDictionary<string, string> CreateCandidateData(Candidate candidate, Visit checkup)
        {
            var data = new Dictionary<string, string>();

            CheckUpInformation(candidate, checkup, data);

            PersonalInformation(checkup, data);

            VisualAcuity(checkup, data);

            this.Ishihara(checkup, data);

            PhysicalExamination(data, candidate, checkup);

            Audiometry(data, candidate, checkup, true);

            Spriometry(data, candidate, checkup, true);

            this.OccupationalVision(checkup, data);

            LabWriter(checkup);

            Conclusion(checkup, data);

            return data;
        }

        /// <summary>
        /// With no selected labs, the Investigation content control is deleted, so the certificate
        /// has no empty investigation block.
        /// </summary>
        private void LabWriter(Visit checkup)
        {
            if (checkup.Labs?.SelectedLab == null)
            {
                DeleteContentControl(ContentControls["Investigation"]);
                return;
            }

            var tableBody = ContentControls["Investigation"].TextBody.AddTable() as Syncfusion.DocIO.DLS.WTable;
            
            tableBody.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            tableBody.AutoFit(Syncfusion.DocIO.DLS.AutoFitType.FitToWindow);
            var row = tableBody.AddRow();
            var leftColumn = row.AddCell();
            var rightColumn = row.AddCell();

            var isLeftCell = true;

            foreach (var group in checkup.Labs.SelectedLab)
            {
                // Groups alternate between the cells, so the first, third and fifth groups go left
                // and the second and fourth go right, whatever their length.
                var column = isLeftCell ? leftColumn : rightColumn;
                isLeftCell = !isLeftCell;

                var courseLab = CheckUpLabsView.LabGroup_DisplayName[group.Group];

                if (!string.IsNullOrEmpty(group.Conclusion))
                    courseLab+= $" {group.Conclusion}";
                    
                // Imaging, Radiology and Electrocardiogram groups get no Heading2 line, only their
                // lab lines.
                if(group.Group != LabGroup.Imaging && group.Group != LabGroup.Radiology && group.Group != LabGroup.Electrocardiogram)
                {
                    var courseLabParagraph = column.AddParagraph();
                    courseLabParagraph.ApplyStyle(Syncfusion.DocIO.DLS.BuiltinStyle.Heading2);
                    courseLabParagraph.AppendText(courseLab);
                }

                var labs = group.Labs.Select(lab => {
                    // Standalone lab items also print their own conclusion after the unit.
                    if(lab is StandaloneLabItem simpleLabItem)
                    {
                        return $"{lab.Name} {lab.Result} {lab.Unit} {simpleLabItem.Conclusion}";
                    }
                    else
                    {
                        return $"{lab.Name} {lab.Result} {lab.Unit}";
                    }
                }).ToArray();

                var labsParagraph = column.AddParagraph();
                // A line break goes between results but not after the last one, so three results
                // give text, break, text, break, text.
                for (var i = 0; i < labs.Count(); i++)
                {
                    labsParagraph.AppendText(labs.ElementAt(i));
                    if (i + 1 != labs.Count())
                    {
                        labsParagraph.AppendBreak(Syncfusion.DocIO.DLS.BreakType.LineBreak);
                    }
                }

            }
        }
    }
}
