/*
 * Pairs a RESULTMEMO text with its ENTRYDATETIME timestamp and has no key.
 */
using System;

namespace Checkup.Core.Dtos.Hospitals
{
    public class XrayResult
    {
        public string RESULTMEMO { get; set; }
        public DateTime ENTRYDATETIME { get; set; }
    }
}
