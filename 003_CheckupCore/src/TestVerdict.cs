namespace Checkup.Core;

// A Status is the shorthand that goes into the log export; the kind is what the UI
// steers by – new conclusions just extend the enum.
public sealed record TestVerdict(TestVerdictKind Kind, Status Status, string Text);
