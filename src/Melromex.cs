/*
 * Reads the API key and base URL from appSettings when constructed and forms each endpoint URL by
 * appending a fixed segment; every token and request call builds a fresh instance.
 */
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melromex
{
    internal class Melromex
    {
        public string ApiKey { get; private set; }
        public string ApiUrl { get; private set; }

        public Melromex()
        {
            ApiKey = ConfigurationManager.AppSettings["MelromexApiKey"];
            ApiUrl = ConfigurationManager.AppSettings["MelromexApiUrl"];
        }
        
        public string getUrlAuth()
        {
            // No separator is added, so the configured base URL must end with a slash.
            return ApiUrl + "auth";
        }

        public string getUrlAssociateds()
        {
            return ApiUrl + "associateds";
        }

        public string getUrlInvoices()
        {
            return ApiUrl + "invoices";
        }
    }
}
