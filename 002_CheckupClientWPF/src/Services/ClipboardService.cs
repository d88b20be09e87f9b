/*
 * Reads clipboard Unicode text as a table of tab-separated cells, or returns null when no text is
 * present.
 */
using Checkup.Client.Core.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Checkup.Client.WPF.Services
{
    public class ClipboardService : IClipboardService
    {
        public IEnumerable<string[]> ReadClipboard()
        {
            var clip = Clipboard.GetDataObject();
            if (clip != null)
                if (clip.GetDataPresent(DataFormats.UnicodeText))
                {
                    // Outer line breaks are trimmed first, so "x<TAB>y\r\n" gives one row [x, y]
                    // rather than a trailing empty row.
                    return (clip.GetData(DataFormats.UnicodeText) as string).Trim('\r', '\n').Split("\r\n").Select((string text) => text.Split('\t'));
                }
            return null;
        }
    }
}
