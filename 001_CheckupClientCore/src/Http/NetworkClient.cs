/*
 * Turns each HTTP call into a cold observable. Each method resolves the url with ToUri, sends
 * inside Observable.FromAsync with the subscription's cancellation token, and maps the status
 * through ToResponse. GetJsonAsync and PostJsonAsync go through ReadJsonAsync, so their body is
 * read only on OK or Conflict. GetAsync returns the raw text for any status, and DeleteAsync
 * returns only the status.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace Checkup.Client.Core.Http
{
    /// <summary>
    /// JSON over HTTP to the checkup server. A relative url is resolved against the ServerUrl
    /// setting (e.g. http://127.0.0.1:5000/api/); an absolute url is used as it is. Each call is
    /// sent when the returned observable is subscribed.
    /// </summary>
    public class NetworkClient
    {
        private readonly HttpClient _httpClient;
        private readonly IConfiguration _configuration;

        public NetworkClient(HttpClient httpClient, IConfiguration configuration)
        {
            _httpClient = httpClient;
            _configuration = configuration;
        }

        private Uri ToUri(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var absolute)
                ? absolute
                : new Uri(new Uri(_configuration["ServerUrl"]), url);
        }

        /// <summary>
        /// Only these seven codes are told apart; any other, such as 400 or 201, becomes
        /// UnknownError.
        /// </summary>
        private static Response ToResponse(HttpStatusCode statusCode)
        {
            return statusCode switch
            {
                HttpStatusCode.OK => Response.OK,
                HttpStatusCode.NoContent => Response.ContentDeleted,
                HttpStatusCode.Conflict => Response.Conflict,
                HttpStatusCode.NotFound => Response.NotFound,
                HttpStatusCode.Unauthorized => Response.Unauthorized,
                HttpStatusCode.Forbidden => Response.Forbidden,
                HttpStatusCode.InternalServerError => Response.InternalServerError,
                _ => Response.UnknownError
            };
        }

        /// <summary>
        /// The body is read on OK and on Conflict (where it is the server's stored copy);
        /// otherwise Result is default.
        /// </summary>
        private static async Task<(Response Response, T Result)> ReadJsonAsync<T>(HttpResponseMessage message)
        {
            // Disposing the message here releases the response whichever branch returns.
            using (message)
            {
                var response = ToResponse(message.StatusCode);
                if (response is not (Response.OK or Response.Conflict))
                {
                    return (response, default);
                }

                var json = await message.Content.ReadAsStringAsync().ConfigureAwait(false);
                return (response, JsonConvert.DeserializeObject<T>(json));
            }
        }

        public IObservable<(Response Response, T Result)> GetJsonAsync<T>(string url)
        {
            // FromAsync waits for a subscription and sends again on each new one; disposing the
            // subscription cancels the token given to GetAsync.
            return Observable.FromAsync(async token =>
                await ReadJsonAsync<T>(await _httpClient.GetAsync(ToUri(url), token).ConfigureAwait(false)).ConfigureAwait(false));
        }

        /// <summary>
        /// The answer is read back as the same T that was posted, so the reply to an insert or
        /// update must have the DTO's shape.
        /// </summary>
        public IObservable<(Response Response, T Result)> PostJsonAsync<T>(string url, T content)
        {
            return Observable.FromAsync(async token =>
            {
                using var body = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
                return await ReadJsonAsync<T>(await _httpClient.PostAsync(ToUri(url), body, token).ConfigureAwait(false)).ConfigureAwait(false);
            });
        }

        public IObservable<(Response Response, string Result)> GetAsync(string url)
        {
            return Observable.FromAsync(async token =>
            {
                using var message = await _httpClient.GetAsync(ToUri(url), token).ConfigureAwait(false);
                // Unlike the JSON calls, the body is read for every status, so an error page's
                // text also arrives in Result.
                return (ToResponse(message.StatusCode), await message.Content.ReadAsStringAsync(token).ConfigureAwait(false));
            });
        }

        public IObservable<Response> DeleteAsync(string url)
        {
            return Observable.FromAsync(async token =>
            {
                using var message = await _httpClient.DeleteAsync(ToUri(url), token).ConfigureAwait(false);
                return ToResponse(message.StatusCode);
            });
        }
    }
}
