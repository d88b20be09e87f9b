/*
 * Binds a visual acuity page to a VisualAcuityViewModel through ReactiveUI. The constructor builds
 * the controls and the view model, then fills six apparatus combo boxes with enum items. It then
 * registers bindings that run on each activation. Fields of CurrentEntity are bound two-way to
 * text boxes and combo boxes, and fields of ConflictedEntity are shown read-only as UnderText
 * captions below the same controls. The conclusion and suggestion fields follow the same
 * current/conflicted split. Every binding is tied to the activation's cleanup, so deactivation
 * disposes it.
 */
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Core.Helper;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Interaction logic for VAPage.xaml
    /// </summary>
    public partial class VAPage : VAPageView
    {
        /// <summary>
        /// These three overrides give the base class the controls named in the XAML. The backing
        /// fields are assigned by InitializeComponent, so they are null until the constructor has
        /// called it.
        /// </summary>
        protected override TextBlock ErrorMessageBase => ErrorMessage;

        protected override Usercontrols.PageHeader PageHeaderBase => PageHeader;

        protected override Usercontrols.PersonalInfo PersonalInfoBase => PersonalInfo;

        public VAPage()
        {
            // InitializeComponent must run first, because every named control used below is
            // created here.
            InitializeComponent();

            // The view model is set before WhenActivated registers its bindings, so each binding
            // already has a source when the view activates.
            ViewModel = new VisualAcuityViewModel();

            #region Comboboxes
            // Item sources are set once in the constructor rather than inside WhenActivated, so
            // they are not rebuilt on every activation. Each of the six combo boxes, for test 1
            // and test 2 in the both-eyes, right and left positions, gets the result of its own
            // call.
            VA_BINO_1_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();
            VA_BINO_2_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();

            VA_RIGHT_1_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();
            VA_RIGHT_2_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();

            VA_LEFT_1_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();
            VA_LEFT_2_Apparatus.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>();
            #endregion

            // This block runs on every activation of the view. Everything passed to
            // DisposeWith(cleanup) is disposed on deactivation, so activating the page again does
            // not stack duplicate bindings.
            this.WhenActivated(cleanup =>
            {
                // One-way only: the header receives the delete command but can never push a value
                // back into the view model.
                this.OneWayBind(ViewModel, vm => vm.DeleteCommand, v => v.PageHeaderBase.DeleteButtonCommand).DisposeWith(cleanup);

                #region Entity
                // Each eye position in each test has a two-way text binding for its reading and a
                // two-way binding for its apparatus. For the apparatus, ToEnumItem turns the enum
                // value into a combo item, and ToEnum turns the user's selection back into the
                // enum. The paths run through CurrentEntity, so a notified replacement of
                // CurrentEntity moves the bindings to the new object.
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_BothEye, v => v.VA_BINO_1.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_BothEyeApparatus, v => v.VA_BINO_1_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_LeftEye, v => v.VA_LEFT_1.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_LeftEyeApparatus, v => v.VA_LEFT_1_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_RightEye, v => v.VA_RIGHT_1.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test1_RightEyeApparatus, v => v.VA_RIGHT_1_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_BothEye, v => v.VA_BINO_2.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_BothEyeApparatus, v => v.VA_BINO_2_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_LeftEye, v => v.VA_LEFT_2.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_LeftEyeApparatus, v => v.VA_LEFT_2_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_RightEye, v => v.VA_RIGHT_2.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Test2_RightEyeApparatus, v => v.VA_RIGHT_2_Apparatus.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);
                #endregion

                #region ConflictedEntity
                // The conflicted values are one-way and go only into UnderText. The user can see
                // them beside the current value, but edits never write into ConflictedEntity.
                // Apparatus values are displayed as text through GetEnumDescription rather than as
                // a combo selection.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_BothEye, v => v.VA_BINO_1.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_BothEyeApparatus, v => v.VA_BINO_1_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_LeftEye, v => v.VA_LEFT_1.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_LeftEyeApparatus, v => v.VA_LEFT_1_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_RightEye, v => v.VA_RIGHT_1.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test1_RightEyeApparatus, v => v.VA_RIGHT_1_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_BothEye, v => v.VA_BINO_2.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_BothEyeApparatus, v => v.VA_BINO_2_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_LeftEye, v => v.VA_LEFT_2.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_LeftEyeApparatus, v => v.VA_LEFT_2_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_RightEye, v => v.VA_RIGHT_2.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Test2_RightEyeApparatus, v => v.VA_RIGHT_2_Apparatus.UnderText, ConversionHelperCore.GetEnumDescription<global::Checkup.Core.Entities.Operations.Vision.VisualApparatus>).DisposeWith(cleanup);
                #endregion

                #region Conclusion
                // SuggestedConclusion comes from the view model and is display-only. Conclusion
                // and Suggestion are edited two-way on CurrentEntity, while their conflicted
                // counterparts are shown one-way, matching the pattern used for the readings.
                this.OneWayBind(ViewModel, vm => vm.SuggestedConclusion, v => v.ConclusionControl.SuggestedConclusion).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Conclusion, v => v.ConclusionControl.Conclusion).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Suggestion, v => v.ConclusionControl.Suggestion).DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Conclusion, v => v.ConclusionControl.ConflictedConclusion).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Suggestion, v => v.ConclusionControl.ConflictedSuggestion).DisposeWith(cleanup);
                #endregion
            });
        }
    }
}
