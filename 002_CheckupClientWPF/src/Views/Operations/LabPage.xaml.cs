/*
 * Code-behind for a WPF lab page that creates a LabViewModel and, while the page is activated,
 * connects it to the page's controls through ReactiveUI bindings. Every binding and subscription
 * is added to the activation's cleanup, so it is disposed when the page deactivates. The page
 * feeds the grid's selection back to the view model and binds command buttons. It also builds
 * filtered, grouped collection views over the view model's collections: database labs grouped by
 * status, request date and group; selected labs split by status into known, unknown and manual
 * lists; and lab groups shown in the conclusion list.
 */
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Converters;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Core.Entities.Hospital;
using ReactiveUI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reactive.Linq;
namespace Checkup.Client.WPF.Views.Operations
{
    public partial class LabPage : LabPageView
    {
        #region Properties

        public CollectionView ManualLab { get; set; }

        protected override TextBlock ErrorMessageBase => ErrorMessage;

        protected override PageHeader PageHeaderBase => PageHeader;

        protected override PersonalInfo PersonalInfoBase => PersonalInfo;
      
        #endregion
        public LabPage()
        {
            InitializeComponent();
            ViewModel = new LabViewModel();

            // Cast is deferred, so the view model reads the grid's current selection each time it
            // enumerates this sequence rather than a snapshot taken here.
            ViewModel.SelectedDBLabs = LABS.SelectedItems.Cast<LabEntity>();

            this.WhenActivated(cleanup =>
            {
                #region Delete
                this.OneWayBind(ViewModel, vm => vm.DeleteCommand, v => v.PageHeaderBase.DeleteButtonCommand)
                    .DisposeWith(cleanup);
                #endregion

                #region Auto Import Lab DB

                this.BindCommand(ViewModel, vm => vm.AutoImportTodayLabCommand, v => v.AutoImportLabItem).DisposeWith(cleanup);
                this.BindCommand(ViewModel, vm => vm.ImportSelectedDBLabItemCommand, v => v.ImportLabItem).DisposeWith(cleanup);

                // Each time the import command emits, the grid selection is emptied, which also
                // leaves SelectedDBLabs empty.
                ViewModel.ImportSelectedDBLabItemCommand.Subscribe(_ => LABS.SelectedItems.Clear())
                    .DisposeWith(cleanup);


                #endregion

                #region Adding Lab

                this.BindCommand(ViewModel, vm => vm.AddLabCommand, v => v.AddSingleLabItem).DisposeWith(cleanup);

                #endregion

                #region Deleting Lab

                this.BindCommand(ViewModel, vm => vm.DeleteUnknownCommand, v => v.DeleteUnknownLab).DisposeWith(cleanup);

                #endregion

                #region Binding Data

                this.OneWayBind(ViewModel, vm => vm.DBLabs,
                    v => v.LABS.ItemsSource)
                .DisposeWith(cleanup);

                this.OneWayBind(ViewModel, vm => vm.SelectedLabGroups,
                    v => v.GroupConclusion.ItemsSource, data =>
                    {
                        // A new CollectionViewSource per emitted collection gives a private view,
                        // so the filter does not touch the collection's shared default view.
                        var collectionViewSource = new CollectionViewSource
                        {
                            Source = data,
                        };
                        var view = collectionViewSource.View as CollectionView;
                        view.Filter = delegate (object d)
                        {
                            var item = d as LabGroupItem;
                            // Only abnormal groups are shown; Unknown and Miscellaneous are filtered out.
                            return item.Group != LabGroup.Unknown && item.Group != LabGroup.Miscellaneous;
                        };
                        view.Refresh();
                        return view;
                    })
                .DisposeWith(cleanup);

                // Runs again whenever SelectedLabs is replaced; SetSelectedLabBinding removes the
                // previous ItemsSource binding before attaching the new view.
                this.WhenAnyValue(p => p.ViewModel.SelectedLabs).Where(d => d != null).Subscribe(data =>
                {
                    // Known labs nest two levels, first by Date and then by Group inside each
                    // date; unknown labs below are grouped only by Date.
                    SetSelectedLabBinding("SelectedLabs", LabStatus.Known, SelectedKnowedLab,
                    new PropertyGroupDescription("Date"),
                    new PropertyGroupDescription("Group"));

                    SetSelectedLabBinding("SelectedLabs", LabStatus.Unknown, SelectedUnknownedLab,
                        new PropertyGroupDescription("Date"));
                }).DisposeWith(cleanup);

                // Unlike the known and unknown lists, the manual list's view is rebuilt from each
                // emitted collection and pushed into ItemsSource through BindTo.
                this.WhenAnyValue(p => p.ViewModel.SelectedLabs).Where(col => col != null).Select(col =>
                {
                    var collectionViewSource = new CollectionViewSource
                    {
                        Source = col,
                    };
                    var view = collectionViewSource.View as ICollectionView;
                    view.Filter = delegate (object d)
                    {
                        var item = d as LabItem;
                        return item.Status == LabStatus.Manual;
                    };
                    view.GroupDescriptions.Add(new PropertyGroupDescription("Date"));
                    view.Refresh();
                    return view;
                }).BindTo(this, p => p.SelectedManualLab.ItemsSource).DisposeWith(cleanup);

                // Grouping is set on the default view of LABS.ItemsSource, which is the view the
                // grid shows when bound directly to the collection.
                this.WhenAnyValue(p => p.ViewModel.DBLabs)
                    .Where(v => v != null).Subscribe(v =>
                    {
                        // Skips the step while the grid has no ItemsSource yet, since there is no
                        // view to group.
                        if (LABS.ItemsSource != null)
                        {
                            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(LABS.ItemsSource);
                            PropertyGroupDescription byStatus = new PropertyGroupDescription("Status", new EnumStringValueConverter());
                            PropertyGroupDescription byRequestDate = new PropertyGroupDescription("RequestDate");
                            PropertyGroupDescription byGroup = new PropertyGroupDescription("Group");

                            // Clearing first keeps repeated DBLabs emissions from stacking
                            // duplicate group levels; the add order makes status the outer level
                            // and group the innermost.
                            view.GroupDescriptions.Clear();
                            view.GroupDescriptions.Add(byStatus);
                            view.GroupDescriptions.Add(byRequestDate);
                            view.GroupDescriptions.Add(byGroup);
                        }
                    }).DisposeWith(cleanup);

                #endregion


               
            });
        }

        /// <summary>
        /// Binds a CollectionViewSource's Source to the named view-model property with a WPF
        /// Binding, filters its view to one LabStatus, applies the given group levels in order,
        /// then binds the control's ItemsSource to that source so it shows the filtered, grouped
        /// view.
        /// </summary>
        private void SetSelectedLabBinding(
            string ViewModelPropertyName,
            LabStatus status,
            FrameworkElement bindingItemsControl, params GroupDescription[] groupDescriptions)
        {
            // Detaches whatever view an earlier call attached before the new one is bound.
            BindingOperations.ClearBinding(bindingItemsControl, ItemsControl.ItemsSourceProperty);

            CollectionViewSource collectionViewSource = new CollectionViewSource();
            Binding binding = new Binding(ViewModelPropertyName);
            binding.Mode = BindingMode.OneWay;
            binding.Source = ViewModel;
            BindingOperations.SetBinding(collectionViewSource, CollectionViewSource.SourceProperty, binding);

            CollectionView view = collectionViewSource.View as CollectionView;

            view.Filter = delegate (object d)
            {
                var item = d as LabItem;
                // Items that are not LabItem make item null here, so the source must hold only
                // LabItem objects.
                return item.Status == status;
            };

            foreach (GroupDescription groupDescription in groupDescriptions)
            {
                view.GroupDescriptions.Add(groupDescription);
            }
            view.Refresh();

            // A Binding whose source is a CollectionViewSource resolves to its View, so the
            // control gets the filtered, grouped view rather than the raw collection.
            Binding itemsSourceBinding = new Binding();
            itemsSourceBinding.Source = collectionViewSource;
            itemsSourceBinding.Mode = BindingMode.OneWay;
            BindingOperations.SetBinding(bindingItemsControl, ItemsControl.ItemsSourceProperty, itemsSourceBinding);
        }

    }
    /// <summary>
    /// Closes the generic PageBase over LabViewModel in a non-generic type that LabPage derives
    /// from.
    /// </summary>
    public abstract class LabPageView : PageBase<LabViewModel> { }
}
