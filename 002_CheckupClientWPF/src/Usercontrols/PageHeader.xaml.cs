/*
 * Exposes five dependency properties that a page binds to its view model: three commands, a busy
 * flag and the current Visit. The code-behind only stores these values for the control's layout to
 * read. The one exception is the delete button. The constructor collapses it, and the property
 * callback shows it whenever a command is set and hides it again when the command is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Checkup.Core.Entities.Operations;

namespace Checkup.Client.WPF.Usercontrols
{
    /// <summary>
    /// Top bar of an operation page: back, save and delete buttons bound to the page's commands,
    /// the visit's date and the task at work.
    /// </summary>
    public partial class PageHeader : UserControl
    {
        /// <summary>
        /// Default false, so a page that binds nothing reads as not busy.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool),
            typeof(PageHeader), new PropertyMetadata(false));

        public static readonly DependencyProperty CancelButtonCommandProperty = DependencyProperty.Register("CancelButtonCommand", typeof(ICommand),
            typeof(PageHeader), new PropertyMetadata(null));

        public static readonly DependencyProperty SaveButtonCommandProperty = DependencyProperty.Register("SaveButtonCommand", typeof(ICommand),
            typeof(PageHeader), new PropertyMetadata(null));

        /// <summary>
        /// Pages without a delete command leave it null, which hides the delete button.
        /// </summary>
        public static readonly DependencyProperty DeleteButtonCommandProperty = DependencyProperty.Register("DeleteButtonCommand", typeof(ICommand),
            typeof(PageHeader), new PropertyMetadata(null, (d, e) =>
                ((PageHeader)d).DeleteButton.Visibility = e.NewValue == null ? Visibility.Collapsed : Visibility.Visible));

        /// <summary>
        /// Default null until the page binds a Visit.
        /// </summary>
        public static readonly DependencyProperty VisitProperty = DependencyProperty.Register("Visit", typeof(Visit),
            typeof(PageHeader), new PropertyMetadata(null));

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings set the dependency
        /// property directly and skip them, so logic added to a setter would not run on a bound
        /// change.
        /// </summary>
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public ICommand CancelButtonCommand
        {
            get => (ICommand)GetValue(CancelButtonCommandProperty);
            set => SetValue(CancelButtonCommandProperty, value);
        }

        public ICommand SaveButtonCommand
        {
            get => (ICommand)GetValue(SaveButtonCommandProperty);
            set => SetValue(SaveButtonCommandProperty, value);
        }

        public ICommand DeleteButtonCommand
        {
            get => (ICommand)GetValue(DeleteButtonCommandProperty);
            set => SetValue(DeleteButtonCommandProperty, value);
        }

        public Visit Visit
        {
            get => (Visit)GetValue(VisitProperty);
            set => SetValue(VisitProperty, value);
        }

        public PageHeader()
        {
            InitializeComponent();
            // Needed because the change callback fires only when the value moves away from its
            // null default; a page that never sets a delete command would otherwise keep the
            // button's initial visibility.
            DeleteButton.Visibility = Visibility.Collapsed;
        }
    }
}
