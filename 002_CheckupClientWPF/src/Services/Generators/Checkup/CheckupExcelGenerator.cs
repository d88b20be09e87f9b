/*
 * Fills a copy of the checkup Excel template with one row per participant and saves it as a new
 * xlsx file. Generate opens the inherited template, and GetHeaderColumn maps each normalized
 * header caption to its cell. Generate then walks each participant's nested indexable models and
 * writes every field that has a ColumnNameAttribute into the column whose header matches that
 * name. Cells are coloured by whether the value was interpreted and normal, and column CV receives
 * the abnormal results with their suggestions.
 */
using Checkup.Core.Models.Csv;
using Checkup.Core.Models.Excel;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Checkup.Client.WPF.Services.Generators.Checkup
{
    public class CheckupExcelGenerator : ExcelGeneratorBase
    {
        /// <summary>
        /// Applied to both header captions and attribute names, so captions that differ only in
        /// spacing or letter case still match.
        /// </summary>
        private static readonly Regex replaceWhitespaceRegex = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// Filled once per generator instance and reused by later Generate calls; only each stored
        /// cell's Column is read when writing.
        /// </summary>
        private Dictionary<string, IRange> _colunmRowDictionary = new Dictionary<string, IRange>();

        public CheckupExcelGenerator()
            : base("Assets/Templates/CheckupTemplate.xlsx")
        { }

        public void Generate(IEnumerable<ParticipantModel> participants, string outputXLSXPath)
        {
            // Opening read-only leaves the template file untouched, and output reaches disk only
            // through SaveAs to outputXLSXPath.
            Workbook = ExcelEngine.Excel.Workbooks.OpenReadOnly(TemplatePath);
            Workbook.Version = ExcelVersion.Xlsx;
            IWorksheet worksheet = Workbook.Worksheets[0];

            GetHeaderColumn(worksheet);

            for (int i = 0; i < participants.Count(); i++)
            {
                ParticipantModel participantModel = participants.ElementAt(i);
                // Data starts below the header block: participant 0 goes to row 4, participant 1
                // to row 5, and so on.
                int rowOffset = i + 1 + 3;
                // A participant enumerates its properties as PropertyInfo and is indexed by
                // property name; only values that are themselves IIndexableModel get written.
                foreach (PropertyInfo pi in participantModel)
                {
                    object? result = participantModel[pi.Name];

                    if (result is IIndexableModel)
                    {
                        // The nested model is enumerated dynamically and each item is used as a
                        // PropertyInfo for its indexer. A null value, a property without
                        // ColumnNameAttribute, or a name with no matching header is skipped.
                        foreach (object model in (dynamic)result)
                        {
                            PropertyInfo pi2 = (PropertyInfo)model;
                            object? innerResult = ((IIndexableModel)result)[pi2.Name];
                            if (innerResult != null)
                            {
                                ColumnNameAttribute? attribute = pi2.GetCustomAttribute<ColumnNameAttribute>();
                                if (attribute != null)
                                {
                                    string normalizedColName = replaceWhitespaceRegex.Replace(attribute.ColumnName.Trim().ToUpperInvariant(), "");
                                    if (_colunmRowDictionary.TryGetValue(normalizedColName, out IRange? range))
                                    {
                                        object? value = null;
                                        // Plain strings, doubles and ints count as interpreted and
                                        // normal; any other type writes a null value and is
                                        // treated as uninterpreted.
                                        bool isNormal = true;
                                        bool isInterpreted = false;

                                        if (innerResult is IInterpretableData data)
                                        {
                                            value = data.Value;
                                            isInterpreted = data.IsInterpreted;
                                            isNormal = data.IsNormal;
                                        }
                                        else if (innerResult is string s)
                                        {
                                            value = s;
                                            isInterpreted = true;
                                        }
                                        else if (innerResult is double d)
                                        {
                                            value = d;
                                            isInterpreted = true;
                                        }
                                        else if (innerResult is int n)
                                        {
                                            value = n;
                                            isInterpreted = true;
                                        }

                                        // The value goes into the participant's row under the
                                        // header's column, so a header in column 12 with
                                        // participant 0 gives cell (4, 12).
                                        worksheet.Range[rowOffset, range.Column].Value2 = value;

                                        // Interpreted abnormal values get a red fill with white
                                        // text, uninterpreted values a light yellow fill with dark
                                        // orange text, and interpreted normal values keep the
                                        // template style.
                                        if (isInterpreted && !isNormal)
                                        {
                                            worksheet.Range[rowOffset, range.Column].CellStyle.ColorIndex = ExcelKnownColors.Red;
                                            worksheet.Range[rowOffset, range.Column].CellStyle.Font.Color = ExcelKnownColors.White;

                                        }
                                        else if (!isInterpreted)
                                        {
                                            worksheet.Range[rowOffset, range.Column].CellStyle.Color = Color.LightGoldenrodYellow;
                                            worksheet.Range[rowOffset, range.Column].CellStyle.Font.RGBColor = Color.DarkOrange;

                                        }
                                    }
                                }
                            }
                        }

                    }
                }

                // Column CV is widened to 100 and given HTML listing each abnormal suggestion as
                // its bold result followed by the suggestion text, separated by line breaks; it is
                // empty when every result is normal.
                worksheet.Range[$"CV{rowOffset}"].ColumnWidth = 100;

                worksheet.Range[$"CV{rowOffset}"].HtmlString = string.Join("<br/>", participantModel.Suggestions.Where(r => !r.IsNormal).Select(s => "<b>" + s.Result + "</b> " + s.Suggestion));
            }

            Workbook.SaveAs(outputXLSXPath);
            Workbook.Close();
        }

        private void GetHeaderColumn(IWorksheet worksheet)
        {
            // Returns early once filled, so the header layout is read only on the first Generate
            // call of this instance.
            if (_colunmRowDictionary.Count > 0)
            {
                return;
            }

            // The header block is anchored on the first cell whose text matches the fixed caption
            // string.
            IRange header = worksheet.FindFirst("ลำดับ", ExcelFindType.Text);
            // Takes the whole rows of the anchor's row and the row below, so captions may sit in
            // either of the two header rows.
            IRange headersRange = worksheet.Range[header.Row, header.Column, header.Row + 1, header.Column].EntireRow;

            foreach (IRange cell in headersRange.EntireRow)
            {
                if (!string.IsNullOrWhiteSpace(cell.Text))
                {
                    string key = replaceWhitespaceRegex.Replace(cell.Text.Trim().ToUpperInvariant(), "");
                    // TryAdd keeps the first cell for a caption that repeats after normalization
                    // and ignores later duplicates.
                    _ = _colunmRowDictionary.TryAdd(key, cell);
                }
            }
        }
    }
}
