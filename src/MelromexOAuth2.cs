/*
 * Posts the configured API key as JSON to the auth URL and deserializes the reply into a
 * MelromexAuthorization, which MelromexRequestToken then caches.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Melromex
{
    internal class MelromexOAuth2
    {
        public MelromexAuthorization Request()
        {
            var Melromex = new Melromex();

            // The key is spliced in unescaped, so it must not contain quotes or backslashes.
            var apiRequest = "{\"api_key\": \"" + Melromex.ApiKey + "\"}";
            var response = new MelromexAuthorization();

            using (var req = new WebClient())
            {
                req.Headers.Set("Content-Type", "application/json");
                req.Headers.Set("Accept", "application/json");

                // UploadString sends a POST, and an error status throws a WebException that
                // reaches the caller.
                var result = req.UploadString(Melromex.getUrlAuth(), apiRequest);

                response = JsonConvert.DeserializeObject<MelromexAuthorization>(result);
            }
            return response;
        }
    }
}
