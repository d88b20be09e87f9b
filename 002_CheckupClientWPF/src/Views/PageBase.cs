/*
 * Base for WPF pages backed by an operation view model. While the page is active, it binds the
 * view model's error state, busy state, current task text, commands and tracked records one way
 * into a shared header, an error text block and an optional personal-info control. Subclasses
 * supply those controls, and the bindings are disposed when the page deactivates.
 */
using Checkup.Client.Core.ViewModels;
using Checkup.Client.WPF.Usercontrols;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Checkup.Client.WPF.Views
{
    public abstract class PageBase<TViewModel> : Page, IViewFor<TViewModel> where TViewModel : OperationViewModelBase
    {
        /// <summary>
        /// Subclasses return their own controls. They are read inside WhenActivated, so they must
        /// already exist when the page activates.
        /// </summary>
        protected abstract TextBlock ErrorMessageBase { get; }
        protected abstract PageHeader PageHeaderBase { get; }
        protected abstract PersonalInfo PersonalInfoBase { get; }

        protected PageBase()
        {
            this.WhenActivated(cs =>
            {
                // Turns the HasError bool into a Visibility through ReactiveUI's own binding
                // conversion.
                this.OneWayBind(ViewModel, vm => vm.HasError, v => v.ErrorMessageBase.Visibility).DisposeWith(cs);
                // The save button's label switches between two texts depending on whether a
                // concurrency conflict is flagged.
                this.OneWayBind(ViewModel, vm => vm.HasConcurrencyConflict, v => v.PageHeaderBase.SaveButton.Content, hasConflict => hasConflict ? "ยืนยันการบันทึก" : "บันทึก").DisposeWith(cs);
                this.OneWayBind(ViewModel, vm => vm.ErrorMessage, v => v.ErrorMessageBase.Text).DisposeWith(cs);
                this.OneWayBind(ViewModel, vm => vm.IsBusy, v => v.PageHeaderBase.IsBusy).DisposeWith(cs);
                this.OneWayBind(ViewModel, vm => vm.WorkingTask, v => v.PageHeaderBase.WorkingTask.Text).DisposeWith(cs);
                this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PageHeaderBase.CancelButtonCommand).DisposeWith(cs);
                // The cast gives the expression the ICommand type that the header's property
                // expects.
                this.OneWayBind(ViewModel, vm => vm.SaveCommandBase as ICommand, v => v.PageHeaderBase.SaveButtonCommand).DisposeWith(cs);
                this.OneWayBind(ViewModel, vm => vm.TrackedVisit, v => v.PageHeaderBase.Visit).DisposeWith(cs);
                // This check runs once per activation. A page that returns null here skips both
                // personal-info bindings.
                if (PersonalInfoBase != null)
                {
                    this.OneWayBind(ViewModel, vm => vm.TrackedCandidate, v => v.PersonalInfoBase.Candidate).DisposeWith(cs);
                    this.OneWayBind(ViewModel, vm => vm.TrackedVisit, v => v.PersonalInfoBase.Visit).DisposeWith(cs);
                }
            });
        }
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (TViewModel)value; }
        public TViewModel ViewModel { get => (TViewModel)GetValue(ViewModelProperty); set => SetValue(ViewModelProperty, value); }
        /// <summary>
        /// A dependency property lets XAML bindings set ViewModel. It stays null until a view model
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(TViewModel), typeof(PageBase<TViewModel>), new PropertyMetadata(null));
    }
}
