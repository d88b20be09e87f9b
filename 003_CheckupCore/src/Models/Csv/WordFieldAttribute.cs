/*
 * Attribute that tags a member with a field name string, returned by WordField; several may sit on
 * one member, and NamedInt defaults to zero.
 */
using System;

namespace Checkup.Core.Models.Csv
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class WordFieldAttribute : Attribute
    {
        private readonly string _wordField;
        public WordFieldAttribute(string wordField)
        {
            _wordField = wordField;
        }

        public string WordField => _wordField;

        public int NamedInt { get; set; } = 0;
    }
}
