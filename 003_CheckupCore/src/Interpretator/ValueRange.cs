/*
 * Parses interval strings such as "[140000,400000]" into DoubleRange bounds and pairs each with a
 * normal flag, a result text and a suggestion text. A NormalValue groups ranges for a gender and
 * turns a number into an InterpretationModel from the range that holds it. CheckupItem groups
 * NormalValue entries under an abbreviation.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Checkup.Core.Models.Excel;

namespace Checkup.Core.Interpretator
{
    public struct DoubleRange
    {
        public DoubleRange(double? min, RangeOperation minOp, double? max, RangeOperation maxOp)
        {
            Min = min;
            MinOperation = minOp;
            Max = max;
            MaxOperation = maxOp;
        }

        public double? Min { get; }
        public RangeOperation MinOperation { get; }
        public double? Max { get; }
        public RangeOperation MaxOperation { get; }

        /// <summary>
        /// Both bounds must pass. A comparison against a null bound or NaN is false, so such a
        /// value is out of range. With the infinite bounds that ValueRange supplies, an open end
        /// accepts every finite value.
        /// </summary>
        public bool IsInRange(double value)
        {
            bool lower = false, upper = false;
            switch (MinOperation)
            {
                case RangeOperation.Include:
                    lower = value >= Min;
                    break;
                case RangeOperation.NotInclude:
                    lower = value > Min;
                    break;
            }
            
            switch (MaxOperation)
            {
                case RangeOperation.Include:
                    upper = value <= Max;
                    break;
                case RangeOperation.NotInclude:
                    upper = value < Max;
                    break;
            }

            return lower && upper;
        }
    }
    
    public class ValueRange
    {
        // A single range to examine value pair item
        public DoubleRange Range { get; }

        public bool IsInRange(double value)
        {
            return Range.IsInRange(value);
        }

        public bool Normal { get; }
        public string Result { get; }
        public string Suggestion { get; }

        /// <summary>
        /// Captures an opening bracket, optional unsigned numbers with an optional fraction, a
        /// comma and a closing bracket. The pattern is unanchored, so the first matching substring
        /// is used.
        /// </summary>
        private static readonly Regex RangeEx =
            new Regex(@"(?<minop>\[|\()(?<min>(?>\d+\.\d+)|\d+)*,(?<max>(?>\d+\.\d+)|\d+)*(?<maxop>\]|\))",
                RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public ValueRange(string range, bool normal = true, string result = "ปกติ", string suggestion = "")
        {
            RangeEx.Matches(range);
            var match = RangeEx.Match(range);
            if (match.Success)
            {
                // A missing number leaves the bound infinite. For example, "(,4000)" gives an
                // excluded min of -∞ and an excluded max of 4000, so 3999.9 is in range and 4000
                // is not.
                var min = double.NegativeInfinity;
                var max = double.PositiveInfinity;
                if (match.Groups["min"].Success)
                {
                    // InvariantCulture makes "3.5" parse with a dot under any current culture.
                    min = double.Parse(match.Groups["min"].Value, NumberStyles.AllowDecimalPoint,
                        CultureInfo.InvariantCulture);
                }

                if (match.Groups["max"].Success)
                {
                    max = double.Parse(match.Groups["max"].Value, NumberStyles.AllowDecimalPoint,
                        CultureInfo.InvariantCulture);
                }

                // Equal bounds are accepted: "[5,5]" holds only 5 and "(5,5)" holds nothing.
                if (min > max)
                {
                    throw new ArgumentException("Min value is more than Max value", nameof(range));
                }

                var minop = match.Groups["minop"].Value == "[" ? RangeOperation.Include : RangeOperation.NotInclude;
                var maxop = match.Groups["maxop"].Value == "]" ? RangeOperation.Include : RangeOperation.NotInclude;
                Range = new DoubleRange(min, minop, max, maxop);
            }
            else
            {
                throw new ArgumentException("Unable to parse numerical range", nameof(range));
            }

            Normal = normal;
            Result = result;
            Suggestion = suggestion;
        }
    }

    public class CheckupItem
    {   
        // Name of item
        public string Name { get;  }
        
        // Abbreviation of item
        public string Abbreviation { get;  }
        
        // Normal or Interpretation is based on groups of value range
        public NormalValue[] NormalValues { get; }

        public CheckupItem(string name, string abbv, NormalValue[] normalsValues)
        {
            Name = name;
            Abbreviation = abbv;
            NormalValues = normalsValues;
        }
    }

    public class NormalValue
    {
        private ValueRange[] Ranges { get;  }

        /// <summary>
        /// Scans every range and keeps the last one containing the value. A new model comes back
        /// even when nothing matches, with Result and Suggestion unset.
        /// </summary>
        public InterpretationModel CheckValue(double value)
        {
            InterpretationModel checkupModel = new InterpretationModel();
            foreach (var range in Ranges)
            {
                if(range.IsInRange(value))
                {
                    checkupModel.IsNormal = range.Normal;
                    checkupModel.Result = range.Result;
                    checkupModel.Suggestion = range.Suggestion;
                }
            }
            return checkupModel;
        }

        /// <summary>
        /// Defaults to both flags, so entries built without a gender accept either.
        /// </summary>
        public CheckupGender Gender { get; } = CheckupGender.Male | CheckupGender.Female;

        public NormalValue(ValueRange[] ranges)
        {
            Ranges = ranges;
        }

        public NormalValue(CheckupGender gender, ValueRange[] ranges)
        {
            Gender = gender;
            Ranges = ranges;
        }
    }
}
