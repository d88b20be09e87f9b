// Stand-in for Syncfusion.DocIO.DLS.WordDocument (Syncfusion DocIO is not served): open, mail merge, find, clone,
// import and save, handing on to DocumentFormat.OpenXml on an in-memory package.
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        private MemoryStream _stream;
        internal WordprocessingDocument Package;

        public WordDocument()
        {
        }

        internal MainDocumentPart MainPart => Package.MainDocumentPart;

        internal Body Body => MainPart.Document.Body;

        /// <summary>The whole body stands as one section here.</summary>
        public IEnumerable<WSection> Sections
            => Package == null ? Array.Empty<WSection>() : new[] { new WSection(this, Body) };

        public MailMerge MailMerge => new MailMerge(this);

        public void OpenReadOnly(string fileName, FormatType formatType)
        {
            using var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var stream = new MemoryStream();
            file.CopyTo(stream);
            Open(stream);
        }

        private void Open(MemoryStream stream)
        {
            Close();
            _stream = stream;
            _stream.Position = 0;
            Package = WordprocessingDocument.Open(_stream, true);
        }

        public void Save(string fileName, FormatType formatType)
        {
            using var file = File.Create(fileName);
            Save(file, formatType);
        }

        public void Save(Stream stream, FormatType formatType) => stream.Write(ToBytes());

        private byte[] ToBytes()
        {
            var target = new MemoryStream();
            Package.Clone(target, true).Dispose();
            return target.ToArray();
        }

        public WordDocument Clone()
        {
            var clone = new WordDocument();
            var stream = new MemoryStream();
            stream.Write(ToBytes());
            clone.Open(stream);
            return clone;
        }

        /// <summary>
        /// Appends the other document's body as new sections after this one's, keeping this document's styles.
        /// </summary>
        public void ImportContent(WordDocument document, ImportOptions importOptions)
        {
            var lastSection = Body.GetFirstChild<SectionProperties>();
            if (lastSection != null)
            {
                // The current last section now ends at a paragraph of its own, as Word marks a section break.
                lastSection.Remove();
                Body.AppendChild(new Paragraph(new ParagraphProperties(lastSection)));
            }

            foreach (var element in document.Body.ChildElements)
            {
                var copy = Body.AppendChild(element.CloneNode(true));

                // Pictures come along with their image parts.
                foreach (var blip in copy.Descendants<DocumentFormat.OpenXml.Drawing.Blip>())
                {
                    var source = (ImagePart)document.MainPart.GetPartById(blip.Embed);
                    var target = MainPart.AddImagePart(source.ContentType);
                    using (var stream = source.GetStream())
                    {
                        target.FeedData(stream);
                    }

                    blip.Embed = MainPart.GetIdOfPart(target);
                }
            }
        }

        public TextSelection Find(string given, bool caseSensitive, bool wholeWord)
        {
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var paragraph = Body.Descendants<Paragraph>().FirstOrDefault(p => p.InnerText.Contains(given, comparison));
            return paragraph == null ? null : new TextSelection(new WParagraph(this, paragraph));
        }

        public void Close()
        {
            Package?.Dispose();
            Package = null;
            _stream?.Dispose();
            _stream = null;
        }

        public void Dispose() => Close();
    }

    public enum ImportOptions
    {
        UseDestinationStyles,
    }

    public class TextSelection
    {
        private readonly WParagraph _paragraph;

        internal TextSelection(WParagraph paragraph) => _paragraph = paragraph;

        public WTextRange GetAsOneRange() => new WTextRange(_paragraph);
    }

    /// <summary>
    /// Fills MERGEFIELD fields (simple and complex) of the body, headers and footers. A MERGEFIELD whose name isn't given
    /// is removed, as DocIO does by default (ClearFields), so it prints blank.
    /// </summary>
    public class MailMerge
    {
        private readonly WordDocument _document;

        internal MailMerge(WordDocument document) => _document = document;

        public void Execute(string[] fieldNames, string[] fieldValues)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i < fieldNames.Length; i++)
            {
                values[fieldNames[i]] = fieldValues[i] ?? string.Empty;
            }

            var roots = new List<OpenXmlElement> { _document.MainPart.Document };
            roots.AddRange(_document.MainPart.HeaderParts.Select(p => (OpenXmlElement)p.Header));
            roots.AddRange(_document.MainPart.FooterParts.Select(p => (OpenXmlElement)p.Footer));
            foreach (var root in roots)
            {
                foreach (var field in root.Descendants<SimpleField>().ToList())
                {
                    var name = FieldName(field.Instruction?.Value);
                    if (values.TryGetValue(name, out var value))
                    {
                        var properties = field.Descendants<RunProperties>().FirstOrDefault();
                        field.InsertBeforeSelf(ValueRun(value, properties));
                    }

                    if (name.Length > 0)
                    {
                        field.Remove();
                    }
                }

                foreach (var paragraph in root.Descendants<Paragraph>().ToList())
                {
                    MergeComplexFields(paragraph, values);
                }
            }
        }

        private static void MergeComplexFields(Paragraph paragraph, Dictionary<string, string> values)
        {
            var runs = paragraph.Elements<Run>().ToList();
            for (int i = 0; i < runs.Count; i++)
            {
                if (runs[i].GetFirstChild<FieldChar>()?.FieldCharType?.Value != FieldCharValues.Begin)
                {
                    continue;
                }

                int end = runs.FindIndex(i, r => r.GetFirstChild<FieldChar>()?.FieldCharType?.Value == FieldCharValues.End);
                if (end < 0)
                {
                    return;
                }

                var fieldRuns = runs.GetRange(i, end - i + 1);
                var instruction = string.Concat(fieldRuns.SelectMany(r => r.Elements<FieldCode>()).Select(c => c.Text));
                var name = FieldName(instruction);
                if (values.TryGetValue(name, out var value))
                {
                    var properties = fieldRuns.Select(r => r.RunProperties).FirstOrDefault(p => p != null);
                    runs[i].InsertBeforeSelf(ValueRun(value, properties));
                }

                if (name.Length > 0)
                {
                    fieldRuns.ForEach(r => r.Remove());
                }

                i = end;
            }
        }

        private static string FieldName(string instruction)
        {
            var parts = (instruction ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 1 && parts[0].Equals("MERGEFIELD", StringComparison.OrdinalIgnoreCase)
                ? parts[1].Trim('"')
                : string.Empty;
        }

        private static Run ValueRun(string value, RunProperties properties)
        {
            var run = new Run();
            if (properties != null)
            {
                run.AppendChild(properties.CloneNode(true));
            }

            var lines = value.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    run.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Break());
                }

                run.AppendChild(new Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }

            return run;
        }
    }
}
