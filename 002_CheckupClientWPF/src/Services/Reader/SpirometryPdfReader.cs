/*
 * Loads a spirometry PDF into a Syncfusion PdfDocumentView, parses five numeric results from the
 * first page's text, renders that page to a frozen bitmap, and crops a region of it into both a
 * bitmap and PNG bytes. LoadPDF drives the sequence: unload any earlier document, zero the values,
 * load, extract text, render, then crop with the Old coordinates. ReCropImage can be called
 * afterwards to crop FullImage again without reloading, but only once LoadPDF has set FullImage.
 * Crop coordinates are scaled by the monitor DPI read once in the constructor.
 */
using Checkup.Client.Core.Services;
using Checkup.Client.Core.ViewModels.Operations;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using Syncfusion.Windows.PdfViewer;
using Syncfusion.Pdf.Parsing;

namespace Checkup.Client.WPF.Services.Reader
{
    public class SpirometryPdfReader : ISpirometryPdfReader, IDisposable
    {
        private PdfDocumentView _pdfDocumentView;
        private readonly float _monitorDpiX;
        private readonly float _monitorDpiY;
        private bool _isLoad;

        public dynamic FullImage { get; private set; }
        public object CroppedImage { get; private set; }
        public byte[] PNGData { get; private set; }

        public double FVC { get; private set; }
        public double FEV1 { get; private set; }
        public double FEV1_FVC { get; private set; }
        public double PEF { get; private set; }
        public double FEF25_75 { get; private set; }
        public bool IsSuccess { get; private set; }

        public SpirometryPdfReader()
        {
            _pdfDocumentView = new PdfDocumentView();
            // A Graphics for the desktop handle (IntPtr.Zero) reports the screen DPI, which
            // cropImage later divides by 96 to get a scale factor.
            using var g = Graphics.FromHwnd(IntPtr.Zero);
            _monitorDpiX = g.DpiX;
            _monitorDpiY = g.DpiY;
        }

        public void LoadPDF(string filename)
        {
            // Unload is only attempted after an earlier successful Load; a NullReferenceException
            // from it is ignored so the new file still loads.
            if (_isLoad)
            {
                try
                {
                    _pdfDocumentView.Unload(true);
                }
                catch (NullReferenceException) { }
            }

            // Zeroing first means a failed parse leaves zeros instead of the previous file's
            // results.
            FVC = 0;
            FEV1 = 0;
            FEF25_75 = 0;
            PEF = 0;
            FEV1_FVC = 0;


            _pdfDocumentView.Load(filename);
            _isLoad = true;

            // ExtractImage must run before ReCropImage, because cropping reads FullImage.
            ExtractText();
            ExtractImage();
            ReCropImage(SpirometryCropMode.Old);
        }

        private byte[] SaveImageToByteArray(BitmapSource image)
        {
            using var stream = new MemoryStream();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            encoder.Save(stream);
            stream.Seek(0, SeekOrigin.Begin);
            return stream.ToArray();
        }

        private void ExtractImage()
        {
            // Only page 0 is rendered; freezing makes the bitmap immutable so it can be shared
            // across threads.
            var image = _pdfDocumentView.ExportAsImage(0);
            image.Freeze();
            FullImage = image;
        }

        private void cropImage(double x, double y, double width, double height)
        {
            // Each factor is the DPI scale times the bitmap's pixels per unit; e.g. at 144 DPI
            // with PixelHeight 2200 and Height 1100, the factor is 1.5 × 2 = 3, so x = 40 becomes
            // 120 pixels.
            double fullImageWidthDpiScaled = (_monitorDpiX / 96f) * FullImage.PixelHeight / FullImage.Height;
            double fullImageHeightDpiScaled = (_monitorDpiY / 96f) * FullImage.PixelWidth / FullImage.Width;

            var rect = new Int32Rect(
                (int)(x * fullImageWidthDpiScaled),
                (int)(y * fullImageHeightDpiScaled),
                (int)(width * fullImageWidthDpiScaled),
                (int)(height * fullImageHeightDpiScaled)
                );

            var croppedImage = new CroppedBitmap(FullImage, rect);
            croppedImage.Freeze();

            CroppedImage = croppedImage;
            PNGData = SaveImageToByteArray(croppedImage);
        }

        /// <summary>
        /// x, y, width and height are used only in Custom mode. New is Old moved 72 units down.
        /// </summary>
        public void ReCropImage(SpirometryCropMode Mode, double x = 40, double y = 250, double width = 720, double height = 320)
        {
            // Old and New ignore the optional arguments; an unknown mode returns and leaves
            // CroppedImage and PNGData unchanged.
            switch (Mode)
            {

                case SpirometryCropMode.Old:
                    cropImage(40, 250, 720, 320); break;
                case SpirometryCropMode.New:
                    cropImage(40, 322, 720, 320); break;
                case SpirometryCropMode.Custom:
                    cropImage(x, y, width, height); break;
                default:
                    return;
            }
        }

        private void ExtractText()
        {
            _pdfDocumentView.ExtractText(0, out var textLines);

            // Lines are joined with CRLF so the regex's [\r\n]+ separators can match between them.
            string text = string.Join("\r\n", textLines.Select(t => t.Text));

            // The ordinal, case-sensitive search skips everything before the first "z score"; if
            // it is absent, the whole text is searched.
            var start = text.IndexOf("z score", StringComparison.Ordinal);
            if (start >= 0)
                text = text.Substring(start);

            var match = pattern.Match(text);

            if (match.Success)
            {
                IsSuccess = true;
                // double.Parse uses the current culture's number format.
                FVC = double.Parse(match.Groups["FVC"].Value);
                FEV1 = double.Parse(match.Groups["FEV1"].Value);
                FEV1_FVC = double.Parse(match.Groups["FEV1_FVC"].Value);
                PEF = double.Parse(match.Groups["PEF"].Value);
                FEF25_75 = double.Parse(match.Groups["FEF25_75"].Value);
            } else
            {
                IsSuccess = false;
            }
        }

        /// <summary>
        /// After the "z score" line, each group takes the leading number of one of the next five
        /// lines, and .* skips the rest of that line; e.g. "z score\r\n4.12 a\r\n3.30 b..." gives
        /// FVC 4.12 and FEV1 3.30. Matching times out after three seconds.
        /// </summary>
        private static Regex pattern = new Regex(
        @"z score[\r\n]+(?<FVC>\d+\.*\d*).*[\r\n]+(?<FEV1>\d+\.*\d*).*[\r\n]+(?<FEV1_FVC>\d+\.*\d*).*[\r\n]+(?<PEF>\d+\.*\d*).*[\r\n]+(?<FEF25_75>\d+\.*\d*)",
        RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled, TimeSpan.FromSeconds(3));

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_isLoad)
                {
                    try
                    {
                        _pdfDocumentView.Unload(true);
                    }
                    catch (NullReferenceException) { }
                }

                // The view is set to null here, so calling LoadPDF after Dispose would throw.
                _pdfDocumentView = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
