/*
 * Imports an xlsx sheet of checkup results into a list of ParticipantModel, and exports that list
 * to Excel or to a Word booklet. ReadExcel finds the header row from a marker cell in "Sheet1". It
 * matches header texts against ColumnName attributes on the members of ParticipantModel's
 * "Data"-suffixed properties, after normalising both sides. It then turns each later row into
 * typed values by reflection and interprets the result. The column table is shared state and is
 * rebuilt for each file. Booklet export runs on a worker task and reports progress to the Progress
 * property once per second.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Checkup.Client.Core.Services;
using Checkup.Client.WPF.Services.Generators.Checkup;
using Checkup.Core.Models.Csv;
using Checkup.Core.Models.Excel;
using DynamicData.Binding;
using Microsoft.Win32;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using Syncfusion.XlsIO;
using static Checkup.Core.Interpretator.CheckupsInterpretators;

namespace Checkup.Client.WPF.ViewModels.Checkups
{
    public class CheckupManagementViewModel : ReactiveObject, IActivatableViewModel
    {
        /// <summary>
        /// Used after Trim and ToLowerInvariant so header texts and attribute names compare
        /// loosely. For example, " WBC  Count" and "wbc count" both become "wbccount".
        /// </summary>
        private static readonly Regex
            replaceWhitespaceRegex = new Regex("\\s+", RegexOptions.Compiled);

        private CheckUpBookletGenerator _bookletGenerator;
        private INavigationService _nav;
        private CheckupExcelGenerator _excelGenerator;

        /// <summary>
        /// A (done, total) pair, set only while ExportBooklets is running.
        /// </summary>
        [ObservableAsProperty] public (double done, double total) Progress { get; }
        
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        /// <summary>
        /// Maps each normalised column name to the header cell found for it; keys are built again
        /// and values are filled for each file.
        /// </summary>
        Dictionary<string, IRange> _colunmRowDictionary = new Dictionary<string, IRange>();
        /// <summary>
        /// Cleared at the start of every ReadExcel. Both save commands export whatever it holds,
        /// which is empty if no file has been read.
        /// </summary>
        public ObservableCollectionExtended<ParticipantModel> Participants = new ObservableCollectionExtended<ParticipantModel>();


        public CheckupManagementViewModel()
        {
            _nav = Locator.Current.GetService<INavigationService>();
            // Every file is matched against the same column names.
            GetColumnNameKeys();
            _bookletGenerator = new CheckUpBookletGenerator();
            _excelGenerator = new CheckupExcelGenerator();
            this.OpenExcelCommand = ReactiveUI.ReactiveCommand.Create(this.OpenExcel);
            this.SaveExcelCommand = ReactiveUI.ReactiveCommand.Create(this.SaveExcel);
            // The command's bool output is the navigation service's result.
            this.OpenHNAvailabilityCheckCommand =
                ReactiveCommand.Create<bool>(() => _nav.Navigate(PageList.HNAvailabilityCheck));
            // The save dialog opens on the UI thread; Task.Run then moves booklet generation off
            // it so progress updates can still reach the view.
            this.ExportWordCommand = ReactiveCommand.CreateFromTask(ct => this.SaveWord(ct));
        }

        public ReactiveCommand<Unit, bool> OpenHNAvailabilityCheckCommand { get; set; }

        public ReactiveCommand<Unit, Unit> OpenExcelCommand { get; set; }
        public ReactiveCommand<Unit, Unit> SaveExcelCommand { get; set; }
        public ReactiveCommand<Unit, Unit> ExportWordCommand { get; set; }

        private void OpenExcel()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "Microsoft Excel file (*.xlsx)|*.xlsx;",
                DefaultExt = "xlsx"
            };
            // Cancelling the dialog leaves the current Participants untouched.
            if (openFileDialog.ShowDialog() == true)
            {
                ReadExcel(openFileDialog.FileName);
            }
        }

        private void SaveExcel()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "Microsoft Excel file (*.xlsx)|*.xlsx;",
                DefaultExt = "xlsx"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                // Writes the current list, even when it is empty.
                _excelGenerator.Generate(Participants, saveFileDialog.FileName);
            }
        }
        
        private Task SaveWord(System.Threading.CancellationToken ct)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "Microsoft Words file (*.docx)|*.docx;",
                DefaultExt = "docx"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                var fileName = saveFileDialog.FileName;
                // The file name is read here, on the UI thread, before the work moves off it. The
                // token only stops the task from starting: ExportBooklets does not receive it, so
                // an export that has begun runs to the end.
                return Task.Run(() => ExportBooklets(Participants, fileName), ct);
            }
            // A cancelled dialog completes the command at once without exporting.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Scans each ParticipantModel property whose name ends in "Data" for members marked with
        /// ColumnNameAttribute. It adds each normalised name with a null cell, where null means
        /// "not yet found in a header". TryAdd keeps one entry when two groups share a column name.
        /// </summary>
        void GetColumnNameKeys()
        {
            foreach (var property in typeof(ParticipantModel).GetProperties().Where(p => p.Name.EndsWith("Data")))
            {
                foreach (var prop in property.PropertyType.GetProperties())
                {
                    var att = prop.GetCustomAttribute<ColumnNameAttribute>();
                    if (att != null)
                    {
                        var columnKeys = replaceWhitespaceRegex.Replace(att.ColumnName.Trim().ToLowerInvariant(), "");
                        _colunmRowDictionary.TryAdd(columnKeys, null);
                    }
                }
            }
        }

        void ExportBooklets(IEnumerable<ParticipantModel> participants, string outputDOCXPath)
        {
            using var progressSubject = new Subject<(double, double)>();
            // Sample passes on at most the latest pair each second, so a fast generator does not
            // flood the UI. ObserveOn moves those updates to the main thread. Both are disposed
            // when this method returns, which ends this export's Progress binding.
            using var progress = progressSubject.Sample(TimeSpan.FromSeconds(1)).ObserveOn(RxApp.MainThreadScheduler)
                                           .ToPropertyEx(this, vm => vm.Progress);
            _bookletGenerator.MultiParticipants(participants, outputDOCXPath, progressSubject);
        }

        /// <summary>
        /// Reads the given workbook and replaces Participants with one model per data row.
        /// </summary>
        void ReadExcel(string filePath)
        {
            //Clear data
            Participants.Clear();
            // Every file starts from the full key set with no header cells.
            _colunmRowDictionary.Clear();
            GetColumnNameKeys();
            // Instantiate the spreadsheet creation engine.
            using ExcelEngine excelEngine = new ExcelEngine();
            excelEngine.Excel.DefaultVersion = ExcelVersion.Xlsx;
            using FileStream readStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var excelDoc = excelEngine.Excel.Workbooks.Open(readStream);
            var sheet = excelDoc.Worksheets["Sheet1"];
            // The header row is located by this marker text, not by a fixed row number, so the
            // table may start anywhere on the sheet.
            var headerStartRange = sheet.FindFirst("ลำดับ", ExcelFindType.Text);

            // Spans the marker row and the row below it as whole rows. A two-line header therefore
            // matches on either line.
            var headerRanges = sheet.Range[headerStartRange.Row, headerStartRange.Column,
                                           headerStartRange.Row + 1,
                                           headerStartRange.Column].EntireRow;
            foreach (var range in headerRanges.EntireRow)
            {
                if (!string.IsNullOrWhiteSpace(range.Text))
                {
                    var columnKeys = replaceWhitespaceRegex.Replace(range.Text.Trim().ToLowerInvariant(), "");
                    if (_colunmRowDictionary.ContainsKey(columnKeys))
                    {
                        // If several header cells normalise to the same key, the one enumerated
                        // last wins.
                        _colunmRowDictionary[columnKeys] = range;
                    }
                }
            }

            // Columns that were not found in the header are dropped. The row loop below then reads
            // only cells that exist in this file.
            foreach (var item in _colunmRowDictionary)
            {
                if (item.Value is null)
                {
                    _colunmRowDictionary.Remove(item.Key);
                }
            }


            // Data is read from the bottom header row onward to the end of sheet.Rows. Each row's
            // cells are addressed through row.Row, its own row number.
            for (int i = headerRanges.LastRow; i < sheet.Rows.Length; i++)
            {
                var row = sheet.Rows[i];
                // Holds one row's trimmed cell values, keyed by normalised column name.
                Dictionary<string, string> participantRecord = new Dictionary<string, string>();
                foreach (var col in _colunmRowDictionary)
                {
                    var header = col.Value;
                    participantRecord.TryAdd(col.Key, sheet.Range[row.Row, header.Column].Value.Trim());
                }

                {
                    var participant = new ParticipantModel();
                    //Get property 
                    foreach (var property in participant.Where(p => p.Name.EndsWith("Data")))
                    {
                        foreach (var prop in property.PropertyType.GetProperties())
                        {
                            var att = prop.GetCustomAttribute<ColumnNameAttribute>();
                            if (att != null)
                            {
                                var columnKeys = replaceWhitespaceRegex.Replace(att.ColumnName.Trim().ToLowerInvariant(),
                                                                                "");
                                //Get record data
                                if (participantRecord.ContainsKey(columnKeys))
                                {
                                    // A group object is created only when at least one of its
                                    // columns exists in the file. Groups with no columns stay
                                    // null.
                                    if (participant[property.Name] == null)
                                    {
                                        participant[property.Name] =
                                            System.Activator.CreateInstance(property.PropertyType);
                                    }

                                    var member = (IIndexableModel)participant[property.Name];
                                    var record = participantRecord[columnKeys];
                                    // AllowDecimalPoint with the invariant culture accepts "12.5"
                                    // but rejects "-1", "1,200" and blank cells. Those leave the
                                    // property unset rather than zero.
                                    if (prop.PropertyType == typeof(DoubleData) && double.TryParse(record, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var resultDouble))
                                    {
                                        // This compares the raw attribute name, not the normalised
                                        // key, so the case must match exactly. A cell reading 7.5
                                        // is stored as 7500.
                                        if (att.ColumnName == "WBC Count" || att.ColumnName == "Platelet count")
                                        {
                                            resultDouble *= 1000;
                                        }
                                        // DoubleData is built through its constructor that takes a
                                        // double.
                                        member[prop.Name] = System.Activator.CreateInstance(prop.PropertyType, resultDouble);
                                    }

                                    // Blank cells leave StringData unset, so earlier or default
                                    // values stay.
                                    if (prop.PropertyType == typeof(StringData) && !string.IsNullOrWhiteSpace(record))
                                    {
                                        member[prop.Name] = System.Activator.CreateInstance(prop.PropertyType, record);
                                    }

                                    if (prop.PropertyType == typeof(string) && !string.IsNullOrWhiteSpace(record))
                                    {
                                        member[prop.Name] = record;
                                    }

                                    // No blank check is needed here, because TryParse fails on
                                    // empty text and leaves the member unset.
                                    if (prop.PropertyType == typeof(double) || prop.PropertyType == typeof(double?))
                                    {
                                        if (double.TryParse(record, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture,
                                                            out var dValue))
                                        {
                                            member[prop.Name] = dValue;
                                        }
                                    }

                                    // Whole numbers (row number, HN) parse as plain digits only.
                                    if (prop.PropertyType == typeof(int) && int.TryParse(record, NumberStyles.None, CultureInfo.InvariantCulture, out var iValue))
                                    {
                                        member[prop.Name] = iValue;
                                    }
                                }
                            }
                        }
                    }

                    //result parse from data
                    InterpretResult(participant);
                    Participants.Add(participant);
                }
            }
        }

        /// <summary>
        /// Interpretator2 comes from the static import of CheckupsInterpretators.
        /// </summary>
        private void InterpretResult(ParticipantModel participant)
        {
            participant.Interpretator2();
        }

       
    }
}
