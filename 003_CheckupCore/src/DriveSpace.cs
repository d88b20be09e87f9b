namespace Checkup.Core;

/// <summary>Capacity of one drive.</summary>
public sealed record DriveSpace(string Root, long FreeBytes, long TotalBytes);
