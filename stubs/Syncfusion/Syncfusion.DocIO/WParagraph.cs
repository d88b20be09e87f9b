// Stand-in for Syncfusion.DocIO.DLS paragraphs, text ranges and breaks (Syncfusion DocIO is not served), on
// DocumentFormat.OpenXml paragraphs and runs.
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public enum BreakType
    {
        LineBreak,
    }

    public enum BuiltinStyle
    {
        Heading2,
    }

    public class WParagraph : Entity, ICompositeEntity
    {
        internal WParagraph(WordDocument document, Paragraph element) : base(document, element)
        {
        }

        private Paragraph Paragraph => (Paragraph)Element;

        public EntityCollection ChildEntities => new EntityCollection(Document, Element);

        /// <summary>Setting the text replaces everything the paragraph holds.</summary>
        public string Text
        {
            get => Paragraph.InnerText;
            set
            {
                ChildEntities.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    AppendText(value);
                }
            }
        }

        public WTextRange AppendText(string text)
        {
            var run = new Run(new Text(text) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
            Paragraph.AppendChild(run);
            return new WTextRange(this, run);
        }

        /// <summary>
        /// The break type is ignored and a plain w:br is appended; Syncfusion honours the type.
        /// </summary>
        public Break AppendBreak(BreakType breakType)
        {
            var run = new Run(new DocumentFormat.OpenXml.Wordprocessing.Break());
            Paragraph.AppendChild(run);
            return new Break(Document, run);
        }

        /// <summary>Gives the paragraph the built-in style, adding its definition where the document lacks it.</summary>
        public void ApplyStyle(BuiltinStyle builtinStyle)
        {
            var styleId = builtinStyle.ToString();
            var stylesPart = Document.MainPart.StyleDefinitionsPart ?? Document.MainPart.AddNewPart<DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart>();
            stylesPart.Styles ??= new Styles();
            if (!stylesPart.Styles.Elements<Style>().Any(s => s.StyleId == styleId))
            {
                stylesPart.Styles.AppendChild(new Style(
                    new StyleName { Val = "heading 2" },
                    new BasedOn { Val = "Normal" },
                    new NextParagraphStyle { Val = "Normal" },
                    new PrimaryStyle(),
                    new StyleParagraphProperties(new KeepNext(), new SpacingBetweenLines { Before = "120", After = "60" }, new OutlineLevel { Val = 1 }),
                    new StyleRunProperties(new Bold(), new FontSize { Val = "26" }))
                { Type = StyleValues.Paragraph, StyleId = styleId });
            }

            var properties = Paragraph.ParagraphProperties ?? Paragraph.PrependChild(new ParagraphProperties());
            properties.ParagraphStyleId = new ParagraphStyleId { Val = styleId };
        }
    }

    public class WTextRange : Entity
    {
        private readonly WParagraph _paragraph;

        internal WTextRange(WParagraph paragraph, Run run = null) : base(paragraph.Document, run ?? paragraph.Element)
        {
            _paragraph = paragraph;
        }

        public WParagraph OwnerParagraph => _paragraph;

        public WCharacterFormat CharacterFormat => new WCharacterFormat((Run)Element);
    }

    public class WCharacterFormat
    {
        private readonly Run _run;

        internal WCharacterFormat(Run run) => _run = run;

        public bool Bold
        {
            // A w:b with val false still reads as bold here; Syncfusion reads it as not bold.
            get => _run.RunProperties?.Bold != null;
            set => (_run.RunProperties ??= new RunProperties()).Bold = value ? new Bold() : null;
        }
    }

    public class Break : Entity
    {
        internal Break(WordDocument document, Run run) : base(document, run)
        {
        }
    }
}
