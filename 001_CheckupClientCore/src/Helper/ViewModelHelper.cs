using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Checkup.Core.Entities.Hospital;
using Newtonsoft.Json;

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
        };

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
