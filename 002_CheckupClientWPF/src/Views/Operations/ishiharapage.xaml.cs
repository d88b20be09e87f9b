/*
 * Code-behind for a WPF page that records Ishihara plate answers in a ColorBlindnessViewModel. The
 * constructor creates the view model and gives plates 18 to 24 their choice lists, then binds
 * everything each time the page is activated. Plates 1 to 17 and the conclusion and suggestion
 * fields are two-way bound as text. Plates 18 to 24 are two-way bound through their selected item,
 * and the interpretation results are one-way bound. The matching values of ConflictedEntity are
 * shown as each control's UnderText, and every binding is disposed together when the page
 * deactivates.
 */
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using ReactiveUI;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Views.Operations
{
    public partial class IshiharaPage : IshiharaPageView
    {
        /// <summary>
        /// These overrides hand this page's named error text block, header and personal info
        /// controls to the base view type.
        /// </summary>
        protected override TextBlock ErrorMessageBase => ErrorMessage;
        protected override PageHeader PageHeaderBase => PageHeader;
        protected override PersonalInfo PersonalInfoBase => PersonalInfo;

        public IshiharaPage()
        {
            InitializeComponent();
            // The view model must exist before the ItemsSource lines below, because they read its
            // PlateNItems collections.
            ViewModel = new ColorBlindnessViewModel();

            // ItemsSource is assigned once here, not bound, so the controls keep whichever
            // collection instances the view model held at construction. The same instances are
            // captured by the converters built in WhenActivated, so converted selections are items
            // from the control's own list.
            Plate18.ItemsSource = ViewModel.Plate18Items;
            Plate19.ItemsSource = ViewModel.Plate19Items;
            Plate20.ItemsSource = ViewModel.Plate20Items;
            Plate21.ItemsSource = ViewModel.Plate21Items;
            Plate22.ItemsSource = ViewModel.Plate22Items;
            Plate23.ItemsSource = ViewModel.Plate23Items;
            Plate24.ItemsSource = ViewModel.Plate24Items;

            // Bindings are made on every activation and added to cleanup, which disposes them on
            // deactivation, so repeated activations do not stack duplicate bindings.
            this.WhenActivated(cleanup =>
            {
                // One-way only: the header's delete button runs the view model's command, and
                // nothing flows back from the view.
                this.OneWayBind(ViewModel, vm => vm.DeleteCommand, v => v.PageHeaderBase.DeleteButtonCommand)
                .DisposeWith(cleanup);
                // Both interpretation results are enums shown as text through GetEnumDescription.
                // The one-way binding keeps the user from editing them.
                this.OneWayBind(ViewModel, vm => vm.IshiharaResult.SuggestInterpretionXPlate, v => v.XPlatesInterpretation.Text, ConversionHelperCore.GetEnumDescription)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.IshiharaResult.SuggestInterpretionNumberPlate, v => v.NumberPlatesInterpretation.Text, ConversionHelperCore.GetEnumDescription).DisposeWith(cleanup);

                // Plates 1 to 17 are two-way text bindings, so typing updates CurrentEntity and
                // changes to CurrentEntity refresh the text boxes.
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate1, v => v.Plate1.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate2, v => v.Plate2.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate3, v => v.Plate3.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate4, v => v.Plate4.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate5, v => v.Plate5.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate6, v => v.Plate6.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate7, v => v.Plate7.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate8, v => v.Plate8.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate9, v => v.Plate9.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate10, v => v.Plate10.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate11, v => v.Plate11.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate12, v => v.Plate12.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate13, v => v.Plate13.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate14, v => v.Plate14.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate15, v => v.Plate15.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate16, v => v.Plate16.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Plate17, v => v.Plate17.Text).DisposeWith(cleanup);

                // Toward the view, the enum value is mapped to the matching EnumItem in
                // Plate18Items so the control can select that item. Back toward the view model,
                // ToEnum turns the selected item into an IshiharaInterpretation. The current value
                // must match exactly one item in the list, because Single throws
                // InvalidOperationException when none or several match.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate18,
                    v => v.Plate18.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate18Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate19,
                    v => v.Plate19.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate19Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate20,
                    v => v.Plate20.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate20Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate21,
                    v => v.Plate21.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate21Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate22,
                    v => v.Plate22.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate22Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate23,
                    v => v.Plate23.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate23Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                // Plates 19 to 24 repeat the plate 18 pattern, and each uses its own item list for
                // the lookup.
                this.Bind(
                    ViewModel,
                    vm => vm.CurrentEntity.Plate24,
                    v => v.Plate24.SelectedItem,
                    GetSelectedEnumItem(ViewModel.Plate24Items),
                    ConversionHelperCore.ToEnum<IshiharaInterpretation>).DisposeWith(cleanup);

                // Conclusion and suggestion are free text with the same two-way behaviour as
                // plates 1 to 17.
                this.Bind(ViewModel, vm => vm.CurrentEntity.Conclusion, v => v.Conclusion.Text).DisposeWith(cleanup);
                this.Bind(ViewModel, vm => vm.CurrentEntity.Suggestion, v => v.Suggestion.Text).DisposeWith(cleanup);

                // ConflictedEntity's value for each field appears as UnderText beneath the
                // matching input. This lets both entities be read side by side, and it is one-way,
                // so the user cannot edit it.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate1, v => v.Plate1.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate2, v => v.Plate2.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate3, v => v.Plate3.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate4, v => v.Plate4.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate5, v => v.Plate5.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate6, v => v.Plate6.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate7, v => v.Plate7.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate8, v => v.Plate8.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate9, v => v.Plate9.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate10, v => v.Plate10.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate11, v => v.Plate11.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate12, v => v.Plate12.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate13, v => v.Plate13.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate14, v => v.Plate14.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate15, v => v.Plate15.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate16, v => v.Plate16.UnderText).DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Plate17, v => v.Plate17.UnderText).DisposeWith(cleanup);

                // For the list plates, the UnderText is the Name of the list item whose Value
                // equals ConflictedEntity's enum value. It relies on the same exactly-one-match
                // rule as the selection binding.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate18,
                    v => v.Plate18.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate18Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate19,
                    v => v.Plate19.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate19Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate20,
                    v => v.Plate20.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate20Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate21,
                    v => v.Plate21.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate21Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate22,
                    v => v.Plate22.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate22Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate23,
                    v => v.Plate23.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate23Items)).DisposeWith(cleanup);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.ConflictedEntity.Plate24,
                    v => v.Plate24.UnderText,
                    GetSelectedEnumItemName(ViewModel.Plate24Items)).DisposeWith(cleanup);

                // Conclusion and suggestion show their ConflictedEntity counterparts the same way
                // as the plates.
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Conclusion, v => v.Conclusion.UnderText)
                    .DisposeWith(cleanup);
                this.OneWayBind(ViewModel, vm => vm.ConflictedEntity.Suggestion, v => v.Suggestion.UnderText)
                    .DisposeWith(cleanup);
            });
        }

        /// <summary>
        /// Builds a converter that captures the given list and, on each call, scans it for the one
        /// item whose Value equals the enum. For example, if the list holds items with Values X, Y
        /// and Z and the view model holds Y, it returns the Y item. Because that item is an element
        /// of the control's ItemsSource, the control can select it.
        /// </summary>
        private System.Func<IshiharaInterpretation, EnumItem<IshiharaInterpretation>> GetSelectedEnumItem(System.Collections.Generic.IEnumerable<EnumItem<IshiharaInterpretation>> items)
        {
            return selectedItem => items.Single(i => i.Value == selectedItem);
        }
        /// <summary>
        /// Uses the same single-match lookup as GetSelectedEnumItem but returns the item's Name for
        /// display. Through Single, it throws if the value is missing from the list or appears more
        /// than once.
        /// </summary>
        private System.Func<IshiharaInterpretation, string> GetSelectedEnumItemName(System.Collections.Generic.IEnumerable<EnumItem<IshiharaInterpretation>> items)
        {
            return selectedItem => items.Single(i => i.Value == selectedItem).Name;
        }
    }
}
