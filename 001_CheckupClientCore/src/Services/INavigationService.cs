/*
 * Navigation contract offering back navigation guarded by CanGoBack and Uri navigation reporting a
 * bool.
 */
using System;

namespace Checkup.Client.Core.Services
{
    public interface INavigationService
    {
        bool CanGoBack { get; }
        void GoBack();

        bool Navigate(Uri uri);
    }
}
