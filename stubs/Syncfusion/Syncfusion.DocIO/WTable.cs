// Stand-in for Syncfusion.DocIO.DLS tables (Syncfusion DocIO is not served): rows, cells, borders and fit to window,
// on DocumentFormat.OpenXml tables.
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public enum BorderStyle
    {
        None,
    }

    public enum AutoFitType
    {
        FitToWindow,
    }

    public class WTable : Entity, ICompositeEntity
    {
        internal WTable(WordDocument document, Table element) : base(document, element)
        {
        }

        private Table Table => (Table)Element;

        public EntityCollection ChildEntities => new EntityCollection(Document, Element);

        public RowFormat TableFormat => new RowFormat(Table);

        /// <summary>FitToWindow: the table takes the whole width between the margins.</summary>
        public void AutoFit(AutoFitType autoFitType)
        {
            var properties = Table.GetFirstChild<TableProperties>();
            properties.TableWidth = new TableWidth { Type = TableWidthUnitValues.Pct, Width = "5000" };
            properties.TableLayout = new TableLayout { Type = TableLayoutValues.Autofit };
        }

        public WTableRow AddRow()
        {
            var row = new WTableRow(Document, new TableRow());
            Table.AppendChild(row.Element);
            return row;
        }
    }

    public class RowFormat
    {
        private readonly Table _table;

        internal RowFormat(Table table) => _table = table;

        public Borders Borders => new Borders(_table.GetFirstChild<TableProperties>());
    }

    public class Borders
    {
        private readonly TableProperties _properties;

        internal Borders(TableProperties properties) => _properties = properties;

        public BorderStyle BorderType
        {
            set => _properties.TableBorders = new TableBorders(
                new TopBorder { Val = BorderValues.None }, new LeftBorder { Val = BorderValues.None },
                new BottomBorder { Val = BorderValues.None }, new RightBorder { Val = BorderValues.None },
                new InsideHorizontalBorder { Val = BorderValues.None }, new InsideVerticalBorder { Val = BorderValues.None });
        }
    }

    public class WTableRow : Entity, ICompositeEntity
    {
        internal WTableRow(WordDocument document, TableRow element) : base(document, element)
        {
        }

        public EntityCollection ChildEntities => new EntityCollection(Document, Element);

        public WTableCell AddCell()
        {
            var cell = new WTableCell(Document, new TableCell(new TableCellProperties(new TableCellWidth { Type = TableWidthUnitValues.Auto })));
            Element.AppendChild(cell.Element);

            // The grid keeps one column for each cell of the widest row.
            var grid = ((Table)Element.Parent).GetFirstChild<TableGrid>();
            if (grid.Elements<GridColumn>().Count() < Element.Elements<TableCell>().Count())
            {
                grid.AppendChild(new GridColumn { Width = "4500" });
            }

            return cell;
        }
    }

    /// <summary>A cell is a text body: it must end with a paragraph, as the caller's AddParagraph gives it.</summary>
    public class WTableCell : WTextBody
    {
        internal WTableCell(WordDocument document, TableCell element) : base(document, element)
        {
        }
    }
}
