using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Checkup.Client.Core.Helper
{
    public static class JsonHelper
    {
        /// <summary>
        /// Writes the value as indented JSON to the stream.
        /// </summary>
        public static Task SerializeToFileStream<T>(T value, Stream stream, CancellationToken token = default)
        {
            return JsonSerializer.SerializeAsync(stream, value, new JsonSerializerOptions { WriteIndented = true }, token);
        }
    }
}
