/*
 * Shows disease and past-history text and company, department, job description and job duration in
 * child text fields, and writes edits back into the same PersonalInformation and
 * OccupationalInformation objects the caller supplied. The bindings live only while the view is
 * active and are disposed together on deactivation. Job duration is an int on the model and text
 * in the view, so it is converted in both directions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using ReactiveUI;

using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Helper;

using static Checkup.Core.Helper.ConversionHelperCore;

namespace Checkup.Client.WPF.Usercontrols
{
    /// <summary>
    /// Interaction logic for HealthAndOccupationalInfo.xaml
    /// </summary>
    public partial class HealthAndOccupationalInfo : UserControl, IActivatableView
    {
        #region Dependency Properties
        /// <summary>
        /// Neither property registers metadata, so both default to null until a caller sets them.
        /// </summary>
        public static readonly DependencyProperty OccupationalInformationProperty =
            DependencyProperty.Register(
                "OccupationalInformation",
                typeof(OccupationalInformation),
                typeof(HealthAndOccupationalInfo));

        public static readonly DependencyProperty PersonalInformationProperty =
            DependencyProperty.Register(
                "PersonalInformation",
                typeof(PersonalInformation),
                typeof(HealthAndOccupationalInfo));
        #endregion
        public OccupationalInformation OccupationalInformation
        {
            get { return (OccupationalInformation)GetValue(OccupationalInformationProperty); }
            set { SetValue(OccupationalInformationProperty, value); }
        }

        public PersonalInformation PersonalInformation
        {
            get { return (PersonalInformation)GetValue(PersonalInformationProperty); }
            set { SetValue(PersonalInformationProperty, value); }
        }

        public HealthAndOccupationalInfo()
        {
            InitializeComponent();

            // Forward bindings watch the whole property chain, such as
            // PersonalInformation.Diseases, so assigning a new PersonalInformation or
            // OccupationalInformation re-reads the fields from the new object.
            this.WhenActivated(cleanup =>
            {
                this.WhenAnyValue(p => p.PersonalInformation.Diseases).BindTo(this, v => v.Disease.Text).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.PersonalInformation.PastHistory).BindTo(this, v => v.PastHistory.Text).DisposeWith(cleanup);

                this.WhenAnyValue(p => p.OccupationalInformation.Company).BindTo(this, v => v.Company.Text).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.OccupationalInformation.Department).BindTo(this, v => v.Department.Text).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.OccupationalInformation.JobDescription).BindTo(this, v => v.JobDescription.Text).DisposeWith(cleanup);
                // The int duration becomes display text through
                // ConversionHelperCore.ToString<int>, the same helper class that supplies
                // IgnoreNonInt for the reverse direction.
                this.WhenAnyValue(p => p.OccupationalInformation.JobDuration).Select(ConversionHelperCore.ToString<int>).BindTo(this, v => v.JobDuration.Text).DisposeWith(cleanup);

                // bind for using
                this.WhenAnyValue(p => p.Disease.Text).BindTo(this, v => v.PersonalInformation.Diseases).DisposeWith(cleanup);
                // The back-bindings set properties on the existing model objects instead of
                // replacing them, so any other holder of those objects sees the user's edits.
                this.WhenAnyValue(p => p.PastHistory.Text).BindTo(this, v => v.PersonalInformation.PastHistory).DisposeWith(cleanup);

                this.WhenAnyValue(p => p.Company.Text).BindTo(this, v => v.OccupationalInformation.Company).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.Department.Text).BindTo(this, v => v.OccupationalInformation.Department).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.JobDescription.Text).BindTo(this, v => v.OccupationalInformation.JobDescription).DisposeWith(cleanup);
                // Text typed into JobDuration passes through IgnoreNonInt, imported statically
                // from ConversionHelperCore, before it is stored as
                // OccupationalInformation.JobDuration.
                this.WhenAnyValue(p => p.JobDuration.Text).Select(IgnoreNonInt).BindTo(this, v => v.OccupationalInformation.JobDuration).DisposeWith(cleanup);
            });
        }
    }
}
