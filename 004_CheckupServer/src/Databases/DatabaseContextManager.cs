/*
 * Hands out checkup contexts built from the IConfiguration registered in Splat's locator. Each
 * read of InstanceCheckUpContext returns a fresh, caller-owned context, and
 * RefreshScopedCheckUpDbContext disposes and replaces the one long-lived shared context.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Splat;

namespace Checkup.Server.Databases
{
    public class DatabaseContextManager
    {
        public CheckUpDbContext InstanceCheckUpContext
            => new CheckUpDbContext(Locator.Current.GetService<IConfiguration>());

        public CheckUpDbContext ScopedCheckUpContext { get; private set; }

        public DatabaseContextManager()
        {
            ScopedCheckUpContext = NewCheckUpDbContext();
        }

        public CheckUpDbContext RefreshScopedCheckUpDbContext()
        {
            // Disposing first means any earlier reference to the scoped context is unusable after
            // a refresh.
            ScopedCheckUpContext.Dispose();
            ScopedCheckUpContext = NewCheckUpDbContext();
            return ScopedCheckUpContext;
        }

        private CheckUpDbContext NewCheckUpDbContext()
        {
            return ScopedCheckUpContext = new CheckUpDbContext(Locator.Current.GetService<IConfiguration>());
        }
    }
}
