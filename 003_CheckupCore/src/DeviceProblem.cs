namespace Checkup.Core;

/// <summary>
/// Устройство, о котором Windows сообщает ошибку.
/// </summary>
public sealed record DeviceProblem(string Name, string Class, int ErrorCode, bool IsNetwork);
