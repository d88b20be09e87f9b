/*
 * Writes one row per checkup summary into the first worksheet of an Excel template, then saves the
 * result under a new path. Each summary fills its date, index, hospital number and split name
 * columns. It also writes its age, company and department, a 1 in the column for its visit type,
 * and a 1 in each column for a test it has. The template is opened read-only and never
 * overwritten.
 */
using Checkup.Core.Entities.Operations;
using Checkup.Core.Models.Queries;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Checkup.Client.WPF.Services.Generators.Statistic
{
    public class SummaryExcelGenerator : ExcelGeneratorBase
    {
        /// <summary>
        /// Takes the first two space-separated tokens as title and name. Either token may be empty
        /// because \S* allows zero characters.
        /// </summary>
        private readonly Regex _titleRegEx = new Regex(@"(?<title>\S*) (?<name>\S*)", RegexOptions.Compiled);

        public SummaryExcelGenerator() : base("Assets/Templates/SummaryTemplate.xlsx")
        {
        }

        public void GenerateSummary(IEnumerable<CheckUpSummary> datas, string outputXLSXPath)
        {
            Workbook = ExcelEngine.Excel.Workbooks.OpenReadOnly(TemplatePath);
            Workbook.Version = ExcelVersion.Xlsx;

            var worksheet = Workbook.Worksheets[0];

            for (int i = 0; i < datas.Count(); i++)
            {
                var summary = datas.ElementAt(i);
                // Data starts at row 3: the first summary goes to row 3, the second to row 4, and
                // so on, leaving rows 1 and 2 of the template as they were.
                var row = i + 1 + 2;

                worksheet.Range[$"A{row}"].DateTime = summary.CheckUpDate.Date;
                worksheet.Range[$"B{row}"].Number = summary.IndexOfTheDay;
                worksheet.Range[$"C{row}"].Text = summary.HospitalNumber;
                // For a name "X Y", D gets "X" and E gets "Y" plus the surname. For "X Y Z" only
                // "X Y" matches, so "Z" is not written. A name with no space does not match, D
                // stays blank, and E gets the full name.
                var match = _titleRegEx.Match(summary.Name);
                if (match.Success)
                {
                    worksheet.Range[$"D{row}"].Text = match.Groups["title"].Value;
                    worksheet.Range[$"E{row}"].Text = match.Groups["name"].Value + " " + summary.Surname;
                }
                else
                {
                    worksheet.Range[$"E{row}"].Text = summary.Name + " " + summary.Surname;
                }

                worksheet.Range[$"F{row}"].Number = summary.AgeBinding;
                worksheet.Range[$"G{row}"].Text = summary.Company;
                worksheet.Range[$"H{row}"].Text = summary.Department;

                // Preemployment and Preplacement both mark I, Period marks both J and K, and Risk
                // marks L. Any other visit type leaves these columns blank.
                switch (summary.VisitType)
                {
                    case VisitType.Preemployment:
                    case VisitType.Preplacement:
                        worksheet.Range[$"I{row}"].Number = 1;
                        break;

                    case VisitType.Period:
                        worksheet.Range[$"J{row}"].Number = 1;
                        worksheet.Range[$"K{row}"].Number = 1;
                        break;

                    case VisitType.Risk:
                        worksheet.Range[$"L{row}"].Number = 1;
                        break;
                }

                // Columns O to R are flags that get a 1 for each test present and stay blank
                // otherwise.
                if (summary.HasAudiometry)
                {
                    worksheet.Range[$"O{row}"].Number = 1;
                }

                if (summary.HasVisionTest)
                {
                    worksheet.Range[$"P{row}"].Number = 1;
                }

                if (summary.HasSpirometry)
                {
                    worksheet.Range[$"Q{row}"].Number = 1;
                }

                if (summary.HasOccupationalVisionTest)
                {
                    worksheet.Range[$"R{row}"].Number = 1;
                }
            }

            Workbook.SaveAs(outputXLSXPath);
            Workbook.Close();
        }
    }
}
