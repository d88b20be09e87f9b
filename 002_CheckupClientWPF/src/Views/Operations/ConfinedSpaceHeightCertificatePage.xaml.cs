/*
 * Shows a visit's examination, spirometry and vision results next to a confined-space and
 * work-at-height fitness questionnaire, and lets the user export either certificate. The
 * constructor creates the view model, hands it a save-file callback and seeds the two conclusion
 * controls. On activation, read-only results are bound one way from TrackedVisit. Questionnaire
 * answers, normal flags, conclusions and job descriptions are bound two way to
 * ConfinedSpaceDataView, so user edits land in the view model. Every binding made on activation is
 * disposed with the activation's cleanup. Two click handlers copy the visit's job description into
 * the per-certificate fields.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.ViewModels.Operations.Export;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using Checkup.Client.WPF.Usercontrols.Buttons;
using Microsoft.Win32;
using ReactiveUI;

namespace Checkup.Client.WPF.Views.Operations;

/// <summary>
///     Interaction logic for ConfinedSpaceHeightCertificatePage.xaml
/// </summary>
public partial class ConfinedSpaceHeightCertificatePage : ConfinedHeightCertificatePageView
{

    /// <summary>
    /// Exposes the XAML-named header control under the base type's property, so code working
    /// against PageHeaderBase reaches this page's instance; the two overrides below do the same for
    /// the personal-info block and the error text.
    /// </summary>
    protected override Usercontrols.PageHeader PageHeaderBase => PageHeader;

    protected override Usercontrols.PersonalInfo PersonalInfoBase => PersonalInfo;
    protected override System.Windows.Controls.TextBlock ErrorMessageBase => ErrorMessage;

    public ConfinedSpaceHeightCertificatePage()
    {
        InitializeComponent();
        // ShowSaveFileDialogue is handed over as a delegate so the file choice stays in the view.
        // It is assigned right after construction, before activation binds the export commands.
        ViewModel = new ConfinedHeightCertificateViewModel();
        ViewModel.SaveFileDialogueFunc = ShowSaveFileDialogue;

        // Each conclusion control gets exactly one preset sentence. The Text bindings below are
        // two way, so an edited conclusion is still stored in ConfinedSpaceDataView.
        CONFINEDSPACE_CONCLUSION.ItemsSource = new[] { "สามารถทำงานในที่อับอากาศได้ (Fit to Work in Confined Space)" };

        HEIGHT_CONCLUSION.ItemsSource = new[] { "สามารถทำงานในที่สูงได้ (Fit to Work at Height)" };

        // The bindings are disposed with cleanup when the page deactivates and made again on the
        // next activation, so repeated activations do not stack duplicate bindings.
        this.WhenActivated(cleanup =>
        {
            this.BindCommand(ViewModel, vm => vm.ConfinedSpaceExportCommand, v => v.ExportConfinedSpaceButton).DisposeWith(cleanup);
            this.BindCommand(ViewModel, vm => vm.HeightExportCommand, v => v.ExportHeightButton).DisposeWith(cleanup);
            // BMI is rounded to two decimals before display, for example 23.4567 becomes "23.46";
            // ToString uses the current culture's decimal separator.
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.BMI, v => v.BMI.Text, d => Math.Round(d, 2).ToString())
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.RespirationRate, v => v.RespiratoryRate.Text)
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.PulseRate, v => v.HeartRate.Text)
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.Weight, v => v.Weight.Text)
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.Height, v => v.Height.Text)
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.BloodPressure, v => v.BloodPressure.Text)
                .DisposeWith(cleanup);
            // An empty or whitespace-only radiograph reading shows a fixed Thai placeholder
            // instead of a blank field.
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.ChestRadiograph_Reading, v => v.ChestRadiograph.Text, d => string.IsNullOrWhiteSpace(d) ? "ไม่มีผลอ่าน" : d)
                .DisposeWith(cleanup);
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.Spirometry.Conclusion, v => v.Spirometry.Text)
                .DisposeWith(cleanup);



            // Q1 to Q19 map checkbox IsChecked two ways, so the answers live in
            // ConfinedSpaceDataView; Q20 below is free text instead.
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q1, v => v.Q1.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q2, v => v.Q2.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q3, v => v.Q3.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q4, v => v.Q4.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q5, v => v.Q5.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q6, v => v.Q6.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q7, v => v.Q7.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q8, v => v.Q8.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q9, v => v.Q9.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q10, v => v.Q10.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q11, v => v.Q11.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q12, v => v.Q12.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q13, v => v.Q13.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q14, v => v.Q14.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q15, v => v.Q15.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q16, v => v.Q16.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q17, v => v.Q17.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q18, v => v.Q18.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q19, v => v.Q19.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Q20, v => v.Q20.Text)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.IsNormal_EKG, v => v.IsNormal_EKG.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.IsNormal_CBC, v => v.IsNormal_CBC.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.IsNormal_FBS, v => v.IsNormal_FBS.IsChecked)
                .DisposeWith(cleanup);
            // The EKG reading is shown read-only from the exam record, while its normal flag above
            // stays editable.
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.PhysicalExamination.EKG_Reading, v => v.EKG.Text)
                .DisposeWith(cleanup);
            // CBC text, unlike EKG and FBS, is bound two ways, so the user can type or correct it.
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.CBC, v => v.CBC.Text)
                .DisposeWith(cleanup);
            // FBS text comes from the view model's FBSValue rather than from the visit record.
            this.OneWayBind(ViewModel, vm => vm.FBSValue, v => v.FBS.Text)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.IsNormal_Hearing, v => v.Hearing.IsChecked)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Conclusion, v => v.CONFINEDSPACE_CONCLUSION.Text)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.PhysicalExamniation_Abnormality, v => v.PE_Abnormality.Text)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.IsNormal_PE, v => v.IsNormalPE.IsChecked)
                          .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.Conclusion_Height, v => v.HEIGHT_CONCLUSION.Text)
                           .DisposeWith(cleanup);
            // The visit's job description is display-only; the two fields below are editable
            // per-certificate copies, typed directly or filled by CopyHeight and
            // CopyConfinedSpace.
            this.OneWayBind(ViewModel, vm => vm.TrackedVisit.OccupationalInformation.JobDescription, v => v.JobDescription.Text)
                .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.JobDescription_Height, v => v.JobDescription_Height.Text)
            .DisposeWith(cleanup);
            this.Bind(ViewModel, vm => vm.ConfinedSpaceDataView.JobDescription_ConfinedSpace, v => v.JobDescription_ConfinedSpace.Text)
                .DisposeWith(cleanup);
            // VisionTest can still be null when the page activates, so this waits for the first
            // non-null value and takes only that one. IsTest2Used is read once at that moment; if
            // it changes later during the same activation, the bindings stay on the set chosen
            // here.
            this.WhenAnyValue(p => p.ViewModel.TrackedVisit.VisionTest).Where(v => v != null).Take(1)
                .Subscribe(vt =>
                {
                    if (vt.IsTest2Used)
                    {
                        // The apparatus enum is shown as its description text through
                        // GetEnumDescription rather than its member name.
                        this.OneWayBind(ViewModel,
                            vm => vm.TrackedVisit.VisionTest.Test2_BothEyeApparatus, v => v.UsedApparatus.Text,
                            ConversionHelperCore.GetEnumDescription<VisualApparatus>)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test2_BothEye, v => v.FAR_BINO.Text)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test2_LeftEye, v => v.FAR_LIEFT.Text)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test2_RightEye, v => v.FAR_RIGHT.Text)
                            .DisposeWith(cleanup);
                    }
                    else
                    {
                        // When Test2 is not used, the Test1 readings go to the same four controls,
                        // so only one set is ever bound per activation.
                        this.OneWayBind(ViewModel,
                            vm => vm.TrackedVisit.VisionTest.Test1_BothEyeApparatus, v => v.UsedApparatus.Text,
                            ConversionHelperCore.GetEnumDescription<VisualApparatus>)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test1_BothEye, v => v.FAR_BINO.Text)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test1_LeftEye, v => v.FAR_LIEFT.Text)
                            .DisposeWith(cleanup);
                        this.OneWayBind(ViewModel, vm => vm.TrackedVisit.VisionTest.Test1_RightEye, v => v.FAR_RIGHT.Text)
                            .DisposeWith(cleanup);
                    }


                }).DisposeWith(cleanup);
        });
    } 

    /// <summary>
    /// Overwrites any typed confined-space job description with the visit's. Because that Text is
    /// bound two ways, the copied value also reaches ConfinedSpaceDataView.
    /// </summary>
    private void CopyConfinedSpace(object sender, RoutedEventArgs e)
    {
        this.JobDescription_ConfinedSpace.Text = this.JobDescription.Text;
    }

    /// <summary>
    /// Same copy for the height certificate's job description, with the same two-way effect on
    /// ConfinedSpaceDataView.
    /// </summary>
    private void CopyHeight(object sender, RoutedEventArgs e)
    {
        this.JobDescription_Height.Text = this.JobDescription.Text;
    }

    private string ShowSaveFileDialogue(string suggestedFilename)
    {
        // The filter limits the listing to .docx files, DefaultExt adds the docx extension when
        // the user types a name without one, and the suggested name is only a starting value the
        // user can change.
        var saveFileDialog = new SaveFileDialog
        {
            Filter = @"Microsoft Words file (*.docx)|*.docx;",
            FileName = suggestedFilename,
            DefaultExt = "docx"
        };


        // ShowDialog returns a nullable bool; both false (cancelled) and null give null here, so
        // callers must treat null as "do not export" rather than as a path.
        return saveFileDialog.ShowDialog() == true ? saveFileDialog.FileName : null;
    }
}
