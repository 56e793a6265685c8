// Stand-in for the Melromex member service, which can't be had here: a small in-memory web app
// on loopback, written from what src/ sends and reads. Start:
//   dotnet run --project stubs/MelromexStub -- <base url> <api key> [invoices file]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace MelromexStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(args[0], args[1], args.Length > 2 ? args[2] : null).WaitForShutdown();
        }

        /// <summary>
        /// Starts the stand-in on url; only apiKey buys a token, and invoicesFile (a JSON object
        /// keyed by cpf, each value an array of invoices) answers the invoice lookups.
        /// </summary>
        public static WebApplication Start(string url, string apiKey, string invoicesFile)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();

            var tokens = new ConcurrentDictionary<string, bool>();
            var members = new ConcurrentDictionary<string, JsonObject>();
            var invoices = invoicesFile == null ? new JsonObject() : JsonNode.Parse(File.ReadAllText(invoicesFile)).AsObject();
            var success = new { success = "true" };

            app.Use(async (context, next) =>
            {
                if (context.Request.Path != "/auth" && !tokens.ContainsKey(context.Request.Headers.Authorization.ToString()))
                {
                    await Error(401, "invalid token").ExecuteAsync(context);
                    return;
                }
                await next(context);
            });

            app.MapPost("/auth", (JsonObject body) =>
            {
                if ((string)body["api_key"] != apiKey)
                    return Error(401, "invalid api key");

                var token = Guid.NewGuid().ToString("N");
                tokens["Bearer " + token] = true;
                return Results.Json(new { token_type = "Bearer", expires_in = 3600, access_token = token });
            });

            app.MapPost("/associateds", (JsonObject member) =>
            {
                var cpf = (string)member["cpf_cnpj"];
                if (string.IsNullOrEmpty(cpf))
                    return Error(422, "cpf_cnpj is required");

                member["created_at"] = new JsonObject { ["date"] = DateTime.Now };
                return members.TryAdd(cpf, member) ? Results.Json(success, statusCode: 201) : Error(409, "cpf_cnpj already exists");
            });

            app.MapGet("/associateds/{cpf}", (string cpf) =>
                members.TryGetValue(cpf, out var member) ? Results.Json(member) : Error(404, "associated not found"));

            app.MapPut("/associateds", (JsonObject member) =>
            {
                var cpf = (string)member["cpf_cnpj"];
                if (cpf == null || !members.TryGetValue(cpf, out var stored))
                    return Error(404, "associated not found");

                member["created_at"] = stored["created_at"]?.DeepClone();
                members[cpf] = member;
                return Results.Json(success);
            });

            app.MapDelete("/associateds/{cpf}", (string cpf) =>
                members.TryRemove(cpf, out _) ? Results.Json(success) : Error(404, "associated not found"));

            app.MapGet("/invoices/{cpf}", (string cpf) =>
                Results.Json(invoices[cpf]?.DeepClone() ?? new JsonArray()));

            app.Start();
            return app;
        }

        private static IResult Error(int status, string reason)
        {
            return Results.Json(new { error = reason }, statusCode: status);
        }
    }
}
