/*
 * Code-behind for a page where the user ticks which tests apply to the current entity. The
 * constructor builds the XAML, creates its own view model and, on activation, links each checkbox
 * to a matching flag on the view model's CurrentEntity.
 */
using System.Reactive.Disposables;
using System.Windows.Controls;
using Checkup.Client.Core.ViewModels.Operations;
using Checkup.Client.WPF.Usercontrols;
using ReactiveUI;

namespace Checkup.Client.WPF.Views.Operations
{
    /// <summary>
    /// Interaction logic for TaskPage.xaml
    /// </summary>
    public abstract class TaskPageView : PageBase<TaskViewModel>
    {
    }
    public partial class TaskPage : TaskPageView
    {
        /// <summary>
        /// These overrides give PageBase the header, error text block and personal-info control
        /// named in this page's XAML.
        /// </summary>
        protected override PageHeader PageHeaderBase => PageHeader;
        protected override TextBlock ErrorMessageBase => ErrorMessage;
        protected override PersonalInfo PersonalInfoBase => PersonalInfo;
            


        public TaskPage()
        {

            InitializeComponent();

            ViewModel = new TaskViewModel();


            // The bindings are made on each activation and disposed through cleanup on
            // deactivation, so repeated activations do not pile up duplicate bindings.
            this.WhenActivated(cleanup =>
            {
                // Bind is two-way. Ticking Audiometry sets IsAudiometryTested, and a change to the
                // flag updates the box. The next four bindings work the same way.
                this.Bind(ViewModel, vm => vm.CurrentEntity.IsAudiometryTested, v => v.Audiometry.IsChecked)
                    .DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.IsSpirometryTested, v => v.Spirometry.IsChecked)
                    .DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.IsVisualAcuityTested, v => v.VisualAcuity.IsChecked)
                    .DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.IsOccupationalVisionTested, v => v.OccVision.IsChecked)
                    .DisposeWith(cleanup);

                this.Bind(ViewModel, vm => vm.CurrentEntity.IsColorBlindnessTested, v => v.ColorBlindness.IsChecked)
                    .DisposeWith(cleanup);
            });

        }
    }
}
