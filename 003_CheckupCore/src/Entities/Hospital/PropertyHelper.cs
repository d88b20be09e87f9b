/*
 * Reads a type's public fields or properties into name-to-value dictionaries. GetValue(null) reads
 * them without an instance, so every public member returned must be static, and the property
 * version skips one named Properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core.Entities.Hospital
{
    public static class PropertyHelper
    {
        public static Dictionary<string,object> GeneratePublicFieldsList(Type type)
        {
            return type.GetFields().ToDictionary(p => p.Name, p => p.GetValue(null));
        }

        public static Dictionary<string,object> GeneratePublicPropertiesList(Type type)
        {
            return type.GetProperties().Where(p=>p.Name!="Properties").ToDictionary(p => p.Name, p => p.GetValue(null));
        }
    }
}
