using System;

using Syncfusion.XlsIO;

namespace Checkup.Client.WPF.Services.Generators
{
    /// <summary>
    ///     Base class for XLSIO(Excel) based report generator.
    /// </summary>
    public abstract class ExcelGeneratorBase : IDisposable
    {
        /// <summary>
        ///     Store the template path.
        /// </summary>
        protected string TemplatePath;

        /// <summary>
        ///     Instance of ExcelEngine.
        /// </summary>
        protected ExcelEngine ExcelEngine;

        /// <summary>
        ///     Instance of IWorkbook.
        /// </summary>
        protected IWorkbook Workbook;

        /// <summary>
        ///     Creates instance for ExcelGeneratorBase.
        /// </summary>
        /// <param name="templatePath">Template path of the report.</param>
        protected ExcelGeneratorBase(string templatePath)
        {
            // Only the path is stored; the template is not opened here.
            TemplatePath = templatePath;

            // Workbooks created through this engine default to the xlsx format.
            ExcelEngine = new ExcelEngine
            {
                Excel =
                {
                    DefaultVersion = ExcelVersion.Xlsx,
                }
            };
        }

        /// <summary>
        ///     Used to free the unmanaged and managed resources. 
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the engine is disposed here, and only when called from Dispose().
                ExcelEngine.Dispose();
            }
        }

        /// <inheritdoc cref="IDisposable.Dispose()"/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
