/*
 * Turns a Request into a form post and the server's JSON answer into a Response or LoginResponse.
 * Every send goes through post, which writes the sequence number and send time into the caller's
 * Request object itself. server must be set before the first send.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Posts a Request as JSON in the form field server.POST_METHOD_JSON_PACK (with the ExtraKeys
    /// fields) to server.APP_SERVER_SCRIPT_PATH and reads the JSON answer. Any failure gives null.
    /// </summary>
    public class Postman
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Shared by all Postman instances; Interlocked keeps the numbers distinct across threads,
        /// and the first send gets 1.
        /// </summary>
        private static int sequence;

        public ServerInfo server;

        public Task<Response> sendPackage(Request request)
        {
            return post<Response>(request);
        }

        public Task<LoginResponse> loginPaketiGönder(Request request)
        {
            return post<LoginResponse>(request);
        }

        /// <summary>
        /// Sends without waiting for the answer.
        /// </summary>
        public void sendPackageNoTask(Request request)
        {
            // The returned task is dropped. post catches every exception, so failures here pass
            // silently.
            post<Response>(request);
        }

        private async Task<T> post<T>(Request request) where T : Response
        {
            try
            {
                request.Sequence = Interlocked.Increment(ref sequence);
                request.Seal = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                // Copied so that adding the package field never grows server.ExtraKeys; a null
                // ExtraKeys throws here and post returns null.
                List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>(server.ExtraKeys);
                fields.Add(new KeyValuePair<string, string>(server.POST_METHOD_JSON_PACK, JsonConvert.SerializeObject(request)));

                HttpResponseMessage response = await client.PostAsync(server.APP_SERVER_SCRIPT_PATH, new FormUrlEncodedContent(fields)).ConfigureAwait(false);
                if (response.StatusCode != HttpStatusCode.OK)
                    return null;

                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch
            {
                return null;
            }
        }
    }
}
