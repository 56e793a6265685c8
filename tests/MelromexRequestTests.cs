using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The token cache is process-wide, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melromex.Tests
{
    /// <summary>
    /// Runs the stand-in member service on the tests' own address, with a tiny invoices file.
    /// </summary>
    public class StubFixture : IDisposable
    {
        /// <summary>
        /// A temporary path that GetTempFileName creates empty when the fixture is built. The
        /// constructor fills it and Dispose deletes it.
        /// </summary>
        public readonly string Invoices = Path.GetTempFileName();
        public WebApplication Stub;

        public StubFixture()
        {
            File.WriteAllText(Invoices, @"{""11122233344"": [
                {""id"": 1, ""year"": 2025, ""value_melromex"": 120.5, ""status"": ""paid"", ""paid_at"": ""2025-02-10T00:00:00"",
                 ""paid_value"": {""value_melromex"": [120.5], ""value_federated"": [0], ""total"": [120.5]}},
                {""id"": 2, ""year"": 2026, ""value_melromex"": 130, ""status"": ""open"", ""paid_at"": null}]}");
            Restart();
        }

        /// <summary>Starts the stand-in anew, forgetting its tokens and members; by default with the configured key.</summary>
        public void Restart(string apiKey = null)
        {
            // Stub is null on the first call, which comes from the constructor. The old instance
            // must be stopped first because the new one binds the same configured URL.
            Stub?.StopAsync().Wait();
            Stub = MelromexStub.Program.Start(ConfigurationManager.AppSettings["MelromexApiUrl"],
                apiKey ?? ConfigurationManager.AppSettings["MelromexApiKey"], Invoices);
        }

        public void Dispose()
        {
            Stub.StopAsync().Wait();
            File.Delete(Invoices);
        }
    }

    public class MelromexRequestTests : IClassFixture<StubFixture>
    {
        private readonly StubFixture fixture;

        public MelromexRequestTests(StubFixture fixture)
        {
            this.fixture = fixture;
        }

        private static Associated Member(string cpf)
        {
            return new Associated
            {
                name = "José Conceição",
                email = "jose@example.com",
                cpf_cnpj = cpf,
                addresses = new List<Address>
                {
                    new Address { zipcode = "01000-000", address = "Rua A", type = "home" },
                    new Address { zipcode = "02000-000", address = "Rua B", type = "work" }
                },
                contacts = new List<Contact> { new Contact { type = "mobile", fone = "11 99999-0000" } }
            };
        }

        [Fact]
        public void CreatedMemberIsFoundByCpf()
        {
            Assert.Equal("true", MelromexRequest.AssociatedCreate(Member("10000000001")).success);

            var found = MelromexRequest.Associated("10000000001");

            Assert.Equal("José Conceição", found.name);
            Assert.Equal(new[] { "Rua A", "Rua B" }, found.addresses.ConvertAll(a => a.address));
            Assert.Equal("11 99999-0000", found.contacts[0].fone);
            Assert.InRange(found.created_at.date, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void EditedEmailIsReturnedByLookup()
        {
            var member = Member("10000000002");
            MelromexRequest.AssociatedCreate(member);
            member.email = "jose@new.example.com";

            Assert.Equal("true", MelromexRequest.AssociatedEdit(member).success);
            Assert.Equal("jose@new.example.com", MelromexRequest.Associated("10000000002").email);
        }

        [Fact]
        public void DeletedMemberIsNoLongerFound()
        {
            MelromexRequest.AssociatedCreate(Member("10000000003"));

            Assert.Equal("true", MelromexRequest.AssociatedDelete("10000000003").success);
            Assert.Throws<WebException>(() => MelromexRequest.Associated("10000000003"));
        }

        [Fact]
        public void InvoicesAreListedByCpf()
        {
            var invoices = MelromexRequest.AssociatedInvoice("11122233344");

            Assert.Equal(2, invoices.Count);
            // The floats are compared as 120.5f and 130f. Both values are exact in binary, so
            // tuple equality is dependable.
            Assert.Equal((2025, 120.5f, "paid"), (invoices[0].year, invoices[0].value_melromex, invoices[0].status));
            // paid_value.total is compared as decimals, so 120.5 from the file arrives as 120.5m
            // in a one-element array.
            Assert.Equal(new[] { 120.5m }, invoices[0].paid_value.total);
            Assert.Equal((2026, 130f, "open"), (invoices[1].year, invoices[1].value_melromex, invoices[1].status));
            Assert.Null(invoices[1].paid_at);
            // A cpf missing from the invoices file gets an empty JSON array rather than 404, so
            // the client returns an empty collection.
            Assert.Empty(MelromexRequest.AssociatedInvoice("99999999999"));
        }

        [Fact]
        public void StaleTokenIsRenewedAndTheCallRetried()
        {
            MelromexRequest.AssociatedInvoice("11122233344");
            fixture.Restart();

            // This can only pass if the client reacts to that 401 by requesting a new token from
            // /auth and repeating the create.
            Assert.Equal("true", MelromexRequest.AssociatedCreate(Member("10000000004")).success);
        }

        [Fact]
        public void RefusedKeyThrows()
        {
            fixture.Restart("another-key");
            try
            {
                var refused = Assert.Throws<WebException>(() => MelromexRequest.Associated("10000000001"));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
            }
            finally
            {
                // Restoring the configured key keeps later tests able to authenticate, whatever
                // order they run in.
                fixture.Restart();
            }
        }

        [Fact]
        public void ErrorAnswerGivesNoSuccess()
        {
            Assert.Null(MelromexRequest.AssociatedCreate(Member("")).success);
        }
    }
}
