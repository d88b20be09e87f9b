/*
 * Contract yielding clipboard contents as a sequence of string arrays.
 */
using System.Collections.Generic;

namespace Checkup.Client.Core.Services
{
    public interface IClipboardService
    {
        IEnumerable<string[]> ReadClipboard();
    }
}
