/*
 * Reads one Candidate field out of a two-item tuple bound as the value, with the string converter
 * parameter choosing the field.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Hospital;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace Checkup.Client.WPF.Converters
{
    internal class ValueTupleBindingConvertor : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a tuple of exactly two items, a Candidate first and a VNMST_Entity
            // second; anything else throws ArgumentException rather than passing through.
            if (value is ITuple valueTuple && valueTuple.Length == 2
                && valueTuple[0] is Candidate candidate && valueTuple[1] is VNMST_Entity hospitalEntity)
            {
                // Only "HospitalNumber", "Name" and "Surname" are recognised; other strings throw
                // ArgumentOutOfRangeException, and a non-string parameter throws
                // ArgumentException.
                return parameter is string s ? s switch
                {
                    "HospitalNumber" => candidate.HospitalNumber,
                    "Name" => candidate.Name,
                    "Surname" => candidate.Surname,
                    _ => throw new ArgumentOutOfRangeException(nameof(parameter)),
                } : throw new ArgumentException(nameof(parameter));
            }
            throw new ArgumentException(nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
