/*
 * Exposes conclusion and suggestion text, their pick lists and their conflict notes as dependency
 * properties, and mirrors them into child inputs declared in the XAML part of the class. Bindings
 * exist only while the view is active and are disposed together on deactivation. Conclusion and
 * Suggestion are also fed back from what the user types, so they act as two-way values, while the
 * other five properties flow only into the view. A click handler appends the suggested conclusion
 * to the conclusion input.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

using ReactiveUI;

namespace Checkup.Client.WPF.Usercontrols
{
    /// <summary>
    /// Interaction logic for Conclusion.xaml
    /// </summary>
    public partial class ConclusionControl : UserControl, IActivatableView
    {
        #region Dependency Properties
        /// <summary>
        /// The string properties default to an empty string, so the child inputs start blank rather
        /// than receiving null when nothing is set.
        /// </summary>
        public static readonly DependencyProperty ConflictedSuggestionProperty =
            DependencyProperty.Register(
                "ConflictedSuggestion",
                typeof(string),
                typeof(ConclusionControl),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ConflictedConclusionProperty =
            DependencyProperty.Register(
                "ConflictedConclusion",
                typeof(string),
                typeof(ConclusionControl),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ConclusionProperty =
            DependencyProperty.Register(
                "Conclusion",
                typeof(string),
                typeof(ConclusionControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// The two list properties default to null, which is passed on as the ItemsSource of the
        /// matching input until a list is set.
        /// </summary>
        public static readonly DependencyProperty ConclusionListProperty =
            DependencyProperty.Register(
                "ConclusionList",
                typeof(IList<string>),
                typeof(ConclusionControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty SuggestedConclusionProperty =
            DependencyProperty.Register(
                "SuggestedConclusion",
                typeof(string),
                typeof(ConclusionControl),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SuggestionProperty =
            DependencyProperty.Register(
                "Suggestion",
                typeof(string),
                typeof(ConclusionControl),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SuggestionListProperty =
            DependencyProperty.Register(
                "SuggestionList",
                typeof(IList<string>),
                typeof(ConclusionControl),
                new PropertyMetadata(null));
        #endregion
        /// <summary>
        /// These accessors only forward to GetValue and SetValue; WPF bindings and styles set the
        /// dependency property directly, so logic added here would be skipped.
        /// </summary>
        public string ConflictedSuggestion
        {
            get { return (string)GetValue(ConflictedSuggestionProperty); }
            set { SetValue(ConflictedSuggestionProperty, value); }
        }

        public string ConflictedConclusion
        {
            get { return (string)GetValue(ConflictedConclusionProperty); }
            set { SetValue(ConflictedConclusionProperty, value); }
        }

        public string Conclusion
        {
            get { return (string)GetValue(ConclusionProperty); }
            set { SetValue(ConclusionProperty, value); }
        }

        public IList<string> ConclusionList
        {
            get { return (IList<string>)GetValue(ConclusionListProperty); }
            set { SetValue(ConclusionListProperty, value); }
        }

        public string SuggestedConclusion
        {
            get { return (string)GetValue(SuggestedConclusionProperty); }
            set { SetValue(SuggestedConclusionProperty, value); }
        }

        public string Suggestion
        {
            get { return (string)GetValue(SuggestionProperty); }
            set { SetValue(SuggestionProperty, value); }
        }

        public IList<string> SuggestionList
        {
            get { return (IList<string>)GetValue(SuggestionListProperty); }
            set { SetValue(SuggestionListProperty, value); }
        }

        public ConclusionControl()
        {
            InitializeComponent();

            // Every subscription below is added to cleanup so they all end together on
            // deactivation; one added without DisposeWith would outlive it.
            this.WhenActivated(cleanup =>
            {
                this.WhenAnyValue(p => p.Conclusion).BindTo(this, v => v.Conclusion_Input.Text).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.ConclusionList).BindTo(this, v => v.Conclusion_Input.ItemsSource).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.ConflictedConclusion).BindTo(this, v => v.Conclusion_Input.UnderText).DisposeWith(cleanup);

                // SuggestedConclusion is bound one way only, so edits made in
                // SuggestConclusion_TextBox never reach the property.
                this.WhenAnyValue(p => p.SuggestedConclusion).BindTo(this, v => v.SuggestConclusion_TextBox.Text).DisposeWith(cleanup);

                this.WhenAnyValue(p => p.Suggestion).BindTo(this, v => v.Suggestion_Input.Text).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.SuggestionList).BindTo(this, v => v.Suggestion_Input.ItemsSource).DisposeWith(cleanup);
                this.WhenAnyValue(p => p.ConflictedSuggestion).BindTo(this, v => v.Suggestion_Input.UnderText).DisposeWith(cleanup);

                // bind for using
                this.WhenAnyValue(p => p.Conclusion_Input.Text).BindTo(this, v => v.Conclusion).DisposeWith(cleanup);
                // This and the Conclusion back-binding before it close a loop with the forward
                // bindings above; WhenAnyValue skips repeated values, so a change settles after
                // one round trip.
                this.WhenAnyValue(p => p.Suggestion_Input.Text).BindTo(this, v => v.Suggestion).DisposeWith(cleanup);
            });
        }

        /// <summary>
        /// Appends with no separator: "Fever" in Conclusion_Input plus " noted" in the suggested
        /// box gives "Fever noted", which reaches Conclusion through the back-binding only while
        /// the view is active.
        /// </summary>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Conclusion_Input.Text += SuggestConclusion_TextBox.Text;
        }
    }
}
