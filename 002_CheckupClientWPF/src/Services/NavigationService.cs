/*
 * Wraps the root Frame and caches the last SearchPage it displayed, so later navigation to the
 * search page reuses that instance and its state. The cache fills from the Navigated event, and
 * both Navigate and URI navigation started elsewhere are redirected to it. RootFrame must be set
 * first.
 */
using Checkup.Client.Core.Services;
using Checkup.Client.WPF.Views;
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Checkup.Client.WPF.Services
{
    public class NavigationService : INavigationService
    {
        private Page _cacheSearchPage;
        private Frame _rootFrame;

        public Frame RootFrame
        {
            get => _rootFrame;
            set
            {
                // Unhooks the previous frame so its events no longer touch the cache.
                if (_rootFrame != null)
                {
                    _rootFrame.Navigated -= RootFrame_Navigated;
                    _rootFrame.Navigating -= _rootFrame_Navigating;
                }
                this._rootFrame = value;
                _rootFrame.Navigated += RootFrame_Navigated;
                _rootFrame.Navigating += _rootFrame_Navigating;
            }
        }

        private void _rootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.Uri != null && e.Uri.OriginalString.Contains(PageList.SearchPage.OriginalString, StringComparison.InvariantCultureIgnoreCase))
                if (_cacheSearchPage != null)
                {
                    // Navigating to the page object raises this event again with a null Uri, so
                    // the redirect does not loop.
                    e.Cancel = true;
                    _rootFrame.Navigate(_cacheSearchPage);
                }
        }

        public bool CanGoBack => RootFrame.CanGoBack;

        public void GoBack()
        {
            RootFrame.GoBack();
        }

        public bool Navigate(Uri uri)
        {
            // Uri equality here is exact; the Navigating handler also catches looser,
            // case-insensitive matches.
            if (uri == PageList.SearchPage)
                if (_cacheSearchPage != null)
                    return RootFrame.Navigate(_cacheSearchPage);
            return RootFrame.Navigate(uri);
        }

        private void RootFrame_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Content is SearchPage p)
                _cacheSearchPage = p;
        }
    }
}
