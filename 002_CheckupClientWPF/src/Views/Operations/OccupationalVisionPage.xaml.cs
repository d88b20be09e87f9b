/*
 * Connects the occupational vision exam page to its view model. The constructor loads the XAML,
 * creates the view model, fills the two enum pickers and the preset conclusion list, and then
 * registers bindings that run on each activation. These bindings fall into three groups. Values of
 * CurrentEntity are bound both ways to the input controls. Values of ConflictedEntity are copied
 * one way into each control's UnderText. Thresholds from
 * OccupationalVisionResult.CurrentRequirement are formatted into placeholder text. Every binding
 * is added to the activation's cleanup, so deactivation removes it and the next activation builds
 * a fresh set.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Core.Helper;
using Checkup.Core.Models.Operations.Vision;

using ReactiveUI;

using System.Reactive;
using System.Reactive.Disposables;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Interaction logic for OccupationalVisionPage.xaml
    /// </summary>
    public partial class OccupationalVisionPage : OccupationalVisionPageView
    {
        /// <summary>
        /// Gives the base page type the error text block generated from the XAML, through its
        /// overridable property.
        /// </summary>
        protected override TextBlock ErrorMessageBase => ErrorMessage;

        /// <summary>
        /// Gives the base type the page header control; the DeleteCommand binding below also
        /// reaches the header through this property.
        /// </summary>
        protected override PageHeader PageHeaderBase => PageHeader;

        /// <summary>
        /// Gives the base type the PersonalInfo control generated from the XAML.
        /// </summary>
        protected override PersonalInfo PersonalInfoBase => PersonalInfo;

        /// <summary>
        /// Order matters here. The named controls must exist before ItemsSource and ConclusionList
        /// are set, and those steps run before any activation creates the bindings that use them.
        /// </summary>
        public OccupationalVisionPage()
        {
            // Loads the XAML and assigns the named control fields; until this runs,
            // OccupationalGroup, Fusion and ConclusionControl are null and the lines below would
            // throw.
            InitializeComponent();


            //Initialize View Model
            this.ViewModel = new OccupationalVisionViewModel();

            // Fills both pickers from the enum helper once per page instance. The SelectedItem
            // bindings below convert enum values with ToEnumItem, and that converted value has to
            // match an item in this list.
            OccupationalGroup.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<JobClassification>();
            Fusion.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<FusionImage>();

            // A single preset conclusion string is offered to the conclusion control; adding
            // entries to this array extends the choices the control receives.
            ConclusionControl.ConclusionList = new string[] {
                "การมองเห็นสีปกติ สมรรถภาพการมองเห็นปกติเหมาะสมกับงาน"
            };

            // Everything inside runs on each activation, and each binding is tied to cleanup.
            // Without DisposeWith, returning to the page would add a second set of bindings on top
            // of the first.
            this.WhenActivated(cleanup =>
            {
                // One-way, because the header only runs the command; the view model owns it.
                this.OneWayBind(
                         ViewModel,
                         vm => vm.DeleteCommand,
                         v => v.PageHeaderBase.DeleteButtonCommand
                      ).DisposeWith(cleanup);

                // Two-way enum binding. ToEnumItem turns the model's JobClassification into a
                // picker item, and ToEnum turns the selected item back into the enum when the user
                // changes the selection.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.JobClassification,
                    v => v.OccupationalGroup.SelectedItem,
                    ConversionHelperCore.ToEnumItem<JobClassification>,
                    ConversionHelperCore.ToEnum<JobClassification>
                    ).DisposeWith(cleanup);

                // The six visual acuity fields bind straight to Text with no converters, unlike
                // depth, phoria and visual field. Whatever the user types reaches the model
                // without being filtered.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Far_BionocularVisualAcuity,
                    v => v.FAR_BINO_VA.Text
                    ).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Far_RightVisualAcuity,
                    v => v.FAR_RIGHT_VA.Text
                    ).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Far_LeftVisualAcuity,
                    v => v.FAR_LEFT_VA.Text
                    ).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Near_BionocularVisualAcuity,
                    v => v.NEAR_BINO_VA.Text
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Near_RightVisualAcuity,
                    v => v.NEAR_RIGHT_VA.Text
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Near_LeftVisualAcuity,
                    v => v.NEAR_LEFT_VA.Text
                    ).DisposeWith(cleanup);

                // Depth perception is converted in both directions. ToString formats the model
                // value for display, and IgnoreNonInt is applied to text flowing back into
                // CurrentEntity.DepthPerception.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.DepthPerception,
                    v => v.DEPTH_PERCEPTION.Text,
                    ConversionHelperCore.ToString,
                    ConversionHelperCore.IgnoreNonInt
                    ).DisposeWith(cleanup);

                // From here on, each ConflictedEntity value is shown one way as UnderText under
                // the matching input. The page never writes these values back; they only appear
                // beside the current values.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.JobClassification,
                    v => v.OccupationalGroup.UnderText,
                    ConversionHelperCore.GetEnumDescription
                    ).DisposeWith(cleanup);

                // The conflicted acuity values pass without a converter, as their current
                // counterparts do.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Far_BionocularVisualAcuity,
                    v => v.FAR_BINO_VA.UnderText
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Far_RightVisualAcuity,
                    v => v.FAR_RIGHT_VA.UnderText
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Far_LeftVisualAcuity,
                    v => v.FAR_LEFT_VA.UnderText
                    ).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Near_BionocularVisualAcuity,
                    v => v.NEAR_BINO_VA.UnderText
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Near_RightVisualAcuity,
                    v => v.NEAR_RIGHT_VA.UnderText
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Near_LeftVisualAcuity,
                    v => v.NEAR_LEFT_VA.UnderText
                    ).DisposeWith(cleanup);
                // Conflicted depth goes through the same ToString that the editable depth field
                // uses, so both read alike.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.DepthPerception,
                    v => v.DEPTH_PERCEPTION.UnderText,
                    ConversionHelperCore.ToString
                    ).DisposeWith(cleanup);

                // The minimum acuity for each eye and for both eyes appears as placeholder text,
                // formatted by ConvertVADoubleToString into a 20/x form. These bindings follow
                // CurrentRequirement, so the hints update when the view model replaces it.
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumFarBinocularVision,
                   v => v.FAR_BINO_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumFarRightVision,
                   v => v.FAR_RIGHT_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumFarLeftVision,
                   v => v.FAR_LEFT_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumNearBinocularVision,
                   v => v.NEAR_BINO_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumNearRightVision,
                   v => v.NEAR_RIGHT_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumNearLeftVision,
                   v => v.NEAR_LEFT_VA.PlaceholderText,
                   ConvertVADoubleToString
                   ).DisposeWith(cleanup);
               
                // Depth uses an inline formatter instead of ConvertVADoubleToString. It inserts
                // the requirement number and then a literal double-quote mark, produced by the \"
                // escape, before the rest of the Thai text.
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.CurrentRequirement.MinimumDepthPerceptionDisparity_LESS_THAN,
                   v => v.DEPTH_PERCEPTION.PlaceholderText,
                   v => $"น้อยกว่า {v}\" (ฟิลิปดา)"
                   ).DisposeWith(cleanup);



                // Fusion follows the same two-way enum item pattern as OccupationalGroup, and its
                // ItemsSource was filled in the constructor.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Fusion,
                    v => v.Fusion.SelectedItem,
                    ConversionHelperCore.ToEnumItem<FusionImage>,
                    ConversionHelperCore.ToEnum<FusionImage>
                    ).DisposeWith(cleanup);
                // The conflicted fusion value is shown through its enum description, not its raw
                // name.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Fusion,
                    v => v.Fusion.UnderText,
                    ConversionHelperCore.GetEnumDescription
                    ).DisposeWith(cleanup);


                // The twelve color vision answers are paired with checkboxes by control name, not
                // by number order. Image1_1 goes to C8, Image1_2 to C1, and so on. Renaming or
                // reordering checkboxes in the XAML means changing these exact pairs.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image1_1,
                    v => v.C8.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image1_2,
                    v => v.C1.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image2_1,
                    v => v.C4.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image2_2,
                    v => v.C5.IsChecked
                    ).DisposeWith(cleanup);
                // Image3_2 is bound before Image3_1. Only the pairing matters here, not the order
                // in which the bindings are written.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image3_2,
                    v => v.C6.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image3_1,
                    v => v.C3.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.ColorVision_Image4_1,
                   v => v.C2.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image4_2,
                    v => v.C7.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image5_1,
                    v => v.C9.IsChecked
                    ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image5_2,
                    v => v.C0.IsChecked
                    ).DisposeWith(cleanup);
                // The sixth image pair uses the C1_R and C8_R checkboxes, whose names differ from
                // the C0 to C9 pattern of the first five pairs.
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.ColorVision_Image6_1,
                   v => v.C1_R.IsChecked
                   ).DisposeWith(cleanup);
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.ColorVision_Image6_2,
                    v => v.C8_R.IsChecked
                    ).DisposeWith(cleanup);

                // Both phoria values format with ToString for display, and IgnoreNonDouble is
                // applied to text flowing back into the model, so decimal input such as 1.5 is
                // allowed here, unlike the integer-only depth field.
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.HorizontalPhoria,
                   v => v.PHORIA_HORIZONRAL.Text,
                   ConversionHelperCore.ToString,
                   ConversionHelperCore.IgnoreNonDouble
                   ).DisposeWith(cleanup);
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.VerticalPhoria,
                   v => v.PHORIA_VERTICAL.Text,
                   ConversionHelperCore.ToString,
                   ConversionHelperCore.IgnoreNonDouble
                    ).DisposeWith(cleanup);
                // The phoria limits from CurrentRequirement are shown as placeholders, with the
                // number placed between a Thai prefix and the unit "diopter".
                this.OneWayBind(
                  ViewModel,
                  vm => vm.OccupationalVisionResult.CurrentRequirement.HorizontalPhoria_Not_Over,
                  v => v.PHORIA_HORIZONRAL.PlaceholderText,
                  v => $"ไม่เกิน {v} diopter"
                   ).DisposeWith(cleanup);

                this.OneWayBind(
                  ViewModel,
                  vm => vm.OccupationalVisionResult.CurrentRequirement.VerticalPhoria_Not_Over,
                  v => v.PHORIA_VERTICAL.PlaceholderText,
                  v => $"ไม่เกิน {v} diopter"
                   ).DisposeWith(cleanup);

                // The visual field minimums for each side are shown with a degree sign after the
                // number, then Thai text.
                this.OneWayBind(
                  ViewModel,
                  vm => vm.OccupationalVisionResult.CurrentRequirement.VisualFieldLeft,
                  v => v.VISUALFIELD_LEFT.PlaceholderText,
                  v => $"ไม่ต่ำกว่า {v}° องศา"
                   ).DisposeWith(cleanup);
                this.OneWayBind(
                  ViewModel,
                  vm => vm.OccupationalVisionResult.CurrentRequirement.VisualFieldRight,
                  v => v.VISUALFIELD_RIGHT.PlaceholderText,
                  v => $"ไม่ต่ำกว่า {v}° องศา"
                   ).DisposeWith(cleanup);


                // The visual field values use the same ToString and IgnoreNonDouble pair as the
                // phoria fields.
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.LeftVisualField,
                   v => v.VISUALFIELD_LEFT.Text,
                   ConversionHelperCore.ToString,
                   ConversionHelperCore.IgnoreNonDouble
                    ).DisposeWith(cleanup);
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.RightVisualField,
                   v => v.VISUALFIELD_RIGHT.Text,
                   ConversionHelperCore.ToString,
                   ConversionHelperCore.IgnoreNonDouble
                    ).DisposeWith(cleanup);

                // The conflicted phoria and visual field values are formatted with ToString into
                // UnderText, as for depth.
                this.OneWayBind(
                   ViewModel,
                   vm => vm.ConflictedEntity.HorizontalPhoria,
                   v => v.PHORIA_HORIZONRAL.UnderText,
                   ConversionHelperCore.ToString
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.ConflictedEntity.VerticalPhoria,
                   v => v.PHORIA_VERTICAL.UnderText,
                   ConversionHelperCore.ToString
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.ConflictedEntity.LeftVisualField,
                   v => v.VISUALFIELD_LEFT.UnderText,
                   ConversionHelperCore.ToString
                    ).DisposeWith(cleanup);
                this.OneWayBind(
                   ViewModel,
                   vm => vm.ConflictedEntity.RightVisualField,
                   v => v.VISUALFIELD_RIGHT.UnderText,
                   ConversionHelperCore.ToString
                    ).DisposeWith(cleanup);

                // The color blindness interpretation comes from OccupationalVisionResult and is
                // only displayed. The page has no input that writes to it; it changes only when
                // the view model updates it.
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.ColorBlindndessInterpretation,
                   v => v.ColorBlindnessInterpretation.Text
                   ).DisposeWith(cleanup);

                // The suggested conclusion is one-way. Conclusion and Suggestion below are
                // two-way, so the user can edit the final text while the suggestion shown stays
                // the view model's.
                this.OneWayBind(
                   ViewModel,
                   vm => vm.OccupationalVisionResult.SuggestedConclusion,
                   v => v.ConclusionControl.SuggestedConclusion
                   ).DisposeWith(cleanup);
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.Conclusion,
                   v => v.ConclusionControl.Conclusion
                   ).DisposeWith(cleanup);
                this.Bind(
                   ViewModel,
                   vm => vm.CurrentEntity.Suggestion,
                   v => v.ConclusionControl.Suggestion
                   ).DisposeWith(cleanup);
                // The conflicted conclusion and suggestion go to dedicated properties on
                // ConclusionControl, not to an UnderText, so that control decides how to present
                // them.
                this.OneWayBind(
                        ViewModel,
                        vm => vm.ConflictedEntity.Conclusion,
                        v => v.ConclusionControl.ConflictedConclusion
                        ).DisposeWith(cleanup);
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Suggestion,
                    v => v.ConclusionControl.ConflictedSuggestion
                    ).DisposeWith(cleanup);
            });


        }

        /// <summary>
        /// Converts a decimal acuity requirement into a 20/x string by computing 20 / va. For
        /// example, va = 0.5 gives 20/40 and va = 1 gives 20/20. The result is not rounded, so va =
        /// 0.3 prints a long repeating decimal. Because the division is on doubles, va = 0 does not
        /// throw; it formats an infinite denominator.
        /// </summary>
        private string ConvertVADoubleToString(double va)
        {
            return $"ไม่แย่กว่า 20/{20d / va}";
        }
    }
}
