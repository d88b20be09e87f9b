/*
 * Base for Word generators: holds a template path and a Syncfusion WordDocument created empty at
 * construction, which Dispose releases.
 */
using System;
using Syncfusion.DocIO.DLS;

namespace Checkup.Client.WPF.Services.Generators
{
    public abstract class WordGeneratorBase
    {
        protected string TemplatePath;
        
        protected WordDocument WordDocument;

        protected WordGeneratorBase(string templatePath)
        {
            this.TemplatePath = templatePath;
            // The document starts empty; this constructor only stores TemplatePath and does not
            // load it.
            this.WordDocument = new WordDocument();
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // The public Dispose passes true, which releases the document.
            if (disposing)
            {
                this.WordDocument.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
