/*
 * Describes a model that can be enumerated as reflection PropertyInfo entries. Its values can also
 * be read or written by property name.
 */
using System.Collections.Generic;
using System.Reflection;

#nullable enable
namespace Checkup.Core.Models.Excel
{
    public interface IIndexableModel
        : IEnumerable<PropertyInfo>
    {
        PropertyInfo[] Properties { get; }
        
        /// <summary>
        /// The indexer takes and returns nullable objects, so a property value may be null.
        /// </summary>
        object? this[string propertyName] { get; set; }
    }
}
