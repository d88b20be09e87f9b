/*
 * Keeps every base threshold unchanged and exposes one shared instance.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class ClercricalVisionRequirement : BaseJobVisionRequirement
    {
        public static ClercricalVisionRequirement Default { get; } = new ClercricalVisionRequirement();
    }
}
