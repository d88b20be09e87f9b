/*
 * Read-only display of a candidate's personal details and of the checkup tests selected for a
 * visit. The host sets the Candidate and Visit dependency properties. On activation, WhenAnyValue
 * chains watch paths through those objects and push each value into a named text element or a
 * Visibility. A second group of chains marks each selected test whose result object exists on the
 * visit. Every subscription is tied to the activation cleanup, so it stops on deactivation.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Checkup.Core.Helper;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Reports;
using ReactiveUI;

namespace Checkup.Client.WPF.Usercontrols
{
	/// <summary>
	/// Interaction logic for PersonalInfo.xaml
	/// </summary>
	public partial class PersonalInfo : IActivatableView
	{
		/// <summary>
		/// Stored as a dependency property so the host can bind it; it defaults to null.
		/// </summary>
		public static readonly DependencyProperty CandidateProperty = DependencyProperty.Register(nameof(Candidate), typeof(Candidate), typeof(PersonalInfo), new PropertyMetadata(null));
		public static readonly DependencyProperty VisitProperty = DependencyProperty.Register(nameof(Visit), typeof(Visit), typeof(PersonalInfo), new PropertyMetadata(null));

		public Candidate Candidate
		{
			get => (Candidate)GetValue(CandidateProperty);
			set => SetValue(CandidateProperty, value);
		}

		public Visit Visit
		{
			get => (Visit)GetValue(VisitProperty);
			set => SetValue(VisitProperty, value);
		}

		public PersonalInfo()
		{
			InitializeComponent();

			// A WhenAnyValue chain such as Candidate.Name emits only once every link in the path
			// is non-null. The fields stay unset while Candidate or Visit is null.
			this.WhenActivated(cleanup =>
			{
				this.WhenAnyValue(p => p.Candidate.Name).BindTo(this, c => c.Candidate_Name.Text).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Candidate.Surname).BindTo(this, c => c.Surname.Text).DisposeWith(cleanup);
				// The raw Gender value passes through ConversionHelperCore.GetEnumDescription
				// before it is shown.
				this.WhenAnyValue(p => p.Candidate.Gender).Select(ConversionHelperCore.GetEnumDescription).BindTo(this, c => c.Gender.Text).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Candidate.HospitalNumber).BindTo(this, c => c.HN.Text).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Candidate.HospitalNumber).BindTo(this, c => c.HN.Text).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Candidate.Age).Select(ConversionHelperCore.TruncateYear).BindTo(this, c => c.Age.Text).DisposeWith(cleanup);
				// The "date" argument is a conversion hint handed to the binding's converter for
				// BirthDate.
				this.WhenAnyValue(p => p.Candidate.BirthDate).BindTo(this, c => c.BirthDate.Text, "date").DisposeWith(cleanup);

				// Shows the selected-tasks area when SelectedTasks is non-null. The bool is turned
				// into Visibility by the binding converters that ReactiveUI registers.
				this.WhenAnyValue(p => p.Visit.SelectedTasks).Select(c => c != null).BindTo(this, c => c.SelectedTasks.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsVisualAcuityTested).BindTo(this, c => c.VisualAcuity.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsColorBlindnessTested).BindTo(this, c => c.ColorBlindness.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsOccupationalVisionTested).BindTo(this, c => c.OccVision.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsSpirometryTested).BindTo(this, c => c.Spirometry.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsAudiometryTested).BindTo(this, c => c.Audiometry.Visibility).DisposeWith(cleanup);

				// HasTestFinished is called here with Visit?.VisionTest as it stands at
				// activation. The check mark is shown only if the task is selected and that
				// captured test object was non-null.
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsVisualAcuityTested).Select(HasTestFinished(Visit?.VisionTest)).BindTo(this, c => c.VisualAcuity_C.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsColorBlindnessTested).Select(HasTestFinished(Visit?.ColorBlindnessTest)).BindTo(this, c => c.ColorBlindness_C.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsOccupationalVisionTested).Select(HasTestFinished(Visit?.OccupationalVisionTest)).BindTo(this, c => c.OccVision_C.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsSpirometryTested).Select(HasTestFinished(Visit?.Spirometry)).BindTo(this, c => c.Spirometry_C.Visibility).DisposeWith(cleanup);
				this.WhenAnyValue(p => p.Visit.SelectedTasks.IsAudiometryTested).Select(HasTestFinished(Visit?.Audiometry)).BindTo(this, c => c.Audiometry_C.Visibility).DisposeWith(cleanup);
			});
		}

		/// <summary>
		/// Builds a predicate that captures test when it is created, so later changes to the
		/// visit's test do not reach it. For example, with v = true and test null the result is
		/// false.
		/// </summary>
		private Func<bool, bool> HasTestFinished(object test) => v => v && test != null;
	}
}
