/*
 * Attribute that tags a member with a column name string, returned by ColumnName. AllowMultiple
 * lets one member carry several names, and NamedInt defaults to zero.
 */
using System;

namespace Checkup.Core.Models.Csv
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class ColumnNameAttribute : Attribute
    {
        private readonly string _columnName;
        public ColumnNameAttribute(string columnName)
        {
            _columnName = columnName;
        }

        public string ColumnName => _columnName;

        public int NamedInt { get; set; } = 0;
    }
}
