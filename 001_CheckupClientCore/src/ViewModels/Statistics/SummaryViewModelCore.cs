/*
 * Loads check-up summaries for a date range and keeps a screen's lists and counts in step with
 * them. LoadCandidateCommand fetches the summaries, numbers them within each day and replaces the
 * contents of one shared source list. Four live views bind to that list: all candidates, and those
 * with abnormal hearing, lung-function or vision results. The constructor runs a first load for
 * today through tomorrow. Subclasses supply the export command and the save-file dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Checkup.Core;
using Checkup.Core.Entities;
using Checkup.Core.Models.Operations.Audiogram;
using Checkup.Core.Models.Operations.Spirometry;
using Checkup.Core.Models.Operations.Vision;
using Checkup.Core.Models.Queries;
using DynamicData;
using DynamicData.Binding;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Checkup.Client.Core.ViewModels.Statistics
{
	public abstract class SummaryViewModelCore : ViewModelBase
	{
		/// <summary>
		/// Single source for all four bound collections, so every replacement of its contents
		/// updates each of them.
		/// </summary>
		protected SourceList<CheckUpSummary> _filteredCandidates;

		public SummaryViewModelCore()
		{
			_filteredCandidates = new SourceList<CheckUpSummary>();

			FilteredCandidates = new ObservableCollectionExtended<CheckUpSummary>();
			Audiometries = new ObservableCollectionExtended<CheckUpSummary>();
			Spirometries = new ObservableCollectionExtended<CheckUpSummary>();
			Visions = new ObservableCollectionExtended<CheckUpSummary>();

			StartTimeSpan = DateTime.Today;
			EndTimeSpan = DateTime.Today.AddDays(1);

			// With a reset threshold of 25, any change larger than 25 items resets the bound
			// collection instead of applying the changes one by one.
			_filteredCandidates.Connect()
				.Bind(FilteredCandidates, 25)
				.Subscribe();

			_filteredCandidates.Connect()
				.Filter(v =>
				{
					if (v.Audiometry is null) return false;

					AudiogramResult result = v.Audiometry.Interpret();
					string conclusion = result.SuggestedConclusion;
					// A summary counts as abnormal when either ear is not normal.
					return !result.IsLeftNormal || !result.IsRightNormal;
				})
				.Bind(Audiometries, 25)
				.Subscribe();

			_filteredCandidates.Connect()
				.Filter(v =>
				{
					if (v.Spirometry is null) return false;

					SpirometryResult result = v.Spirometry.Interpret(v.Gender, v.Age, v.PhysicalExamination.Height);
					string conclusion = result.SuggestedConclusion;
					// Both Normal and Unknown results are left out, so only confirmed abnormal
					// results are listed.
					return result.Result is not LungFunctionTestResult.Normal and not LungFunctionTestResult.Unknown;
				})
				.Bind(Spirometries, 25)
				.Subscribe();

			_filteredCandidates.Connect()
				.Filter(v =>
				{
					if (v.VisionTest is null) return false;

					VisualAcuityResult result = v.VisionTest.Interpret();
					string conclusion = result.SuggestConclusion;
					return result.IsNormal is false;
				})
				.Bind(Visions, 25)
				.Subscribe();

			RangeObs = this.WhenAnyValue(p => p.StartTimeSpan, p => p.EndTimeSpan)
				.Select(r => ( r.Item1, r.Item2 ));

			this.WhenAnyValue(p => p.StartTimeSpan, p => p.EndTimeSpan)
				.Select(r =>
				{
					// The default range, today to tomorrow, falls on different dates, so both ends
					// are shown with a time of 00:00, formatted in Thai culture.
					return (r.Item1.Date == r.Item2.Date)
						? $"{r.Item1.ToString("dd MMM yyyy", CultureInfo.GetCultureInfo("th"))}"
						: $"{r.Item1.ToString("dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("th"))} - {r.Item2.ToString("dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("th"))}";
				})
				.ToPropertyEx(this, p => p.DisplayDateRange);


			LoadCandidateCommand = ReactiveCommand.CreateFromObservable<ValueTuple<DateTime, DateTime>, IEnumerable<CheckUpSummary>>
				(range =>
				{
					// The stored bounds are cut to whole days, but the service is queried with the
					// range exactly as given.
					StartTimeSpan = range.Item1.Date;
					EndTimeSpan = range.Item2.Date;
					return candidateService.GetCandidateSummaryInDateRangeAsync(range.Item1, range.Item2);
				});
			LoadCandidateCommand
				.Subscribe(r =>
				{
					// The results are materialised once, so the ordering and the three counts do
					// not enumerate the source again.
					IEnumerable<CheckUpSummary> items = r as CheckUpSummary[] ?? r.ToArray();

					IOrderedEnumerable<CheckUpSummary> ordered = items.OrderBy(p => p.CheckUpDate);

					var index = 1;
					var currentTime = DateTime.MinValue;

					// The numbering is lazy and runs when AddRange enumerates it. Items are
					// changed in place. The count restarts at 1 for each calendar day, so times of
					// day 1 at 09:00, day 1 at 10:00 and day 2 at 08:00 get the numbers 1, 2 and
					// 1.
					IEnumerable<CheckUpSummary> itemsWithIndex = ordered.Select(item =>
					{
						if (item.CheckUpDate.Date != currentTime)
						{
							currentTime = item.CheckUpDate.Date;
							index = 1;
						}

						item.IndexOfTheDay = index;
						index++;
						return item;
					});

					CandidateCount = items.Count();
					MaleCandidateCount = items.Count(e => e.Gender == Gender.Male);
					FemaleCandidateCount = items.Count(e => e.Gender == Gender.Female);

					// Clearing the list first makes each load replace the earlier results instead
					// of adding to them.
					_filteredCandidates.Clear();
					_filteredCandidates.AddRange(itemsWithIndex);
				});

			// Subscribing to ThrownExceptions keeps a failed load from reaching ReactiveUI's
			// default exception handler.
			LoadCandidateCommand.ThrownExceptions
				.Subscribe(ex =>
				{
				});

			LoadCandidateCommand.Execute((StartTimeSpan, EndTimeSpan)).Subscribe();
		}

		/// <summary>
		/// Each platform subclass supplies the export command and the save-file dialog.
		/// </summary>
		public abstract ReactiveCommand<Unit, Unit> ExportSummaryCommand { get; protected set; }

		protected abstract string SaveFileDialogDelegate(string suggestedFilename);

		[Reactive] public ObservableCollectionExtended<CheckUpSummary> FilteredCandidates { get; private set; }

		[Reactive] public ObservableCollectionExtended<CheckUpSummary> Audiometries { get; private set; }

		[Reactive] public ObservableCollectionExtended<CheckUpSummary> Spirometries { get; private set; }

		[Reactive] public ObservableCollectionExtended<CheckUpSummary> Visions { get; private set; }

		[ObservableAsProperty] public string DisplayDateRange { get; }

		[Reactive] public DateTime StartTimeSpan { get; set; }

		[Reactive] public DateTime EndTimeSpan { get; set; }

		public IObservable<(DateTime, DateTime)> RangeObs { get; set; }

		public ReactiveCommand<(DateTime, DateTime), IEnumerable<CheckUpSummary>> LoadCandidateCommand { get; }

		[Reactive] public int CandidateCount { get; set; }

		[Reactive] public int MaleCandidateCount { get; set; }

		[Reactive] public int FemaleCandidateCount { get; set; }
	}
}
