/*
 * Wraps a double as IInterpretableData: the number can be read only as a boxed object through
 * Value, and both flags start false.
 */
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class DoubleData : IInterpretableData
    {
        private double ActualValue { get; set; }
        public bool IsInterpreted { get; set; }
        public bool IsNormal { get; set; }
        public object Value => ActualValue;

        public DoubleData(double value)
        {
            IsInterpreted = false;
            IsNormal = false;
            ActualValue = value;
        }
    }
}
