// Stand-in for Syncfusion XlsIO's IRange with its cell style and font (Syncfusion XlsIO is not served): values,
// text, colours, widths and rich text hand on to ClosedXML cells.
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelKnownColors
    {
        White = 9,
        Red = 10,
    }

    public class IRange : IEnumerable<IRange>
    {
        private static readonly Regex HtmlTokens = new Regex(@"<(/?)(b|br)\s*/?>", RegexOptions.IgnoreCase);
        private readonly IXLWorksheet _sheet;

        internal IRange(IXLWorksheet sheet, int row, int column, int lastRow = 0, int lastColumn = 0)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            LastRow = Math.Max(row, lastRow);
            LastColumn = Math.Max(column, lastColumn);
        }

        public int Row { get; }

        public int Column { get; }

        public int LastRow { get; }

        /// <summary>
        /// Private here, whereas XlsIO's IRange exposes LastColumn publicly.
        /// </summary>
        private int LastColumn { get; }

        private IXLCell Cell => _sheet.Cell(Row, Column);

        private IEnumerable<IXLCell> Cells => _sheet.Range(Row, Column, LastRow, LastColumn).Cells(false);

        public IRange this[int row, int column] => new IRange(_sheet, row, column);

        public IRange this[int row, int column, int lastRow, int lastColumn] => new IRange(_sheet, row, column, lastRow, lastColumn);

        public IRange this[string name]
        {
            get
            {
                var address = _sheet.Cell(name).Address;
                return new IRange(_sheet, address.RowNumber, address.ColumnNumber);
            }
        }

        /// <summary>The rows of this range, across the columns the sheet uses.</summary>
        public IRange EntireRow => new IRange(_sheet, Row, 1, LastRow, _sheet.LastColumnUsed()?.ColumnNumber() ?? 1);

        public string Text
        {
            get => Cell.GetFormattedString();
            set => Cells.ToList().ForEach(c => c.SetValue(value));
        }

        public string Value => Cell.Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Write-only here, as are Number, DateTime and ColumnWidth below; XlsIO lets each of them
        /// be read as well.
        /// </summary>
        public object Value2
        {
            set => Cells.ToList().ForEach(c => c.SetValue(XLCellValue.FromObject(value, CultureInfo.InvariantCulture)));
        }

        public double Number
        {
            set => Cells.ToList().ForEach(c => c.SetValue(value));
        }

        public DateTime DateTime
        {
            set => Cells.ToList().ForEach(c => c.SetValue(value));
        }

        public double ColumnWidth
        {
            set
            {
                for (int column = Column; column <= LastColumn; column++)
                {
                    _sheet.Column(column).Width = value;
                }
            }
        }

        /// <summary>Rich text from &lt;b&gt; and &lt;br/&gt; markup; the cell wraps its lines.</summary>
        public string HtmlString
        {
            // Only the bold and line-break tags are understood. Any other tag, such as italic or
            // font, stays in the cell as literal text, whereas XlsIO turns those tags into
            // formatting.
            set
            {
                foreach (var cell in Cells)
                {
                    cell.Clear(XLClearOptions.Contents);
                    var richText = cell.CreateRichText();
                    bool bold = false;
                    int start = 0;
                    foreach (Match token in HtmlTokens.Matches(value ?? string.Empty).Append(null))
                    {
                        var text = token == null ? value[start..] : value[start..token.Index];
                        if (text.Length > 0)
                        {
                            richText.AddText(System.Net.WebUtility.HtmlDecode(text)).SetBold(bold);
                        }

                        if (token == null)
                        {
                            break;
                        }

                        if (token.Groups[2].Value.Equals("br", StringComparison.OrdinalIgnoreCase))
                        {
                            richText.AddNewLine();
                        }
                        else
                        {
                            bold = token.Groups[1].Value.Length == 0;
                        }

                        start = token.Index + token.Length;
                    }

                    cell.Style.Alignment.WrapText = true;
                }
            }
        }

        public IStyle CellStyle => new IStyle(_sheet.Range(Row, Column, LastRow, LastColumn).Style);

        public IEnumerator<IRange> GetEnumerator()
        {
            for (int row = Row; row <= LastRow; row++)
            {
                for (int column = Column; column <= LastColumn; column++)
                {
                    yield return new IRange(_sheet, row, column);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal static XLColor ToXLColor(ExcelKnownColors color)
            => color == ExcelKnownColors.Red ? XLColor.Red : XLColor.White;
    }

    public class IStyle
    {
        private readonly IXLStyle _style;

        internal IStyle(IXLStyle style) => _style = style;

        public ExcelKnownColors ColorIndex
        {
            set => _style.Fill.BackgroundColor = IRange.ToXLColor(value);
        }

        public Color Color
        {
            set => _style.Fill.BackgroundColor = XLColor.FromColor(value);
        }

        public IFont Font => new IFont(_style.Font);
    }

    public class IFont
    {
        private readonly IXLFont _font;

        internal IFont(IXLFont font) => _font = font;

        public ExcelKnownColors Color
        {
            set => _font.FontColor = IRange.ToXLColor(value);
        }

        public Color RGBColor
        {
            set => _font.FontColor = XLColor.FromColor(value);
        }
    }
}
