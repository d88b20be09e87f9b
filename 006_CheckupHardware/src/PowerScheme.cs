/*
 * Power scheme identified by its Guid, paired with a display name.
 */
using Checkup.Core;

namespace Checkup.Hardware;

public sealed record PowerScheme(Guid Id, string Name);
