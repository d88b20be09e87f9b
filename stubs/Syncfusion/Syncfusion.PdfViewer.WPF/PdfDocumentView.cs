// Stand-in for Syncfusion.Windows.PdfViewer.PdfDocumentView (the Syncfusion WPF PDF viewer is not served): load a
// PDF, read the text lines of a page (the Pdf parsing stand-in, PdfPig) and export a page as an image (PDFtoImage,
// PDFium, at 96 dpi as WPF measures).
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Windows.PdfViewer
{
    public class PdfDocumentView : Control
    {
        private byte[] _pdf;
        private PdfLoadedDocument _document;

        public void Load(string filePath)
        {
            _pdf = File.ReadAllBytes(filePath);
            _document = new PdfLoadedDocument(filePath);
        }

        public void Unload(bool forceDispose)
        {
            _document.Dispose();
            _document = null;
            _pdf = null;
        }

        public string ExtractText(int pageIndex, out TextLineCollection textLines)
            => _document.ExtractText(pageIndex, out textLines);

        public BitmapSource ExportAsImage(int pageIndex)
        {
            using var png = new MemoryStream();
            PDFtoImage.Conversion.SavePng(png, _pdf, pageIndex, options: new PDFtoImage.RenderOptions(Dpi: 96));
            png.Position = 0;
            return BitmapFrame.Create(png, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }
}
