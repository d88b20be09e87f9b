using System;
using Checkup.Core.Helper;
using ReactiveUI;

namespace Checkup.Client.Core.Converters
{
    /// <summary>
    /// Shows a DateTime as text in bindings: hint "date" gives the date only, "datetime" (or no
    /// hint) the date and time.
    /// </summary>
    public class DateTimeToString : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            return fromType == typeof(DateTime) && toType == typeof(string) ? 100 : 0;
        }

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            if (from is not DateTime dateTime)
            {
                result = null;
                return false;
            }

            result = conversionHint as string == "date"
                ? ConversionHelperCore.ToDate(dateTime)
                : ConversionHelperCore.ToDateTime(dateTime);
            return true;
        }
    }
}
