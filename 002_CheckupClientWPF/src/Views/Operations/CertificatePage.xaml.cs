/*
 * Certificate page that connects a NormalCertificateViewModel to its controls and supplies the
 * platform pieces the view model needs. The constructor creates the view model and gives it two
 * callbacks: a save-file dialogue and a PNG audiogram renderer. It also binds the visit
 * conclusions and final fields while the page is active. GraphRender builds a chart off-screen
 * from the left and right ear audiometry values and returns the encoded image in a memory stream.
 * ShowSaveFileDialogue returns the path the user picks, or null.
 */
using System.Reactive.Disposables;
using Checkup.Client.Core.ViewModels.Operations.Export;
using ReactiveUI;
using Checkup.Core.Models.Graph;
using Syncfusion.UI.Xaml.Charts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Checkup.Client.WPF.Usercontrols;
using Checkup.Client.WPF.Usercontrols.Buttons;
using Microsoft.Win32;
using System.IO;
using System.Windows.Controls.Primitives;

namespace Checkup.Client.WPF.Views.Operations {
	/// <summary>
	/// Gives the partial page a non-generic base whose view model type is fixed to
	/// NormalCertificateViewModel.
	/// </summary>
	public abstract class CertificatePageView : PageBase<NormalCertificateViewModel> {
		protected CertificatePageView() { }
	}
	
	public partial class CertificatePage : CertificatePageView {
		protected override TextBlock ErrorMessageBase => ErrorMessage;

		protected override PageHeader PageHeaderBase => PageHeader;

		protected override PersonalInfo PersonalInfoBase => PersonalInfo;

		#region constructors

		static CertificatePage() {
			// The alpha is 0b100000, which is 32 of 255, so the brush is a dark red at about 12.5%
			// opacity; freezing makes it immutable and shareable.
			RedBrush = new SolidColorBrush(Color.FromArgb(0b100000, 142, 0, 0));
			RedBrush.Freeze();
		}

		public CertificatePage() {
			InitializeComponent();

			ViewModel = new NormalCertificateViewModel();
			// Both callbacks are set right after construction, so they exist before any binding or
			// command can reach the view model.
			ViewModel.SaveFileDialogueFunc = ShowSaveFileDialogue;
			ViewModel.GraphRenderer = GraphRender;

			FINAL_CONCLUSION.ItemsSource = new[] {
				"สุขภาพไม่เป็นอุปสรรคต่อการทำงาน (Fit to Work)",
				"สุขภาพไม่เป็นอุปสรรคต่อการทำงานขับรถขนส่งน้ำมัน (Fit to drive)"
			};

			// Bindings are created on activation and disposed through cleanup on deactivation, so
			// a reused page never holds duplicate subscriptions.
			this.WhenActivated(cleanup => {
				this.Bind(ViewModel,
						vm => vm.TrackedVisit.Audiometry.Conclusion,
						v => v.Audiogram_Conclusion.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.TrackedVisit.Spirometry.Conclusion,
						v => v.Spirometry_Conclusion.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.TrackedVisit.VisionTest.Conclusion,
						v => v.VA_Conclusion.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.TrackedVisit.OccupationalVisionTest.Conclusion,
						v => v.OccEye_Conclusion.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.TrackedVisit.ColorBlindnessTest.Conclusion,
						v => v.ColorVision_Conclusion.Text)
					.DisposeWith(cleanup);

				this.BindCommand(ViewModel,
						vm => vm.NormalExportCommand,
						v => v.ExportButton)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.CurrentEntity.FinalConclusion,
						v => v.FINAL_CONCLUSION.Text)
					.DisposeWith(cleanup);

				this.Bind(ViewModel,
						vm => vm.CurrentEntity.FinalSuggestion,
						v => v.FINAL_SUGGESTION.Text)
					.DisposeWith(cleanup);

				// The conflicting entity's values only display as UnderText beneath the editable
				// fields; edits never flow back to ConflictedEntity.
				this.OneWayBind(ViewModel,
						vm => vm.ConflictedEntity.FinalConclusion,
						v => v.FINAL_CONCLUSION.UnderText)
					.DisposeWith(cleanup);

				this.OneWayBind(ViewModel,
						vm => vm.ConflictedEntity.FinalSuggestion,
						v => v.FINAL_SUGGESTION.UnderText)
					.DisposeWith(cleanup);
			});			
		}

		#endregion

		#region properties

		private static readonly Brush RedBrush;

		#endregion

		#region methods

		private static ObservablePoint GeneratePoint(double x, double y) => new ObservablePoint(x, y);

		private Stream GraphRender() {
			var chart = new SfChart {
				Width = 400,
				Height = 300,
			};

			// The axis runs over positions 2 to 6, not Hz; custom labels map positions to
			// frequencies, so uneven steps fit, e.g. 3000 Hz at 4.5 and 6000 Hz at 5.5.
			var xAxis = new NumericalAxis {
				Header = "ความถี Hz",
				Minimum = 2,
				Maximum = 6,
				Interval = 1,
				FontSize = 12,
			};

			xAxis.CustomLabels.Add(new ChartAxisLabel(2, "500"));
			// Blank labels at 2.5 and 3.5 leave those half positions unlabelled, since no
			// frequency is plotted there.
			xAxis.CustomLabels.Add(new ChartAxisLabel(2.5, ""));
			xAxis.CustomLabels.Add(new ChartAxisLabel(3, "1000"));
			xAxis.CustomLabels.Add(new ChartAxisLabel(3.5, ""));
			xAxis.CustomLabels.Add(new ChartAxisLabel(4, "2000"));
			xAxis.CustomLabels.Add(new ChartAxisLabel(4.5, "3000"));
			xAxis.CustomLabels.Add(new ChartAxisLabel(5, "4000"));
			xAxis.CustomLabels.Add(new ChartAxisLabel(5.5, "6000"));
			xAxis.CustomLabels.Add(new ChartAxisLabel(6, "8000"));

			// Inverted so a higher threshold plots lower, as on an audiogram: -10 dBA sits at the
			// top and 110 at the bottom.
			var yAxis = new NumericalAxis {
				IsInversed = true,
				Header = "ความดัง dBA",
				Minimum = -10,
				Maximum = 110,
				Interval = 10,
				FontSize = 12,
				LabelsIntersectAction = AxisLabelsIntersectAction.None,
			};

			chart.PrimaryAxis = xAxis;
			chart.SecondaryAxis = yAxis;

			// Each ear gives seven points at the same positions as the axis labels, e.g. L_3000
			// goes to x = 4.5.
			var leftSource = new[] {
				GeneratePoint(2, ViewModel.TrackedVisit.Audiometry.L_500),
				GeneratePoint(3, ViewModel.TrackedVisit.Audiometry.L_1000),
				GeneratePoint(4, ViewModel.TrackedVisit.Audiometry.L_2000),
				GeneratePoint(4.5, ViewModel.TrackedVisit.Audiometry.L_3000),
				GeneratePoint(5, ViewModel.TrackedVisit.Audiometry.L_4000),
				GeneratePoint(5.5, ViewModel.TrackedVisit.Audiometry.L_6000),
				GeneratePoint(6, ViewModel.TrackedVisit.Audiometry.L_8000),
			};

			var rightSource = new[] {
				GeneratePoint(2, ViewModel.TrackedVisit.Audiometry.R_500),
				GeneratePoint(3, ViewModel.TrackedVisit.Audiometry.R_1000),
				GeneratePoint(4, ViewModel.TrackedVisit.Audiometry.R_2000),
				GeneratePoint(4.5, ViewModel.TrackedVisit.Audiometry.R_3000),
				GeneratePoint(5, ViewModel.TrackedVisit.Audiometry.R_4000),
				GeneratePoint(5.5, ViewModel.TrackedVisit.Audiometry.R_6000),
				GeneratePoint(6, ViewModel.TrackedVisit.Audiometry.R_8000),
			};

			chart.Series = new ChartSeriesCollection {
				new LineSeries {
					Label = "หูซ้าย",
					ItemsSource = leftSource,
					Interior = Brushes.DodgerBlue,
					XBindingPath = "X",
					YBindingPath = "Y",
					EnableAnimation = false,
					AdornmentsInfo = new ChartAdornmentInfo {
						Symbol = ChartSymbol.Cross,
						SymbolStroke = Brushes.DodgerBlue,
						SymbolInterior = Brushes.DodgerBlue,
						SymbolWidth = 12,
						SymbolHeight = 12,
					},
				},
				new LineSeries {
					Label = "หูขวา",
					ItemsSource = rightSource,
					Interior = Brushes.OrangeRed,
					XBindingPath = "X",
					YBindingPath = "Y",
					EnableAnimation = false,
					AdornmentsInfo = new ChartAdornmentInfo {
						Symbol = ChartSymbol.Ellipse,
						SymbolStroke = Brushes.OrangeRed,
						SymbolInterior = Brushes.OrangeRed,
						SymbolWidth = 12,
						SymbolHeight = 12,
					}
				}
			};

			chart.VerticalAlignment = VerticalAlignment.Center;
			chart.HorizontalAlignment = HorizontalAlignment.Left;

			// The chart is never in a visual tree, so layout is forced by hand, and the non-public
			// RenderSeries is invoked by reflection so the series are drawn before capture.
			chart.Measure(new Size(chart.Width, chart.Height));
			chart.GetType()
				.GetMethod("RenderSeries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(chart, null);
			chart.Arrange(new Rect(new Size(chart.Width, chart.Height)));
			chart.UpdateLayout();

			// The 20-pixel larger container sets the bitmap size: 400×300 becomes 420×320 once
			// arranged.
			var container = new Grid {
				Width = chart.Width + 20,
				Height = chart.Height + 20
			};

			container.Children.Add(chart);
			container.Measure(new Size(container.Width, container.Height));
			container.Arrange(new Rect(new Size(container.Width, container.Height)));
			container.UpdateLayout();

			var memoryStream = new MemoryStream();
			// 96 DPI makes one bitmap pixel equal one device-independent unit.
			var renderer = new RenderTargetBitmap((int)container.ActualWidth, (int)container.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
			var encoder = new PngBitmapEncoder();

			renderer.Render(chart);
			renderer.Freeze();
			encoder.Frames.Add(BitmapFrame.Create(renderer));

			// After Save the stream position sits at the end of the PNG data, and the caller owns
			// the stream.
			encoder.Save(memoryStream);
			return memoryStream;
		}

		/// <summary>
		/// The filter, name and extension restrict the choice to .docx; ShowDialog returns a
		/// nullable bool, so only an explicit true counts as confirmed, and cancel or close gives
		/// null.
		/// </summary>
		private string? ShowSaveFileDialogue(string suggestedFilename) {
			var saveFileDialogue = new SaveFileDialog();

			saveFileDialogue.Filter = "Microsoft Words file (*.docx)|*.docx;";
			saveFileDialogue.FileName = suggestedFilename;
			saveFileDialogue.DefaultExt = "docx";

			var res = saveFileDialogue.ShowDialog();

			if (res == true) {
				return saveFileDialogue.FileName;
			}
			else {
				return null;
			}
		}

		#endregion
	}
}
