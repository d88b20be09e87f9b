namespace Checkup.Core;

/// <summary>What one area freed, what it deleted and what it had to leave behind.</summary>
public sealed record CleanupResult(CleanupArea Area, long FreedBytes, int Deleted, int Skipped);

/// <summary>
/// Old, disposable files in named junk folders. Nothing outside
/// <see cref="JunkFolder.Path"/> is ever named by a result.
/// </summary>
public static class JunkWalker
{
	/// <summary>
	/// <c>Temp</c> or <c>Tmp</c> by name. A folder named only with digits falls through to the
	/// parent's name, so a layer at <c>%TEMP%\3\</c> is decided by the <c>Temp</c> above it.
	/// A drive root is never taken for a temp folder.
	/// </summary>
	public static bool LooksLikeTemp(string path)
	{
		if (string.IsNullOrWhiteSpace(path)) { return false; }

		string full;
		// Trailing separators are trimmed so GetFileName returns the last segment rather than an
		// empty string for a path like "...\Temp\".
		try { full = Path.GetFullPath(path).TrimEnd('\\', '/'); }
		catch (Exception e) when (e is ArgumentException or NotSupportedException or PathTooLongException)
		{ return false; }

		var root = Path.GetPathRoot(full);
		// A path no longer than its own root, such as "C:\" trimmed to "C:", is a drive root and
		// is rejected here.
		if (root is not null && full.Length <= root.TrimEnd('\\', '/').Length)
		{ return false; }

		var name = Path.GetFileName(full);
		if (IsTempName(name)) { return true; }
		// The length check matters because All is true for an empty name.
		return name.Length > 0 && name.All(char.IsAsciiDigit)
			&& IsTempName(Path.GetFileName(Path.GetDirectoryName(full) ?? ""));
	}

	private static bool IsTempName(string name) =>
		name.Equals("Temp", StringComparison.OrdinalIgnoreCase) || name.Equals("Tmp", StringComparison.OrdinalIgnoreCase);

	/// <summary>Size and count of what these folders hold now. Nothing is measured through a link.</summary>
	public static (long Bytes, int Count) Measure(IEnumerable<JunkFolder> folders, DateTime nowUtc, CancellationToken cancel)
	{
		long bytes = 0; int count = 0;
		foreach (var folder in folders)
		{
			foreach (var file in Files(folder, nowUtc, cancel)) { bytes += file.Length; count++; }
		}
		return (bytes, count);
	}

	/// <summary>
	/// Removes the matching files, then the directories that end up empty. What cannot be
	/// deleted, because it is held open or access is denied, is counted aside.
	/// </summary>
	public static (long FreedBytes, int Deleted, int Skipped) Delete(IEnumerable<JunkFolder> folders, DateTime nowUtc, CancellationToken cancel)
	{
		long freed = 0; int deleted = 0, skipped = 0;
		foreach (var folder in folders)
		{
			foreach (var file in Files(folder, nowUtc, cancel))
			{
				try
				{
					// The length is read before deleting, so a file whose Delete throws adds
					// nothing to the freed bytes and is only counted as skipped.
					var length = file.Length;
					file.Delete();
					freed += length; deleted++;
				}
				catch (Exception e) when (e is IOException or UnauthorizedAccessException) { skipped++; }
			}
			// Directories are pruned only after the file pass, so a directory emptied by that pass
			// can be removed as well.
			RemoveEmptyDirs(new DirectoryInfo(folder.Path), folder, nowUtc, root: true, cancel);
		}
		return (freed, deleted, skipped);
	}

	/// <summary>Every disposable file in the folder, outside links and skipped top-level directories.</summary>
	public static IEnumerable<FileInfo> Files(JunkFolder folder, DateTime nowUtc, CancellationToken cancel)
	{
		var root = new DirectoryInfo(folder.Path);
		if (!root.Exists || IsLink(root)) { yield break; }

		var stack = new Stack<DirectoryInfo>();
		stack.Push(root);
		while (stack.Count > 0)
		{
			// Cancellation is checked once per directory and surfaces as an exception to the
			// caller, so Measure and Delete return no partial totals.
			cancel.ThrowIfCancellationRequested();
			var dir = stack.Pop();
			FileSystemInfo[] entries;
			// A directory that cannot be listed is skipped with all its contents and is not
			// counted as skipped.
			try { entries = dir.GetFileSystemInfos(); }
			catch (Exception e) when (e is IOException or UnauthorizedAccessException or System.Security.SecurityException)
			{ continue; }

			// The skip list applies only to direct children of the root. The reference comparison
			// holds because the root object itself was pushed.
			var atRoot = ReferenceEquals(dir, root);
			foreach (var entry in entries)
			{
				// Links are neither followed nor yielded, so nothing outside the folder is
				// reached.
				if (IsLink(entry)) { continue; }
				if (entry is DirectoryInfo sub)
				{
					if (!(atRoot && IsSkipped(folder, sub))) { stack.Push(sub); }
					continue;
				}
				if (entry is FileInfo file && IsJunk(file, folder.MinAge, nowUtc)) { yield return file; }
			}
		}
	}

	/// <summary>
	/// Disposable: not read-only or system attributed, and untouched for at least
	/// <paramref name="minAge"/>  -  whichever of the dates is later, because a file can keep an
	/// old creation time from whatever it was extracted from, and this is about when it was used.
	/// </summary>
	private static bool IsJunk(FileInfo file, TimeSpan minAge, DateTime nowUtc)
	{
		if ((file.Attributes & (FileAttributes.ReadOnly | FileAttributes.System)) != 0) { return false; }
		// A file created 30 days ago but written 2 days ago counts as 2 days old.
		var used = file.LastWriteTimeUtc > file.CreationTimeUtc ? file.LastWriteTimeUtc : file.CreationTimeUtc;
		return nowUtc - used >= minAge;
	}

	private static bool IsLink(FileSystemInfo entry) => (entry.Attributes & FileAttributes.ReparsePoint) != 0;

	private static bool IsSkipped(JunkFolder folder, DirectoryInfo sub) =>
		folder.SkipDirs is { } skip && skip.Contains(sub.Name, StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Empty directories left behind, bottom-up. Never the root, and only ones old enough  -  a
	/// directory created since is left alone.
	/// </summary>
	private static void RemoveEmptyDirs(DirectoryInfo dir, JunkFolder folder, DateTime nowUtc, bool root, CancellationToken cancel)
	{
		cancel.ThrowIfCancellationRequested();
		if (!dir.Exists || IsLink(dir)) { return; }

		DirectoryInfo[] subs;
		try { subs = dir.GetDirectories(); }
		catch (Exception e) when (e is IOException or UnauthorizedAccessException or System.Security.SecurityException)
		{ return; }

		foreach (var sub in subs)
		{
			if (!(root && IsSkipped(folder, sub))) { RemoveEmptyDirs(sub, folder, nowUtc, root: false, cancel); }
		}
		// Children are handled first, which makes removal bottom-up, and the root itself always
		// stays.
		if (root) { return; }

		try
		{
			// Refresh drops the snapshot taken when the parent was listed, because that state may
			// be stale after the children were removed.
			dir.Refresh();
			if (nowUtc - dir.CreationTimeUtc >= folder.MinAge && !dir.EnumerateFileSystemInfos().Any()) { dir.Delete(); }
		}
		catch (Exception e) when (e is IOException or UnauthorizedAccessException or System.Security.SecurityException)
		{ }
	}
}
