using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Checkup.Core;

/// <summary>
/// SHA-256 checksums of the helper tools, pinned at fetch time and embedded as a resource.
/// </summary>
public static class ToolHashes
{
    public const string ResourceName = "tools.sha256";

    static readonly Lazy<IReadOnlyDictionary<string, string>> EmbeddedHashes = new(LoadEmbedded);
    public static IReadOnlyDictionary<string, string> Embedded => EmbeddedHashes.Value;

    /// <summary>Parse shasum's <c>hash  filename</c> lines; anything that is not one is ignored.</summary>
    public static IReadOnlyDictionary<string, string> Parse(string text)
    {
        var outDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var line in text.Split('\n'))
        {
            var t = line.Trim();
            if (t.Length == 0 || t[0] == '#') continue;
            var parts = t.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // Splits only at the first space or tab; TrimEntries strips the second space of the
            // two-space format. A repeated filename keeps its last hash.
            if (parts.Length == 2 && parts[0].Length == 64 && parts[0].All(Uri.IsHexDigit))
                outDict[parts[1]] = parts[0].ToLowerInvariant();
        }
        return outDict;
    }

    public static string Sha256Hex(Stream content) =>
        Convert.ToHexString(SHA256.HashData(content)).ToLowerInvariant();

    /// <summary>
    /// Compare a file against the pinned set. A file the set does not name - which is every file
    /// when the set is missing or empty - is <see cref="ToolCheck.NotListed"/>; one whose hash
    /// differs is <see cref="ToolCheck.Mismatch"/>.
    /// </summary>
    public static ToolCheck Verify(IReadOnlyDictionary<string, string> expected, string fileName, Stream content)
    {
        if (!expected.TryGetValue(fileName, out var want)) return ToolCheck.NotListed;
        // Hashes from the stream's current position to its end.
        return Sha256Hex(content) == want ? ToolCheck.Ok : ToolCheck.Mismatch;
    }

    static IReadOnlyDictionary<string, string> LoadEmbedded()
    {
        using var stream = typeof(ToolHashes).Assembly.GetManifestResourceStream(ResourceName);
        // With no resource, every file verifies as NotListed.
        if (stream is null) return new Dictionary<string, string>();
        using var reader = new StreamReader(stream);
        return Parse(reader.ReadToEnd());
    }
}
