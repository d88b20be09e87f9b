/*
 * Base class for the result models. It collects the public properties of T that carry DataMember
 * and exposes them in two ways: an indexer that gets or sets a value by property name, and an
 * enumeration of PropertyInfo. T must be the deriving type, because getters and setters run
 * against this.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public abstract class IndexableModel<T> : IIndexableModel, IEnumerable<PropertyInfo>
    {
        /// <summary>
        /// Filled once for each instance from typeof(T), not GetType(), so properties declared only
        /// on a further subclass are left out.
        /// </summary>
        private readonly PropertyInfo[] _properties
            = typeof(T).GetProperties().Where(p=>p.GetCustomAttribute<DataMemberAttribute>() != null).ToArray();

        public PropertyInfo[] Properties => _properties;
        public object this[string propertyName]
        {
            get
            {
                // First throws InvalidOperationException when no property has that exact,
                // case-sensitive name. On the setter, a value of the wrong type makes SetValue
                // throw.
                var property = Properties.First(p => p.Name == propertyName);
                return property.GetValue(this);
            }
            set
            {
                var property = Properties.First(p => p.Name == propertyName);
                property.SetValue(this, value);
            }
        }

        public IEnumerator<PropertyInfo> GetEnumerator()
        {
            foreach (var property in _properties)
            {
                yield return property;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _properties.GetEnumerator();
        }
    }
}
