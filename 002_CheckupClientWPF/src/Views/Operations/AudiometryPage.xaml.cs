/*
 * Code-behind for the audiometry page. It connects AudiometryViewModel to the XAML controls while
 * the view is active. Left- and right-ear thresholds at 500 to 8000 Hz are bound two-way to text
 * fields, and any conflicting value is shown as under-text beneath each field. Two comparison
 * tables, OSHA and NIOSH, show the selected previous test, the current values and the deltas,
 * colored by AtLeast10 or AtLeast15. A Syncfusion chart draws the current ears and, when a
 * previous test is selected, the previous ears. Every binding and subscription is created inside
 * WhenActivated and released through the cleanup disposable.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Usercontrols.Buttons;
using Checkup.Core.Models.Graph;
using Checkup.Core.Models.Operations.Audiogram;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;
using Checkup.Core.Entities.Operations.Informations;
using System.Linq;
using System.Windows;
using Checkup.Core.Helper;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Interaction logic for AudiometryPage.xaml
    /// </summary>
    public partial class AudiometryPage : AudiometryPageView
    {
        protected override TextBlock ErrorMessageBase => ErrorMessage;
        protected override Usercontrols.PageHeader PageHeaderBase => PageHeader;
        protected override Usercontrols.PersonalInfo PersonalInfoBase => PersonalInfo;

        /// <summary>
        /// Builds the page and attaches the view model before activation. The bindings and the
        /// chart series set up in WhenActivated read ViewModel directly, so it must already be
        /// assigned by then.
        /// </summary>
        public AudiometryPage()
        {
            // Must run first, because every following statement touches elements it creates
            // (FrequenciesAxis, ConclusionControl, AudiogramGraph and the text fields).
            InitializeComponent();
            #region init axis labels
            // The frequency axis is not linear in Hz. 500, 1000 and 2000 sit one unit apart, but
            // 2000 to 8000 is packed into half-unit steps, so 3000 is at 4.5 and 6000 at 5.5.
            // ObservablePoint.X values must use this same scale or points will land under the wrong
            // label.
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(2.0, "500"));
            // Labels with empty text at 2.5 and 3.5 add axis positions between 500, 1000 and 2000
            // that print no frequency.
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(2.5, ""));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(3.0, "1000"));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(3.5, ""));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(4.0, "2000"));
            // From 2000 upward the labels advance by 0.5 per entry: 2000 at 4.0, 3000 at 4.5, 4000
            // at 5.0, 6000 at 5.5 and 8000 at 6.0, the last label.
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(4.5, "3000"));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(5.0, "4000"));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(5.5, "6000"));
            FrequenciesAxis.CustomLabels.Add(new ChartAxisLabel(6.0, "8000"));
            #endregion
            // Assigned here rather than inside WhenActivated, so the activation block below can
            // read ViewModel.LeftEarPoints and the other collections as soon as it runs.
            ViewModel = new AudiometryViewModel();
            // Fixed string arrays are handed to the conclusion control's list properties. The text
            // the control edits is bound two-way to CurrentEntity.Conclusion and
            // CurrentEntity.Suggestion further down.
            ConclusionControl.ConclusionList = new string[] { "สมรรถภาพการได้ยินเหมาะสมกับงาน", "สมรรถภาพการได้ยินปกติ" };
            ConclusionControl.SuggestionList = new string[] { "ควรหลีกเลี่ยงการสัมผัสเสียงดัง เสียงกระแทก หรือเสียงความถี่สูง" };
            // This block runs on each activation of the view. Every binding and subscription is
            // added to cleanup, so deactivation disposes it and a later activation starts with no
            // stale bindings stacked on top.
            this.WhenActivated(cleanup =>
            {
                #region Commands
                // Connects the stop-comparison button to the view-model command. Any change that
                // command makes to SelectedPreviousAudiometry is picked up by the subscription
                // further down, which removes or adds the previous-test series and shows or hides
                // the comparison panels.
                this.BindCommand(ViewModel, vm => vm.ClearSelectedPreviousAudiometry, v => v.StopComparisonButton)
                .DisposeWith(cleanup);
                // One-way only, because the header consumes the command and never writes one back.
                // Delete goes through PageHeaderBase and Save through PageHeader, and both reach
                // the same control.
                this.OneWayBind(ViewModel, vm => vm.DeleteCommand, v => v.PageHeaderBase.DeleteButtonCommand)
                    .DisposeWith(cleanup);
                #endregion
                #region Header Information
                // Header information flows one way from the view model into the combined health
                // and occupational info control.
                this.OneWayBind(ViewModel, vm => vm.CurrentOccupationalInformation, v => v.HealthAndOccupationalInfo.OccupationalInformation)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentPersonalInformation, v => v.HealthAndOccupationalInfo.PersonalInformation)
                    .DisposeWith(cleanup);
                // Save command for the page header. Its CanExecute state, if any, comes from the
                // view model.
                this.OneWayBind(ViewModel, vm => vm.SaveCommand, v => v.PageHeader.SaveButtonCommand)
                    .DisposeWith(cleanup);
                #endregion
                #region Audiometry Data Bind
                // The list of earlier tests fills the selector. The two-way SelectedItem binding
                // below pushes the user's pick back as SelectedPreviousAudiometry, and that value
                // drives every "Old" column and the previous-ear chart series.
                this.OneWayBind(ViewModel, vm => vm.PreviousAudiometry, v => v.PreviousAudiometrySelector.ItemsSource)
                    .DisposeWith(cleanup);
                // Two-way, so a selection made in code on the view model also shows in the
                // selector.
                this.Bind(ViewModel, vm => vm.SelectedPreviousAudiometry, v => v.PreviousAudiometrySelector.SelectedItem)
                    .DisposeWith(cleanup);
                // In ReactiveUI's Bind, the first converter maps model to text and the second maps
                // text back to the model. Ear resting therefore goes through IgnoreNonInt on the
                // way in, while every threshold field below uses IgnoreNonDouble.
                this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.EarResting, v => v.EarResting.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonInt)
                    .DisposeWith(cleanup);
                // The conflicting value is shown as under-text beneath the editable field. It is
                // one-way, so typing in the field never changes ConflictedPersonalInformation.
                this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.EarResting, v => v.EarResting.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                // Row 5
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_500, v => v.L5.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Field names drop the last two digits of the frequency: L5 is L_500, L10 is
                // L_1000 and L20 is L_2000. The right ear follows the same pattern with R.
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_1000, v => v.L10.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_2000, v => v.L20.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Each editable threshold has a matching ConflictedEntity value rendered one-way
                // as under-text, so the user sees both numbers side by side.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_500, v => v.L5.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_1000, v => v.L10.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_2000, v => v.L20.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                // R4
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_3000, v => v.L30.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Second row of the left ear: L30, L40, L60 and L80 map to 3000, 4000, 6000 and
                // 8000 with the same two-way converters.
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_4000, v => v.L40.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_6000, v => v.L60.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.L_8000, v => v.L80.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Conflicted values for the second left-ear row, shown only as under-text.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_3000, v => v.L30.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_4000, v => v.L40.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_6000, v => v.L60.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.L_8000, v => v.L80.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                // Right Ear
                // Row 5
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_500, v => v.R5.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Right-ear fields mirror the left-ear block exactly, binding CurrentEntity.R_* to
                // R5 through R80 with the same converter pair.
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_1000, v => v.R10.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_2000, v => v.R20.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Conflicted right-ear values for the first row, shown as under-text and never
                // written back.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_500, v => v.R5.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_1000, v => v.R10.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_2000, v => v.R20.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                // R4
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_3000, v => v.R30.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Second right-ear row, 3000 to 8000, edited two-way.
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_4000, v => v.R40.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_6000, v => v.R60.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.R_8000, v => v.R80.Text,
                     ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
                    .DisposeWith(cleanup);
                // Conflicted right-ear values for the second row.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_3000, v => v.R30.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_4000, v => v.R40.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_6000, v => v.R60.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.R_8000, v => v.R80.UnderText,
                    ConversionHelperCore.ToString)
                    .DisposeWith(cleanup);
                #endregion
                #region General
                // The suggested conclusion is computed on the view-model side from AudiogramResult
                // and only displayed here. The conclusion the user keeps is the separately bound
                // CurrentEntity.Conclusion.
                this.OneWayBind(ViewModel, vm => vm.AudiogramResult.SuggestedConclusion, v => v.ConclusionControl.SuggestedConclusion)
                    .DisposeWith(cleanup);
                // Two-way, so text chosen or typed in the conclusion control is stored on
                // CurrentEntity.
                this.Bind(ViewModel, vm => vm.CurrentEntity.Conclusion, v => v.ConclusionControl.Conclusion)
                    .DisposeWith(cleanup);
                // Same two-way link for the suggestion text.
                this.Bind(ViewModel, vm => vm.CurrentEntity.Suggestion, v => v.ConclusionControl.Suggestion)
                    .DisposeWith(cleanup);
                // Conflicting conclusion and suggestion values are shown read-only next to the
                // editable ones.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Conclusion, v => v.ConclusionControl.ConflictedConclusion)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Suggestion, v => v.ConclusionControl.ConflictedSuggestion)
                    .DisposeWith(cleanup);
                #endregion
                #region
                #region OSHA
                // Delta
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_2000, v => v.OSHA_Old_L_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // The OSHA table uses only 2000, 3000 and 4000 Hz. These "Old" cells read through
                // SelectedPreviousAudiometry.Audiometry, and when that selection is null the
                // subscription below collapses the whole OSHA panel.
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_3000, v => v.OSHA_Old_L_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_4000, v => v.OSHA_Old_L_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Averages are rounded to two decimals before display: a baseline average of
                // 23.3333 shows as "23.33". ToString uses the current culture for the decimal
                // separator.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Baseline_L_AVG, v => v.OSHA_Old_L_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // These current cells mirror the same CurrentEntity values that are edited in L20,
                // L30 and L40, so typing in the main grid updates this table too.
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_2000, v => v.OSHA_Current_L_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_3000, v => v.OSHA_Current_L_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_4000, v => v.OSHA_Current_L_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Current_L_AVG, v => v.OSHA_Current_L_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Delta values from OSHAResult are shown as text here and colored separately
                // below. Each value is bound twice, once per target property.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_2000, v => v.OSHA_Delta_L_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_3000, v => v.OSHA_Delta_L_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_4000, v => v.OSHA_Delta_L_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // AtLeast10 turns the delta text OrangeRed at 10 or more: a delta of 10 is red and
                // 9.5 stays black.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_2000, v => v.OSHA_Delta_L_2000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_3000, v => v.OSHA_Delta_L_3000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_4000, v => v.OSHA_Delta_L_4000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                // AGE.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_2000, v => v.OSHA_DeltaAge_L_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // DeltaAge values for 2000, 3000 and 4000 are shown as plain text. Their
                // foregrounds follow below with the same 10 threshold.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_3000, v => v.OSHA_DeltaAge_L_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_4000, v => v.OSHA_DeltaAge_L_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // DeltaAge cells are colored by the same inclusive 10 threshold as the plain
                // deltas.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_2000, v => v.OSHA_DeltaAge_L_2000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_3000, v => v.OSHA_DeltaAge_L_3000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_4000, v => v.OSHA_DeltaAge_L_4000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                // AVG
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_AVG, v => v.OSHA_Delta_L_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // The average delta is also colored with AtLeast10, applied to the unrounded
                // value: 9.996 displays as "10" but stays black.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_L_AVG, v => v.OSHA_Delta_L_AVG.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_AVG, v => v.OSHA_DeltaAge_L_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Same treatment for the DeltaAge average: rounded for text, threshold applied to
                // the raw value.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_L_AVG, v => v.OSHA_DeltaAge_L_AVG.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                //R
                // Delta
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_2000, v => v.OSHA_Old_R_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear OSHA block, mirroring the left: old values from the selected previous
                // test.
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_3000, v => v.OSHA_Old_R_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_4000, v => v.OSHA_Old_R_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear baseline average, rounded to two decimals.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Baseline_R_AVG, v => v.OSHA_Old_R_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Current right-ear values, read from the same fields edited in R20, R30 and R40.
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_2000, v => v.OSHA_Current_R_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_3000, v => v.OSHA_Current_R_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_4000, v => v.OSHA_Current_R_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Current_R_AVG, v => v.OSHA_Current_R_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Right-ear deltas as text.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_2000, v => v.OSHA_Delta_R_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_3000, v => v.OSHA_Delta_R_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_4000, v => v.OSHA_Delta_R_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear delta colors, red at 10 or more.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_2000, v => v.OSHA_Delta_R_2000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_3000, v => v.OSHA_Delta_R_3000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_4000, v => v.OSHA_Delta_R_4000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                // AGE.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_2000, v => v.OSHA_DeltaAge_R_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear DeltaAge text.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_3000, v => v.OSHA_DeltaAge_R_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_4000, v => v.OSHA_DeltaAge_R_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear DeltaAge colors with the same threshold.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_2000, v => v.OSHA_DeltaAge_R_2000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_3000, v => v.OSHA_DeltaAge_R_3000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_4000, v => v.OSHA_DeltaAge_R_4000.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                // AVG
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_AVG, v => v.OSHA_Delta_R_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Right-ear delta average color. The threshold is checked on the unrounded value.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.Delta_R_AVG, v => v.OSHA_Delta_R_AVG.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_AVG, v => v.OSHA_DeltaAge_R_AVG.Text,
                 v => Math.Round(v, 2).ToString())
                .DisposeWith(cleanup);
                // Right-ear DeltaAge average color.
                this.OneWayBind(ViewModel, vm => vm.OSHAResult.DeltaAge_R_AVG, v => v.OSHA_DeltaAge_R_AVG.Foreground,
                AtLeast10)
                .DisposeWith(cleanup);
                #endregion
                // Audiogram Graph
                SolidColorBrush tblueBrush = new SolidColorBrush(Color.FromArgb(80, 0, 132, 255));
                // The previous-test brushes use alpha 80 of 255 so those lines look faded next to
                // the opaque current-ear brushes created below. Freezing makes a brush read-only,
                // which lets WPF share it without tracking changes.
                SolidColorBrush tredBrush = new SolidColorBrush(Color.FromArgb(80, 255, 55, 0));
                tblueBrush.Freeze();
                tredBrush.Freeze();
                // Rebuilds the previous-test part of the chart on each change of the selection.
                // The callback is marshalled to the UI thread because it touches chart series and
                // element visibility.
                this.WhenAnyValue(p => p.ViewModel.SelectedPreviousAudiometry)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe((v) =>
                    {
                        // Removes old previous-test series first, so repeated selections never
                        // stack duplicates. The filter matches the substring shared by the two
                        // previous-test labels and absent from the current-ear labels. ToArray
                        // snapshots the matches, so Series is not modified while being enumerated.
                        foreach (var i in AudiogramGraph.Series.Where(s => s.Label.Contains("เดิม")).ToArray())
                        {
                            AudiogramGraph.Series.Remove(i);
                        }
                        // A non-null selection shows both comparison panels and adds two series. A
                        // null selection only hides the panels, and the removal above has already
                        // cleared the old lines.
                        if (v != null)
                        {
                            OSHABorder.Visibility = Visibility.Visible;
                            NIOSHBorder.Visibility = Visibility.Visible;
                            // The previous left ear uses the diamond symbol of the current left
                            // ear, in the translucent blue. Unlike the current-ear series, it does
                            // not set ListenPropertyChange.
                            AudiogramGraph.Series.Add(new LineSeries()
                            {
                                Label = "หูซ้ายเดิม",
                                ItemsSource = ViewModel.PreviousLeftEarPoints,
                                Interior = tblueBrush,
                                AdornmentsInfo = new ChartAdornmentInfo()
                                {
                                    Symbol = ChartSymbol.Diamond,
                                    SymbolStroke = tblueBrush,
                                    SymbolInterior = tblueBrush,
                                    SymbolWidth = 12,
                                    SymbolHeight = 12
                                },
                                EnableAnimation = true,
                                AnimationDuration = TimeSpan.FromSeconds(1),
                                XBindingPath = nameof(ObservablePoint.X),
                                YBindingPath = nameof(ObservablePoint.Y),
                            });
                            // The previous right ear uses the cross symbol of the current right
                            // ear, in the translucent red.
                            AudiogramGraph.Series.Add(new LineSeries()
                            {
                                Label = "หูขวาเดิม",
                                ItemsSource = ViewModel.PreviousRightEarPoints,
                                Interior = tredBrush,
                                AdornmentsInfo = new ChartAdornmentInfo()
                                {
                                    Symbol = ChartSymbol.Cross,
                                    SymbolStroke = tredBrush,
                                    SymbolInterior = tredBrush,
                                    SymbolWidth = 12,
                                    SymbolHeight = 12
                                },
                                EnableAnimation = true,
                                AnimationDuration = TimeSpan.FromSeconds(1),
                                XBindingPath = nameof(ObservablePoint.X),
                                YBindingPath = nameof(ObservablePoint.Y),
                            });
                        }
                        else
                        {
                            // With no previous test selected, both comparison tables are
                            // collapsed, so their "Old" and delta cells are hidden.
                            OSHABorder.Visibility = Visibility.Collapsed;
                            NIOSHBorder.Visibility = Visibility.Collapsed;
                        }
                    })
                    .DisposeWith(cleanup);
                // Null results are filtered out, so the four average fields keep their last text
                // until a result exists. This subscription has no ObserveOn, so it runs on
                // whatever thread raises the change.
                this.WhenAnyValue(p => p.ViewModel.AudiogramResult)
                    .Where(v => v != null)
                    .Subscribe((v) =>
                    {
                        // Averages are rounded to two decimals: 27.5 shows as "27.5" and 31.666 as
                        // "31.67".
                        Left_HighAverage.Text = Math.Round(v.AverageHighFreq_LeftEar, 2).ToString();
                        Left_LowAverage.Text = Math.Round(v.AverageLowFreq_LeftEar, 2).ToString();
                        Right_HighAverage.Text = Math.Round(v.AverageHighFreq_RightEar, 2).ToString();
                        Right_LowAverage.Text = Math.Round(v.AverageLowFreq_RightEar, 2).ToString();
                        // Indicator
                        Left_HighAverage.Foreground = v.NormalHighFreq_LeftEar ? Brushes.Black : Brushes.OrangeRed;
                        Left_LowAverage.Foreground = v.NormalLowFreq_LeftEar ? Brushes.Black : Brushes.OrangeRed;
                        Right_HighAverage.Foreground = v.NormalHighFreq_RightEar ? Brushes.Black : Brushes.OrangeRed;
                        Right_LowAverage.Foreground = v.NormalLowFreq_RightEar ? Brushes.Black : Brushes.OrangeRed;
                    })
                    .DisposeWith(cleanup);
                // Create Current Entity Series
                SolidColorBrush blueBrush = new SolidColorBrush(Color.FromRgb(0, 132, 255));
                // Opaque versions of the same blue and red used for the previous-test lines,
                // frozen for the same reason.
                SolidColorBrush redBrush = new SolidColorBrush(Color.FromRgb(255, 55, 0));
                blueBrush.Freeze();
                redBrush.Freeze();
                AudiogramGraph.Series = new ChartSeriesCollection()
                {
                    new LineSeries()
                    {
                        // Series labels are Thai display text, shown as they stand.
                        Label = "หูซ้าย",
                        ItemsSource = ViewModel.LeftEarPoints,
                        ListenPropertyChange = true,
                        EnableAnimation = true,
                        AnimationDuration = TimeSpan.FromSeconds(1),
                        Interior = blueBrush,
                        XBindingPath = nameof(ObservablePoint.X),
                        YBindingPath = nameof(ObservablePoint.Y),
                        AdornmentsInfo = new ChartAdornmentInfo()
                        {
                            Symbol = ChartSymbol.Diamond,
                            SymbolStroke = blueBrush,
                            SymbolInterior = blueBrush,
                            SymbolWidth = 12,
                            SymbolHeight = 12
                        }
                    },
                    new LineSeries()
                    {
                        Label = "หูขวา",
                        ItemsSource = ViewModel.RightEarPoints,
                        ListenPropertyChange = true,
                        Interior = redBrush,
                        EnableAnimation = true,
                        AnimationDuration = TimeSpan.FromSeconds(1),
                        XBindingPath = nameof(ObservablePoint.X),
                        YBindingPath = nameof(ObservablePoint.Y),
                        AdornmentsInfo = new ChartAdornmentInfo()
                        {
                            Symbol = ChartSymbol.Cross,
                            SymbolStroke = redBrush,
                            SymbolInterior = redBrush,
                            SymbolWidth = 12,
                            SymbolHeight = 12
                        }
                    }
                };
                #endregion
                #region NIOSH
                // The NIOSH table covers six frequencies, 500 through 6000 Hz, and leaves out
                // 8000. Like OSHA, the "Old" cells come from the selected previous test and are
                // hidden when none is selected.
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_500, v => v.NIOSH_Old_L_500.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_1000, v => v.NIOSH_Old_L_1000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_2000, v => v.NIOSH_Old_L_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_3000, v => v.NIOSH_Old_L_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_4000, v => v.NIOSH_Old_L_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.L_6000, v => v.NIOSH_Old_L_6000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Current left-ear values for the NIOSH table, read from the same fields edited in
                // the main grid.
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_500, v => v.NIOSH_Current_L_500.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_1000, v => v.NIOSH_Current_L_1000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_2000, v => v.NIOSH_Current_L_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_3000, v => v.NIOSH_Current_L_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_4000, v => v.NIOSH_Current_L_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.L_6000, v => v.NIOSH_Current_L_6000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // NIOSH deltas for the left ear, shown as text.
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_500, v => v.NIOSH_Delta_L_500.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_1000, v => v.NIOSH_Delta_L_1000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_2000, v => v.NIOSH_Delta_L_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_3000, v => v.NIOSH_Delta_L_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_4000, v => v.NIOSH_Delta_L_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_6000, v => v.NIOSH_Delta_L_6000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // NIOSH uses the higher AtLeast15 threshold, inclusive: a delta of 15 is red and
                // 14.9 is black.
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_500, v => v.NIOSH_Delta_L_500.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_1000, v => v.NIOSH_Delta_L_1000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_2000, v => v.NIOSH_Delta_L_2000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_3000, v => v.NIOSH_Delta_L_3000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_4000, v => v.NIOSH_Delta_L_4000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_L_6000, v => v.NIOSH_Delta_L_6000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                //R
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_500, v => v.NIOSH_Old_R_500.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear NIOSH block, mirroring the left: previous values first.
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_1000, v => v.NIOSH_Old_R_1000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_2000, v => v.NIOSH_Old_R_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_3000, v => v.NIOSH_Old_R_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_4000, v => v.NIOSH_Old_R_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SelectedPreviousAudiometry.Audiometry.R_6000, v => v.NIOSH_Old_R_6000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Current right-ear values for the NIOSH table.
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_500, v => v.NIOSH_Current_R_500.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_1000, v => v.NIOSH_Current_R_1000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_2000, v => v.NIOSH_Current_R_2000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_3000, v => v.NIOSH_Current_R_3000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_4000, v => v.NIOSH_Current_R_4000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.R_6000, v => v.NIOSH_Current_R_6000.Text,
                  ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear NIOSH deltas as text.
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_500, v => v.NIOSH_Delta_R_500.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_1000, v => v.NIOSH_Delta_R_1000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_2000, v => v.NIOSH_Delta_R_2000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_3000, v => v.NIOSH_Delta_R_3000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_4000, v => v.NIOSH_Delta_R_4000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_6000, v => v.NIOSH_Delta_R_6000.Text,
                 ConversionHelperCore.ToString)
                .DisposeWith(cleanup);
                // Right-ear NIOSH delta colors with the 15 threshold.
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_500, v => v.NIOSH_Delta_R_500.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_1000, v => v.NIOSH_Delta_R_1000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_2000, v => v.NIOSH_Delta_R_2000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_3000, v => v.NIOSH_Delta_R_3000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_4000, v => v.NIOSH_Delta_R_4000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.NIOSHResult.Delta_R_6000, v => v.NIOSH_Delta_R_6000.Foreground,
                AtLeast15)
                .DisposeWith(cleanup);
                #endregion
            });
        }
        /// <summary>
        /// Maps a NIOSH delta to a text brush: OrangeRed at 15 or more, otherwise Black. The
        /// comparison is inclusive, and NaN fails it, so NaN gives Black.
        /// </summary>
        Brush AtLeast15(double arg)
        {
            if (arg >= 15)
                return Brushes.OrangeRed;
            return Brushes.Black;
        }
        /// <summary>
        /// Same mapping with a threshold of 10, used for OSHA deltas, DeltaAge values and their
        /// averages. Exactly 10 is red, and NaN gives Black.
        /// </summary>
        Brush AtLeast10(double arg)
        {
            if (arg >= 10)
                return Brushes.OrangeRed;
            return Brushes.Black;
        }
    }
}
