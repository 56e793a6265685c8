/*
 * Static calls for the associate and invoice endpoints. Each builds its URL from Melromex and
 * attaches a bearer token from the shared MelromexRequestToken cache; when the first attempt
 * fails, it forces a token renewal and tries once more. The two lookups use WebClient and retry on
 * any exception, leaving the second attempt unguarded so its exception reaches the caller. Create,
 * edit and delete use HttpClient, block on Result, retry on any non-success status and deserialize
 * whatever body the last attempt returned.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace Melromex
{
    public static class MelromexRequest
    {
        /// <summary>
        /// Consultar Associado
        /// </summary>
        /// <param name="cpf"></param>
        /// <returns></returns>
        public static Associated Associated(string cpf)
        {
            var Melromex = new Melromex();

            // The CPF is appended unencoded, so a value like 123 becomes associateds/123, and any
            // slash in it would add path segments.
            var url = Melromex.getUrlAssociateds() + "/" + cpf;
            // The token is fetched before the try block, so a failure to obtain the first token is
            // not retried.
            var authorization = "Bearer " + MelromexRequestToken.RequestToken();

            var response = new Associated();

            try
            {
                using (var req = new WebClient())
                {
                    req.Headers.Set("Content-Type", "application/json; charset=UTF-8");
                    req.Headers.Set("Accept", "application/json");
                    req.Headers.Set("Authorization", authorization);

                    req.Encoding = Encoding.UTF8;
                    // A non-success status makes DownloadData throw, which sends control to the
                    // retry below; the bytes are decoded as UTF-8 regardless of any charset the
                    // server names.
                    byte[] result = req.DownloadData(url);

                    response = JsonConvert.DeserializeObject<Associated>(Encoding.UTF8.GetString(result));
                }
            }
            catch (Exception ex)
            {
                // Reached on any exception, including a JSON parse error, not only a rejected
                // token.
                using (var req = new WebClient())
                {
                    req.Encoding = Encoding.UTF8;

                    // Passing true replaces the cached token for every later call in the process.
                    authorization = "Bearer " + MelromexRequestToken.RequestToken(true);

                    req.Headers.Set("Content-Type", "application/json");
                    req.Headers.Set("Accept", "application/json");
                    req.Headers.Set("Authorization", authorization);

                    // Not wrapped in a try, so a second failure propagates to the caller.
                    response = JsonConvert.DeserializeObject<Associated>(req.DownloadString(url));
                }
            }

            return response;
        }

        /// <summary>
        /// Adicionar Associado
        /// </summary>
        /// <param name="associated"></param>
        /// <returns></returns>
        public static MelromexMessage AssociatedCreate(Associated associated)
        {
            // The using declaration disposes the client when the method returns, and a new client
            // is made for each call.
            using var http = new HttpClient();

            var Melromex = new Melromex();

            var url = Melromex.getUrlAssociateds();
            var authorization = "Bearer " + MelromexRequestToken.RequestToken();

            AuthenticationHeaderValue authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
            http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

            // Property names are serialized as declared, so the body keys match Associated
            // exactly, and unset fields are sent as null.
            var content = new StringContent(JsonConvert.SerializeObject(associated), Encoding.UTF8, "application/json");
            var response = http.PostAsync(url, content);

            // Reading Result blocks until the response arrives; a network failure surfaces here as
            // an AggregateException and is not retried.
            if (!response.Result.IsSuccessStatusCode)
            {
                authorization = "Bearer " + MelromexRequestToken.RequestToken(true);
                authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
                http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

                // The same content object is posted again with the renewed token.
                response = http.PostAsync(url, content);
            }

            // The body of the last attempt is parsed whether it succeeded or not, so an error body
            // is returned as a MelromexMessage whose fields may be null.
            return JsonConvert.DeserializeObject<MelromexMessage>(response.Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Editar Associado
        /// </summary>
        /// <param name="associated"></param>
        /// <returns></returns>
        public static MelromexMessage AssociatedEdit(Associated associated)
        {
            using var http = new HttpClient();

            var Melromex = new Melromex();

            var url = Melromex.getUrlAssociateds();
            var authorization = "Bearer " + MelromexRequestToken.RequestToken();

            AuthenticationHeaderValue authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
            http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

            var content = new StringContent(JsonConvert.SerializeObject(associated), Encoding.UTF8, "application/json");
            // The PUT goes to the collection URL with no CPF in the path, so the body must
            // identify the record.
            var response = http.PutAsync(url, content);

            if (!response.Result.IsSuccessStatusCode)
            {
                authorization = "Bearer " + MelromexRequestToken.RequestToken(true);
                authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
                http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

                response = http.PutAsync(url, content);
            }

            // As in create, an error body is parsed too, so a failed edit can return a message
            // with null fields.
            return JsonConvert.DeserializeObject<MelromexMessage>(response.Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Deletar Associado
        /// </summary>
        /// <param name="cpf"></param>
        /// <returns></returns>
        public static MelromexMessage AssociatedDelete(string cpf)
        {
            using var http = new HttpClient();

            var Melromex = new Melromex();

            // Uses the same unencoded CPF path as the lookup.
            var url = Melromex.getUrlAssociateds() + "/" + cpf;
            var authorization = "Bearer " + MelromexRequestToken.RequestToken();

            AuthenticationHeaderValue authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
            http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

            // No body is sent; the CPF in the path selects the record.
            var response = http.DeleteAsync(url);

            if (!response.Result.IsSuccessStatusCode)
            {
                authorization = "Bearer " + MelromexRequestToken.RequestToken(true);
                authenticationHeaderValue = AuthenticationHeaderValue.Parse(authorization);
                http.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

                response = http.DeleteAsync(url);
            }

            // An empty reply body makes Json.NET return null here.
            return JsonConvert.DeserializeObject<MelromexMessage>(response.Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Consultar Boletos por CPF do associado
        /// </summary>
        /// <param name="cpf"></param>
        /// <returns></returns>
        public static List<Invoice> AssociatedInvoice(string cpf)
        {
            var Melromex = new Melromex();

            // Invoices are fetched by CPF in the path, the same way as the associate lookup.
            var url = Melromex.getUrlInvoices() + "/" + cpf;
            var authorization = "Bearer " + MelromexRequestToken.RequestToken();

            List<Invoice> response = new List<Invoice>();

            try
            {
                using (var req = new WebClient())
                {
                    req.Headers.Set("Content-Type", "application/json; charset=UTF-8");
                    req.Headers.Set("Accept", "application/json");
                    req.Headers.Set("Authorization", authorization);

                    req.Encoding = Encoding.UTF8;
                    byte[] result = req.DownloadData(url);

                    // The body must be a top-level JSON array; any other shape throws and triggers
                    // the retry.
                    response = JsonConvert.DeserializeObject<List<Invoice>>(Encoding.UTF8.GetString(result));
                }
            }
            catch (Exception ex)
            {
                using (var req = new WebClient())
                {
                    req.Encoding = Encoding.UTF8;

                    authorization = "Bearer " + MelromexRequestToken.RequestToken(true);

                    req.Headers.Set("Content-Type", "application/json");
                    req.Headers.Set("Accept", "application/json");
                    req.Headers.Set("Authorization", authorization);

                    // The retry is unguarded, so its failure reaches the caller instead of the
                    // empty list.
                    response = JsonConvert.DeserializeObject<List<Invoice>>(req.DownloadString(url));
                }
            }

            return response;
        }
    }
}
