/*
 * Wraps a string as IInterpretableData in the same way as DoubleData: the text is exposed only as
 * an object through Value, and both flags start false.
 */
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class StringData : IInterpretableData
    {
        private string ActualValue { get; set; }
        public bool IsInterpreted { get; set; }
        public bool IsNormal { get; set; }
        public object Value => ActualValue;

        public StringData(string value)
        {
            IsInterpreted = false;
            IsNormal = false;
            ActualValue = value;
        }
    }
}
