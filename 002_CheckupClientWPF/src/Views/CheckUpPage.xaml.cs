/*
 * Backs the check-up page: the constructor creates a CheckupViewModel, fills the smoking, drinking
 * and visit-type pickers and the chest radiograph list, and then, on each activation, binds the
 * page's controls to that view model. Personal, occupational and physical-exam fields are bound
 * two-way to the view model's Current* objects. The UnderText of those same fields is fed one-way
 * from the matching Conflicted* objects, so a second value can show beneath each entry. Numeric
 * boxes pass through ConversionHelperCore converters in both directions, the BMI box is refreshed
 * when height or weight changes, and a button handler fills the smoking amount from two helper
 * boxes.
 */
using System;
using System.Windows.Controls;
using Checkup.Client.Core.ViewModels.Operations;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Checkup.Client.WPF.Views;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Core.Helper;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations;

namespace Checkup.Client.WPF.Views
{ 
    public partial class CheckUpPage : CheckUpPageView
    {
		/// <summary>
		/// These overrides hand the XAML-named controls to the CheckUpPageView base class, which
		/// reaches them only through these properties.
		/// </summary>
		protected override TextBlock ErrorMessageBase  => ErrorMessage;

		protected override PageHeader PageHeaderBase => PageHeader;

		protected override PersonalInfo PersonalInfoBase => PersonalInfo;

        public CheckUpPage() : base()
        {
            // InitializeComponent must run first, because the named controls used below are null
            // until the XAML has been loaded.
            InitializeComponent();
            // The view model is set here, before WhenActivated runs, so every binding below has a
            // non-null ViewModel to attach to on first activation.
            ViewModel = new CheckupViewModel();

            // The type is written out in full because, inside this class, the bare name Smoking
            // refers to the control field, not the enum. The pickers are filled before activation
            // so the SelectedItem bindings have a list to select from.
            Smoking.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<Checkup.Core.Entities.Operations.Informations.Smoking>();
            Drinking.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<Drinking>();
			VisitedType.ItemsSource = EnumDescriptions.GetEnumItemsForBinding<VisitType>();

			// Fixed set of readings offered by the chest radiograph control, while its Text stays
			// two-way bound to ChestRadiograph_Reading below. This means the bound value may hold
			// a reading that is not in this list.
			this.ChestRadiograph.ItemsSource = new string[]
			{
				"ไม่พบความผิดปกติ",
				"รอยโรคปอดอักเสบที่ปอดบนขวา",
				"รอยโรคปอดอักเสบที่ปอดบนซ้าย",
				"รอยโรคปอดอักเสบที่ปอดบนทั้งสองข้าง",
				"พังผืดที่ปอดบนขวา",
				"พังผืดที่ปอดบนซ้าย",
				"พังผืดที่ปอดบนทั้งสองข้าง",
				"หัวใจโต",
				"กระดูกไหปลาร้าหักเก่า",
				"กระดูกซี่โครงหักเก่า",
				"สงสัยโรคปอดจากการทำงาน",
			};

			// Bindings are created on each activation and added to the cleanup set, which disposes
			// them on deactivation, so re-showing the page does not stack duplicate subscriptions.
			this.WhenActivated(cleanup =>
			{
				//Personal Infos
				this.Bind(ViewModel, vm => vm.TrackedVisit.VisitType, v => v.VisitedType.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<VisitType>)
					.DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.PastHistory, v => v.PastHistory.Text)
				.DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Diseases, v => v.Disease.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Allergies, v => v.Allergies.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Medications, v => v.Medications.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Smoking, v => v.Smoking.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<Checkup.Core.Entities.Operations.Informations.Smoking>)
					.DisposeWith(cleanup);

				// Numeric fields use ToString toward the view and IgnoreNonDouble toward the view
				// model, so typed text goes through that converter before it reaches
				// SmokingAmount.
				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.SmokingAmount, v => v.Smoking_Amount.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
					.DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.Drinking, v => v.Drinking.SelectedItem, ConversionHelperCore.ToEnumItem, ConversionHelperCore.ToEnum<Drinking>)
				  .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPersonalInformation.DrinkingAmount, v => v.Drinking_Amount.Text)
				   .DisposeWith(cleanup);

				// One-way only: the conflicted values are shown as UnderText and are never written
				// back, so editing a field changes only the Current* object.
				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.PastHistory, v => v.PastHistory.UnderText)
				 .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Diseases, v => v.Disease.UnderText)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Allergies, v => v.Allergies.UnderText)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Medications, v => v.Medications.UnderText)
				   .DisposeWith(cleanup);

				// Conflicted enums go through GetEnumDescription, so the UnderText shows a
				// description rather than the raw enum name.
				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Smoking, v => v.Smoking.UnderText, ConversionHelperCore.GetEnumDescription)
					.DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.SmokingAmount, v => v.Smoking_Amount.UnderText, ConversionHelperCore.ToString)
					.DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.Drinking, v => v.Drinking.UnderText, ConversionHelperCore.GetEnumDescription)
				  .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPersonalInformation.DrinkingAmount, v => v.Drinking_Amount.UnderText)
				   .DisposeWith(cleanup);

				//Occupational Info
				this.Bind(ViewModel, vm => vm.CurrentOccupationalInformation.Company, v => v.Company.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentOccupationalInformation.Department, v => v.Department.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentOccupationalInformation.JobDescription, v => v.JobDescription.Text)
				   .DisposeWith(cleanup);

				// JobDuration is converted back with IgnoreNonInt rather than IgnoreNonDouble,
				// unlike the other numeric boxes on this page.
				this.Bind(ViewModel, vm => vm.CurrentOccupationalInformation.JobDuration, v => v.JobDuration.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonInt)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedOccupationalInformation.Company, v => v.Company.UnderText)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedOccupationalInformation.Department, v => v.Department.UnderText)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedOccupationalInformation.JobDescription, v => v.JobDescription.UnderText,ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedOccupationalInformation.JobDuration, v => v.JobDuration.UnderText)
				   .DisposeWith(cleanup);

				//Physical Exam

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Weight, v => v.Weight.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Height, v => v.Candidate_Height.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				// Fires when either Height or Weight changes, but the Select ignores the emitted
				// pair and re-reads BMI from the view model, so the value shown is whatever BMI
				// holds at that moment. Math.Round to 2 places uses midpoint-to-even by default,
				// so a BMI of 22.4567 displays as 22.46.
				this.WhenAnyValue(p => p.ViewModel.CurrentPhysicalExamination.Height, p => p.ViewModel.CurrentPhysicalExamination.Weight)
					.Select(_ => Math.Round(ViewModel.CurrentPhysicalExamination.BMI,2))
					.BindTo(this, v => v.BMI.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.SBP, v => v.SBP.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.DBP, v => v.DBP.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.PulseRate, v => v.PulseRate.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.RespirationRate, v => v.RespirationRate.Text, ConversionHelperCore.ToString, ConversionHelperCore.IgnoreNonDouble)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.EyeEarNose_Abnormality, v => v.EyeEarNose.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.EyeEarNose_IsNormal, v => v.EyeEarNose_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.MouthThroat_Abnormality, v => v.MouthThroat.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.MouthThroat_IsNormal, v => v.MouthThroat_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Lymphnodes_Abnormality, v => v.Lymphnodes.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Lymphnodes_IsNormal, v => v.Lymphnodes_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Heart_Abnormality, v => v.Heart.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Heart_IsNormal, v => v.Heart_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Lung_Abnormality, v => v.Lung.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Lung_IsNormal, v => v.Lung_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Abdomen_Abnormality, v => v.Abdomen.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Abdomen_IsNormal, v => v.Abdomen_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.BoneMuscle_Abnormality, v => v.BoneMuscle.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.BoneMuscle_IsNormal, v => v.BoneMuscle_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Extremities_Abnormality, v => v.Extremities.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Extremities_IsNormal, v => v.Extremities_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Neuro_Abnormality, v => v.Neuro.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Neuro_IsNormal, v => v.Neuro_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Skin_Abnormality, v => v.Skin.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Skin_IsNormal, v => v.Skin_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Other_Abnormality, v => v.Other.Text)
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.Other_IsNormal, v => v.Other_Abnormal.IsChecked)
				   .DisposeWith(cleanup);

				// The placeholder text is picked by the boolean IsDone flag, with the first string
				// shown when it is true and the second when it is false. The reading itself is
				// bound two-way on the next binding.
				this.OneWayBind(ViewModel, vm => vm.CurrentPhysicalExamination.ChestRadiograph_IsDone, v => v.ChestRadiograph.PlaceholderText,
					(d) => (d) ? "ตรวจ" : "ไม่ตรวจ")
				   .DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.ChestRadiograph_Reading, v => v.ChestRadiograph.Text)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.CurrentPhysicalExamination.EKG_IsDone, v => v.EKG.PlaceholderText,
					(d) => (d) ? "ตรวจ" : "ไม่ตรวจ")
					.DisposeWith(cleanup);

				this.Bind(ViewModel, vm => vm.CurrentPhysicalExamination.EKG_Reading, v => v.EKG.Text)
				   .DisposeWith(cleanup);

				// The conflicted exam values are shown beneath the matching boxes through
				// ToString, and they are separate from the two-way Current* bindings above.
				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.Weight, v => v.Weight.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.Height, v => v.Candidate_Height.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.SBP, v => v.SBP.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.DBP, v => v.DBP.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.PulseRate, v => v.PulseRate.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);

				this.OneWayBind(ViewModel, vm => vm.ConflictedPhysicalExamination.RespirationRate, v => v.RespirationRate.UnderText, ConversionHelperCore.ToString)
				   .DisposeWith(cleanup);
			});
        }

        /// <summary>
        /// Fills Smoking_Amount from the per-day and year helper boxes. Because Smoking_Amount.Text
        /// is two-way bound, the result flows on into SmokingAmount in the view model.
        /// </summary>
        private void SymbolButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
			// Both boxes must parse as doubles under the current culture. If either is empty or
			// not numeric, the handler does nothing and leaves the existing amount unchanged.
			if(double.TryParse(Smoking_Day_Amount.Text,out var day) &&  double.TryParse(Smoking_Year.Text,out var year))
			{
				// Computed as day times year over 20, so 10 per day for 30 years gives 10*30/20 =
				// 15, and 15 per day for 4 years gives 3.
				Smoking_Amount.Text = ((day*year/20d).ToString());
			}
        }
    }
}
