// Stand-in for the Syncfusion.DocIO.DLS entity tree (Syncfusion DocIO is not served): entities, owners, child
// collections, sections, text bodies and block content controls, each a view on a DocumentFormat.OpenXml element.
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public interface ICompositeEntity
    {
        EntityCollection ChildEntities { get; }
    }

    public class Entity
    {
        internal readonly WordDocument Document;
        internal OpenXmlElement Element;

        internal Entity(WordDocument document, OpenXmlElement element)
        {
            Document = document;
            Element = element;
        }

        /// <summary>
        /// Each call wraps the parent anew, so two reads give different objects; Syncfusion returns
        /// the same owner object.
        /// </summary>
        public Entity Owner => Element.Parent == null ? null : Wrap(Document, Element.Parent);

        public bool IsComposite => this is ICompositeEntity;

        internal static Entity Wrap(WordDocument document, OpenXmlElement element) => element switch
        {
            SdtBlock sdt => new BlockContentControl(document, sdt),
            Paragraph paragraph => new WParagraph(document, paragraph),
            Table table => new WTable(document, table),
            TableRow row => new WTableRow(document, row),
            TableCell cell => new WTableCell(document, cell),
            Body or SdtContentBlock => new WTextBody(document, element),
            _ => new Entity(document, element),
        };
    }

    /// <summary>
    /// The entities inside an element; its property elements (pPr, sectPr, tcPr…) are no entities.
    /// </summary>
    public class EntityCollection : IEnumerable<Entity>
    {
        private readonly WordDocument _document;
        private readonly OpenXmlElement _owner;

        internal EntityCollection(WordDocument document, OpenXmlElement owner)
        {
            _document = document;
            _owner = owner;
        }

        private IEnumerable<OpenXmlElement> Elements => _owner.ChildElements.Where(e => e is not (SectionProperties
            or ParagraphProperties or TableProperties or TableGrid or TableRowProperties or TableCellProperties
            or SdtProperties or SdtEndCharProperties));

        public int Add(Entity entity)
        {
            var last = _owner.GetFirstChild<SectionProperties>();
            if (last != null)
            {
                last.InsertBeforeSelf(entity.Element);
            }
            else
            {
                _owner.AppendChild(entity.Element);
            }

            return Elements.Count() - 1;
        }

        public void Remove(Entity entity) => entity.Element.Remove();

        public void Clear()
        {
            foreach (var element in Elements.ToList())
            {
                element.Remove();
            }
        }

        public IEnumerator<Entity> GetEnumerator()
            => Elements.ToList().Select(e => Entity.Wrap(_document, e)).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WTextBody : Entity, ICompositeEntity
    {
        internal WTextBody(WordDocument document, OpenXmlElement element) : base(document, element)
        {
        }

        public EntityCollection ChildEntities => new EntityCollection(Document, Element);

        public WParagraph AddParagraph()
        {
            var paragraph = new WParagraph(Document, new Paragraph());
            ChildEntities.Add(paragraph);
            return paragraph;
        }

        public WTable AddTable()
        {
            var table = new WTable(Document, new Table(new TableProperties(), new TableGrid()));
            ChildEntities.Add(table);
            return table;
        }
    }

    public class WSection : Entity
    {
        /// <summary>
        /// Here a section views the whole w:body; in Syncfusion each section has its own body.
        /// </summary>
        internal WSection(WordDocument document, Body body) : base(document, body)
        {
        }

        public WTextBody Body => new WTextBody(Document, Element);
    }

    public class BlockContentControl : Entity, ICompositeEntity
    {
        internal BlockContentControl(WordDocument document, SdtBlock element) : base(document, element)
        {
        }

        private SdtBlock Sdt => (SdtBlock)Element;

        public ContentControlProperties ContentControlProperties => new ContentControlProperties(Sdt);

        public WTextBody TextBody
            => new WTextBody(Document, Sdt.SdtContentBlock ?? Sdt.AppendChild(new SdtContentBlock()));

        public EntityCollection ChildEntities => TextBody.ChildEntities;
    }

    public class ContentControlProperties
    {
        private readonly SdtBlock _sdt;

        internal ContentControlProperties(SdtBlock sdt) => _sdt = sdt;

        /// <summary>The title Word shows for the control (w:alias).</summary>
        public string Title => _sdt.SdtProperties?.GetFirstChild<SdtAlias>()?.Val?.Value;
    }
}
