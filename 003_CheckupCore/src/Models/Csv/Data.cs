/*
 * Describes one CSV row as nine string properties, each tagged through ColumnName with its header
 * text; Port is read from the "Service" column. The public instance properties are looked up once
 * and cached, so callers can walk the columns without repeating the reflection for every row.
 */
using System.Linq;
using System.Reflection;

namespace Checkup.Core.Models.Csv
{
        public class Data
        {
            [ColumnName("Device name")]
            public string DeviceName { get; set; }

            [ColumnName("Object Name")]
            public string ObjectName { get; set; }

            [ColumnName("Vendor")]
            public string Vendor { get; set; }

            [ColumnName("From zone")]
            public string FromZone { get; set; }

            [ColumnName("To zone")]
            public string ToZone { get; set; }

            [ColumnName("Rule name")]
            public string RuleName { get; set; }

            [ColumnName("Source")]
            public string Source { get; set; }

            [ColumnName("Destination")]
            public string Destination { get; set; }

            [ColumnName("Service")]
            public string Port { get; set; }

            // Cached properties from reflection
            public static PropertyInfo[] Properties { get; private set; }

            /// <summary>
            /// Runs once before the type is first used. The static Properties itself is excluded by
            /// the Instance flag, so the array holds only the nine column properties.
            /// </summary>
            static Data()
            {
                Properties = typeof(Data).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            }
        }
}
