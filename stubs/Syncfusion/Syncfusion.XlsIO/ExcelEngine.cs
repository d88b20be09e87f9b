// Stand-in for Syncfusion XlsIO's engine, application, workbooks and worksheets (Syncfusion XlsIO is not served):
// opening, finding and saving hand on to ClosedXML.
using ClosedXML.Excel;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Xlsx,
    }

    public enum ExcelFindType
    {
        Text,
    }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new IApplication();

        public void Dispose()
        {
        }
    }

    public class IApplication
    {
        public ExcelVersion DefaultVersion { get; set; }

        public IWorkbooks Workbooks { get; } = new IWorkbooks();
    }

    public class IWorkbooks
    {
        /// <summary>The workbook reads from a copy of the stream, which the caller may close.</summary>
        public IWorkbook Open(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return new IWorkbook(new XLWorkbook(copy));
        }

        public IWorkbook OpenReadOnly(string fileName)
        {
            using var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return Open(file);
        }
    }

    public class IWorkbook
    {
        private readonly XLWorkbook _workbook;

        internal IWorkbook(XLWorkbook workbook)
        {
            _workbook = workbook;
            Worksheets = new IWorksheets(workbook);
        }

        public ExcelVersion Version { get; set; }

        public IWorksheets Worksheets { get; }

        public void SaveAs(string fileName) => _workbook.SaveAs(fileName);

        public void Close() => _workbook.Dispose();
    }

    public class IWorksheets
    {
        private readonly XLWorkbook _workbook;

        internal IWorksheets(XLWorkbook workbook) => _workbook = workbook;

        public IWorksheet this[int index] => new IWorksheet(_workbook.Worksheet(index + 1));

        public IWorksheet this[string name] => new IWorksheet(_workbook.Worksheet(name));
    }

    public class IWorksheet
    {
        private readonly IXLWorksheet _sheet;

        internal IWorksheet(IXLWorksheet sheet) => _sheet = sheet;

        /// <summary>The sheet's cells, addressed by the indexers of the range.</summary>
        public IRange Range => new IRange(_sheet, 1, 1, LastUsedRow, LastUsedColumn);

        /// <summary>Each row from the first to the last used one.</summary>
        public IRange[] Rows => Enumerable.Range(1, LastUsedRow)
            .Select(r => new IRange(_sheet, r, 1, r, LastUsedColumn)).ToArray();

        private int LastUsedRow => _sheet.LastRowUsed()?.RowNumber() ?? 0;

        private int LastUsedColumn => _sheet.LastColumnUsed()?.ColumnNumber() ?? 1;

        /// <summary>The first cell, row by row, whose text is the given text; null when none is.</summary>
        public IRange FindFirst(string findValue, ExcelFindType flags)
        {
            var cell = _sheet.CellsUsed().FirstOrDefault(c => c.GetFormattedString() == findValue);
            return cell == null ? null : new IRange(_sheet, cell.Address.RowNumber, cell.Address.ColumnNumber);
        }
    }
}
