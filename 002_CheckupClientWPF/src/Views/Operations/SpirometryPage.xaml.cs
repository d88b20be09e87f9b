/*
 * Code-behind for a spirometry entry page. It creates its view model, hands it three callbacks (a
 * PDF file picker and two image renderers) and, while the page is active, binds measured values,
 * blood pressure, smoking data, height, predicted values and conclusions between the controls and
 * the view model. Editable fields use two-way bindings, while values of the conflicted entities
 * appear one-way as under-text beside each field. All crop toggles drive one view-model command
 * with a fixed mode, and the resulting mode sets toggle state and cropper visibility. Mouse
 * handlers drag a fixed-size crop rectangle over the full image, clamped per axis, and write its
 * origin and size back to the view model.
 */
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Client.WPF.Usercontrols.Buttons;
using Checkup.Core.Helper;
using Microsoft.Win32;
using ReactiveUI;
using Point = System.Windows.Point;

namespace Checkup.Client.WPF.Views.Operations
{
    public partial class SpirometryPage : SpirometryPageView
    {
        /// <summary>
        /// These overrides hand the base view the named XAML elements it needs, so shared page
        /// behaviour can reach this page's error text, header and personal-info control.
        /// </summary>
        protected override TextBlock ErrorMessageBase => ErrorMessage;
        protected override PageHeader PageHeaderBase => PageHeader;
        protected override PersonalInfo PersonalInfoBase => PersonalInfo;

        public SpirometryPage()
        {
            // InitializeComponent must run first because every following line touches named
            // controls such as Smoking and ConclusionControl.
            InitializeComponent();
            // The callbacks are assigned right after the view model is created and before
            // activation, so any command that opens a file or renders an image already has a page
            // method to call.
            ViewModel = new SpriometryViewModel();
            ViewModel.OpenFileDialogueFunc = ShowOpenFileDialogue;
            ViewModel.RenderCroppedImage = RenderCroppedImage;
            ViewModel.RenderFullImage = RenderFullImage;
            Smoking.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<Checkup.Core.Entities.Operations.Informations.Smoking>();
            // These fixed strings are the choices offered by the conclusion control; the
            // suggestion list below is set the same way.
            ConclusionControl.ConclusionList = new string[]
            {
                 "สมรรถภาพปอดปกติ"
                ,"สมรรถภาพปอดปกติเหมาะสมกับงาน"
                ,"ปอดจำกัดการขยายตัวเล็กน้อย (Mild Restriction)"
                ,"ปอดจำกัดการขยายตัว (Restriction)"
                ,"ปอดอุดกั้น (Obstruction)"
                ,"สมรรถภาพปอดเป็นแบบผสมมีการอุดกั้นและจำกัดการขยายตัวของปอด (Mixed Obstruction and Restriction)"
                ,"หลอดลมขนาดเล็กอุดกั้น (Small airway disease)"
            };
            ConclusionControl.SuggestionList = new string[]
            {
                 "ควรหลีกเลี่ยงการสัมผัสฝุ่น หรือไอระเหยสารเคมี"
                ,"ควรสวมใส่อุปกรณ์ป้องกันทางเดินหายใจ หากต้องทำงานสัมผัส"
            };
            // Every binding is registered inside WhenActivated and disposed with cleanup, so the
            // bindings end when the page deactivates and are recreated when it activates again.
            this.WhenActivated(cleanup =>
            {
                this.OneWayBind(ViewModel, vm => vm.DeleteCommand, v => v.PageHeaderBase.DeleteButtonCommand).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentOccupationalInformation, v => v.HealthAndOccupationalInfo.OccupationalInformation)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CurrentPersonalInformation, v => v.HealthAndOccupationalInfo.PersonalInformation).DisposeWith(cleanup);
                
                this.BindCommand(ViewModel, vm => vm.LoadPDFCommand, v => v.ImportPDFButton).DisposeWith(cleanup);
                // The four crop buttons share one command, and each passes its own constant mode
                // through Observable.Return as the command parameter.
                this.BindCommand(ViewModel, vm => vm.SetSpriometryCropModeCommand, v => v.ToggleOldCrop, Observable.Return(SpirometryCropMode.Old))
                    .DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SetSpriometryCropModeCommand, v => v.ToggleNewCrop, Observable.Return(SpirometryCropMode.New))
                    .DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SetSpriometryCropModeCommand, v => v.ToggleCustomCrop, Observable.Return(SpirometryCropMode.Customizing))
                    .DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.SetSpriometryCropModeCommand, v => v.SetCustomCrop, Observable.Return(SpirometryCropMode.Custom))
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CropMode, v => v.ToggleOldCrop.IsOn, c => c == SpirometryCropMode.Old).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CropMode, v => v.ToggleNewCrop.IsOn, c => c == SpirometryCropMode.New).DisposeWith(cleanup);
                // The custom toggle stays on in both Customizing and Custom modes. The cropper and
                // its Set button show only in Customizing, so choosing Set (Custom) hides them while
                // the toggle stays lit.
                this.OneWayBind(ViewModel, vm => vm.CropMode, v => v.ToggleCustomCrop.IsOn, c => c == SpirometryCropMode.Customizing || c == SpirometryCropMode.Custom)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CropMode, v => v.CropperViewbox.Visibility,
                    c => c == SpirometryCropMode.Customizing ? Visibility.Visible : Visibility.Collapsed).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.CropMode, v => v.SetCustomCrop.Visibility,
                    c => c == SpirometryCropMode.Customizing ? Visibility.Visible : Visibility.Collapsed).DisposeWith(cleanup);

                // The BP element is shown only while the view model reports IsMapOver130 as true
                // and is collapsed otherwise.
                this.OneWayBind(ViewModel, vm => vm.IsMapOver130, v => v.BP.Visibility, v => v ? Visibility.Visible : Visibility.Collapsed)
                    .DisposeWith(cleanup);
                
                this.OneWayBind(ViewModel, vm => vm.TrackedCandidate,v => v.PersonalInfo.Candidate).DisposeWith(cleanup);

                // Two-way numeric bindings turn the value into text with
                // ConversionHelperCore.ToString and turn the typed text back into a value with
                // ConversionHelperCore.IgnoreNonDouble; the same pair is used for each numeric
                // field below.
                this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.SBP, v => v.SBP.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.DBP, v => v.DBP.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Smoking, v => v.Smoking.SelectedItem, ConversionHelperCore.ToEnumItem<Checkup.Core.Entities.Operations.Informations.Smoking>, ConversionHelperCore.ToEnum<Checkup.Core.Entities.Operations.Informations.Smoking>).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.SmokingAmount, v => v.Smoking_Amount.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);


                // The conflicted record's values are bound one-way to UnderText, so they appear
                // under the matching input without ever being written back.
                this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.SBP, v => v.SBP.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.DBP, v => v.DBP.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Smoking, v => v.Smoking.UnderText, ConversionHelperCore.GetEnumDescription).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.SmokingAmount, v => v.Smoking_Amount.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                
                this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Height, v => v.Candidate_Height.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.Height, v => v.Candidate_Height.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                
                
                // The ratio is displayed as a percentage with two decimals, for example 0.78456 ×
                // 100 = 78.456, shown as 78.46. It is one-way, so the ratio field cannot be edited
                // here.
                this.OneWayBind(ViewModel, vm => vm.CurrentEntity.FEV1_FVC, v => v.FEV1_FVC.Text, v => Math.Round((v * 100), 2).ToString()).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.FEV1, v => v.FEV1.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.FVC, v => v.FVC.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.FEF25_75, v => v.FEF25_75.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.PEF, v => v.PEF.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble).DisposeWith(cleanup);
                
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.FEV1, v => v.FEV1.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.FVC, v => v.FVC.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.FEF25_75, v => v.FEF25_75.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.PEF, v => v.PEF.UnderText, ConversionHelperCore.ToString).DisposeWith(cleanup);
               
                // Percent-predicted values are formatted by ConversionHelperCore.ToPercentage,
                // while the absolute predictions below are rounded to two decimals.
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PEF_PercentPredicted, v => v.PEF_PREDICTED_P.Text, ConversionHelperCore.ToPercentage).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.FEV1_PercentPredicted, v => v.FEV1_PREDICTED_P.Text, ConversionHelperCore.ToPercentage).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.FVC_PercentPredicted, v => v.FVC_PREDICTED_P.Text, ConversionHelperCore.ToPercentage).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.FEV1_FVC_PercentPredicted, v => v.FEV1_FVC_PREDICTED_P.Text, ConversionHelperCore.ToPercentage).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.FEF25_75_PercentPredicted, v => v.FEF25_75_PREDICTED_P.Text, ConversionHelperCore.ToPercentage).DisposeWith(cleanup);
                
        
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PredictPEF, v => v.PEF_PREDICTED.Text, v => Math.Round(v, 2).ToString()).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PredictFEV1, v => v.FEV1_PREDICTED.Text, v => Math.Round(v, 2).ToString()).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PredictFVC, v => v.FVC_PREDICTED.Text, v => Math.Round(v, 2).ToString()).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PredictFEV1_FVC, v => v.FEV1_FVC_PREDICTED.Text, v => Math.Round(v, 2).ToString()).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.PredictFEF25_75, v => v.FEF25_75_PREDICTED.Text, v => Math.Round(v, 2).ToString()).DisposeWith(cleanup);
           
                // The view model's suggested conclusion is pushed to the control one-way; the
                // conclusion and suggestion actually saved come from the two-way bindings that
                // follow.
                this.OneWayBind(ViewModel, vm => vm.SpirometryResult.SuggestedConclusion, v => v.ConclusionControl.SuggestedConclusion).DisposeWith(cleanup);
              
                
                
                this.Bind(ViewModel, vm => vm.CurrentEntity.Conclusion, v => v.ConclusionControl.Conclusion).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Suggestion, v => v.ConclusionControl.Suggestion).DisposeWith(cleanup);
                 
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Conclusion, v => v.ConclusionControl.ConflictedConclusion).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Suggestion, v => v.ConclusionControl.ConflictedSuggestion).DisposeWith(cleanup);
            });
        }

        #region Utils

        /// <summary>
        /// Shows a dialog filtered to PDF files and returns the chosen path. ShowDialog returns a
        /// nullable bool, so a cancelled or closed dialog returns null to the view model.
        /// </summary>
        private string ShowOpenFileDialogue()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PDF file (*.pdf)|*.pdf;";
            var res = openFileDialog.ShowDialog();
            if (res == true)
                return openFileDialog.FileName;
            return null;
        }
        
        /// <summary>
        /// Accepts either a ready BitmapSource or PNG-encoded bytes. Any other object, or an empty
        /// byte array, leaves the current crop image unchanged.
        /// </summary>
        private void RenderCroppedImage(object bitmapData)
        {
            if (bitmapData is BitmapSource bitmapSource)
                SpiroCrop.Source = bitmapSource;
            if (bitmapData is byte[] reconstructedByte)
            {
                if (reconstructedByte != null && reconstructedByte.Length > 0)
                {
                    using (var stream = new MemoryStream(reconstructedByte))
                    {
                        // OnLoad decodes all pixels while the stream is still open, so the image
                        // stays valid after the using block disposes the MemoryStream.
                        var decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat,
                            BitmapCacheOption.OnLoad);
                        // Freezing makes the decoded frame read-only, which WPF requires before a
                        // bitmap can be shared across threads.
                        decoder.Frames[0].Freeze();
                        SpiroCrop.Source = decoder.Frames[0];
                    }
                }
            }
        }
        
        /// <summary>
        /// Only a BitmapSource is shown; other inputs leave the full image unchanged.
        /// </summary>
        private void RenderFullImage(object bitmapData)
        {
            if (bitmapData is BitmapSource bitmapSource)
                SpiroFull.Source = bitmapSource;
        }
        
        /// <summary>
        /// The result is written only when both text boxes parse as numbers. For example, 10 per
        /// day and 20 years give (10 × 20) / 20 = 10 in Smoking_Amount, which the two-way binding
        /// then sends to the view model.
        /// </summary>
        private void SymbolButton_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(Smoking_Day_Amount.Text, out var day) && double.TryParse(Smoking_Year.Text, out var year))
                Smoking_Amount.Text = ((day * year) / 20).ToString();
        }

         
        /// <summary>
        /// Shared drag state: mouse-down sets both fields, mouse-up clears both, and mouse-move
        /// acts only while both are set.
        /// </summary>
        private bool IsMoving;
        private Point? _previousCursorPosition;
        
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMoving = true;
            // The start position is taken relative to CropperGrid, so every later delta is
            // measured in the same coordinate space.
            _previousCursorPosition = e.GetPosition(CropperGrid);
        }
        
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _previousCursorPosition = null;
            IsMoving = false;
        }
         
        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsMoving && _previousCursorPosition != null)
            {
                var cursorPos = e.GetPosition(CropperGrid);
                // The stored position advances on every move, even when the rectangle cannot move.
                // A drag pushed against an edge therefore loses that part of the movement instead
                // of catching up later.
                var diff = cursorPos - _previousCursorPosition.Value;
                _previousCursorPosition = cursorPos;
                // The crop rectangle always gets this fixed 720 × 320 size, whatever size it had
                // before.
                var cropSize = new Size(720, 320);
                var x = CropperGeometry.Rect.X;
                // Each axis is checked on its own: it moves only if the rectangle stays between 0
                // and the full image's rendered size. For example, X = 100, width 720, image width
                // 900 and diff.X = +100 gives 920 > 900, so X stays 100 while Y may still move.
                if (CropperGeometry.Rect.X + CropperGeometry.Rect.Width + diff.X <= SpiroFull.ActualWidth)
                {
                    if (CropperGeometry.Rect.X + diff.X >= 0)
                    {
                        x += diff.X;
                    }
                }
                    
                var y = CropperGeometry.Rect.Y;
                if(CropperGeometry.Rect.Y + CropperGeometry.Rect.Height + diff.Y <= SpiroFull.ActualHeight)
                {
                    if (CropperGeometry.Rect.Y + diff.Y >= 0)
                    {
                        y += diff.Y;
                    }
                }
                     
                var p = new Point(x, y);
                // The view model receives the origin and size as tuples on every move, so its crop
                // always matches the rectangle drawn on screen.
                ViewModel.CropperOrigin = (p.X, p.Y);
                ViewModel.CropperSize = (cropSize.Width, cropSize.Height);
                 
                // Replacing the geometry's Rect moves the visible cropper, and the next move's
                // bounds checks read this updated rectangle.
                CropperGeometry.Rect = new Rect(p, cropSize);
            }
        }

        #endregion
    }
}
