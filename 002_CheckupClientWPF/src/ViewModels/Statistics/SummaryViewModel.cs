/*
 * The WPF side of the summary screen. It provides an xlsx save dialog and an export command that
 * writes the base class's filtered candidates to an Excel report through SummaryExcelGenerator.
 */
using System.Reactive;
using System.Runtime.CompilerServices;
using Checkup.Client.Core.ViewModels;
using Checkup.Client.Core.ViewModels.Statistics;
using Checkup.Client.WPF.Services.Generators.Statistic;
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Models;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Win32;
using Splat;
using Syncfusion.XlsIO;

namespace Checkup.Client.WPF.ViewModels.Statistics
{
    public class SummaryViewModel : SummaryViewModelCore
    {
        public SummaryViewModel() : base()
        {
            this.ExportSummaryCommand = ReactiveUI.ReactiveCommand.CreateFromTask(async () =>
            {
                var saveAs = this.SaveFileDialogDelegate("Report");
                // A cancelled dialog returns null, and nothing is written.
                if (saveAs != null)
                {
                    // The generator is disposed as soon as the report has been written.
                    using var generator = new SummaryExcelGenerator();
                    generator.GenerateSummary(this._filteredCandidates.Items, saveAs);
                }
            });
        }

        public sealed override ReactiveUI.ReactiveCommand<Unit, Unit> ExportSummaryCommand { get; protected set; }

        /// <summary>
        /// Returns the chosen path, or null if the user cancels. The suggested name appears as the
        /// file name, with xlsx added when no extension is typed.
        /// </summary>
        protected override string? SaveFileDialogDelegate(string suggestedFilename)
        {
            var saveFileDialog = new SaveFileDialog()
            {
                Filter = "Microsoft Excel file (*.xlsx)|*.xlsx;",
                FileName = suggestedFilename,
                DefaultExt = "xlsx"
            };
            var dialog = saveFileDialog.ShowDialog();
            if (dialog == true)
            {
                return saveFileDialog.FileName;
            }

            return null;
        }
    }
}
