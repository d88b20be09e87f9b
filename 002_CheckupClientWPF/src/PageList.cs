/*
 * Holds one relative address per page, so callers name a page by property instead of repeating its
 * path. Each Uri is built once, when the class is first used, and every caller shares it. The
 * paths point at XAML files under src/Views. A wrong or moved path shows up only when that page is
 * navigated to, not at build time.
 */
using System;

namespace Checkup.Client.WPF
{
    /// <summary>
    /// Addresses of the pages that NavigationService opens in the main window's frame.
    /// </summary>
    public static class PageList
    {
        public static Uri SearchPage { get; } = new Uri("/src/Views/SearchPage.xaml", UriKind.Relative);
        public static Uri CheckUpPage { get; } = new Uri("/src/Views/CheckUpPage.xaml", UriKind.Relative);
        public static Uri SettingPage { get; } = new Uri("/src/Views/SettingPage.xaml", UriKind.Relative);
        /// <summary>
        /// StatisticPage opens Statistics/Summary.xaml, a file not named after the property, so
        /// search by path when tracing it.
        /// </summary>
        public static Uri StatisticPage { get; } = new Uri("/src/Views/Statistics/Summary.xaml", UriKind.Relative);
        public static Uri CheckupManagementPage { get; } = new Uri("/src/Views/Checkups/CheckupManagementPage.xaml", UriKind.Relative);
        public static Uri HNAvailabilityCheck { get; } = new Uri("/src/Views/Checkups/HNAvailabilityCheckPage.xaml", UriKind.Relative);
        public static Uri ParticipantPage { get; } = new Uri("/src/Views/Checkups/ParticipantPage.xaml", UriKind.Relative);
        public static Uri LabPage { get; } = new Uri("/src/Views/Operations/LabPage.xaml", UriKind.Relative);
        public static Uri SpirometryPage { get; } = new Uri("/src/Views/Operations/SpirometryPage.xaml", UriKind.Relative);
        public static Uri AudiometryPage { get; } = new Uri("/src/Views/Operations/AudiometryPage.xaml", UriKind.Relative);
        public static Uri VisualAcuityPage { get; } = new Uri("/src/Views/Operations/VAPage.xaml", UriKind.Relative);
        public static Uri ColorBlindnessPage { get; } = new Uri("/src/Views/Operations/ishiharapage.xaml", UriKind.Relative);
        public static Uri OccupationalVisionPage { get; } = new Uri("/src/Views/Operations/OccupationalVisionPage.xaml", UriKind.Relative);
        public static Uri TaskSelector { get; } = new Uri("/src/Views/Operations/TaskPage.xaml", UriKind.Relative);
        /// <summary>
        /// ExportPage opens CertificatePage.xaml, and ConfinedHeightExport below opens the
        /// confined-space and height certificate page.
        /// </summary>
        public static Uri ExportPage { get; } = new Uri("/src/Views/Operations/CertificatePage.xaml", UriKind.Relative);
        public static Uri ConfinedHeightExport { get; } = new Uri("/src/Views/Operations/ConfinedSpaceHeightCertificatePage.xaml", UriKind.Relative);
    }
}
