/*
 * Contract for a disposable reader that loads a spirometry PDF, exposes images, PNG bytes and
 * measured values, and reports the outcome through IsSuccess.
 */
using Checkup.Client.Core.ViewModels.Operations;
using System;

namespace Checkup.Client.Core.Services
{    
    /// <summary>
    /// Helper to load and work with PDF documents.
    /// </summary>
    public interface ISpirometryPdfReader : IDisposable
    {
        /// <summary>
        /// Typed as object, so the contract references no imaging library type.
        /// </summary>
        object FullImage { get; }
        object CroppedImage { get; }
        byte[] PNGData { get;  }
        double FVC { get; }
        double FEV1 { get; }
        double FEV1_FVC { get; }
        double PEF { get; }
        double FEF25_75 { get; }
        bool IsSuccess { get; }

        /// <summary>
        /// When only a SpirometryCropMode is passed, the rectangle defaults to x 40, y 250, width
        /// 720 and height 320.
        /// </summary>
        void ReCropImage(SpirometryCropMode Mode, double x = 40, double y = 250, double width = 720, double height = 320);
        void LoadPDF(string filename);       
    }
}
