using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Checkup.Core.Entities.Hospital;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Checkup.Client.Core.Helper
{
    /// <summary>
    /// Data the view models keep as JSON bytes in an entity (LabHolder.LabViewJson,
    /// ReportData.ConfinedSpaceAndHeightReportJSON). References are kept, so a lab item's Group
    /// points at its group again after loading, and the type of each lab item is kept.
    /// </summary>
    public static class ViewModelHelper
    {
        private static readonly JsonSerializerSettings JsonSettings = new()
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new CheckupTypesBinder(),
        };

        /// <summary>
        /// The JSON comes back from the server: only Checkup.Core's types and the framework's
        /// collections of them are made from the type names it carries.
        /// </summary>
        private sealed class CheckupTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                return Allowed(type) ? type : throw new JsonSerializationException($"Type {typeName} is not read from JSON.");
            }

            private static bool Allowed(Type type) =>
                (type.Assembly == typeof(LabItem).Assembly
                 || type.Namespace is "System.Collections.Generic" or "System.Collections.ObjectModel")
                && type.GetGenericArguments().All(Allowed);
        }

        public static Task<ICollection<LabGroupItem>> LoadLabFromJSON(byte[] json)
        {
            return LoadFromJson<ICollection<LabGroupItem>>(json);
        }

        public static Task<T> LoadFromJson<T>(byte[] json)
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(json), JsonSettings));
        }

        public static byte[] SaveToJson<T>(T value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, JsonSettings));
        }
    }
}
