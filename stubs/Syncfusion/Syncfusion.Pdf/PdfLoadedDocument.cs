// Stand-in for Syncfusion.Pdf.Parsing (Syncfusion Pdf is not served): a loaded PDF and the text lines of a page,
// handing on to PdfPig. A line is the words that share a baseline, left to right; lines run from the top down.
using UglyToad.PdfPig;

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : IDisposable
    {
        private readonly PdfDocument _document;

        public PdfLoadedDocument(string fileName)
        {
            _document = PdfDocument.Open(File.ReadAllBytes(fileName));
        }

        /// <summary>Returns the page's text, one line a row, and its lines.</summary>
        public string ExtractText(int pageIndex, out TextLineCollection textLines)
        {
            textLines = new TextLineCollection();
            var words = _document.GetPage(pageIndex + 1).GetWords()
                .OrderByDescending(w => w.BoundingBox.Bottom)
                .ThenBy(w => w.BoundingBox.Left);
            foreach (var word in words)
            {
                var line = textLines.LastOrDefault();
                if (line == null || Math.Abs(line.Baseline - word.BoundingBox.Bottom) > word.BoundingBox.Height / 2)
                {
                    line = new TextLine { Baseline = word.BoundingBox.Bottom };
                    textLines.Add(line);
                }

                line.Words.Add(word);
            }

            foreach (var line in textLines)
            {
                line.Text = string.Join(" ", line.Words.OrderBy(w => w.BoundingBox.Left).Select(w => w.Text));
            }

            return string.Join(Environment.NewLine, textLines.Select(l => l.Text));
        }

        public void Close() => _document.Dispose();

        public void Dispose() => Close();
    }

    public class TextLineCollection : List<TextLine>
    {
    }

    public class TextLine
    {
        internal double Baseline;
        internal readonly List<UglyToad.PdfPig.Content.Word> Words = new List<UglyToad.PdfPig.Content.Word>();

        public string Text { get; internal set; }
    }
}
