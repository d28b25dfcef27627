using System.Net.Http.Headers;
using it.garvanex.core.commons.ckube;
using it.garvanex.data.exchange.commons;
using It.Garvanex.Ckube.Data.Exchange.Dao;
using It.Garvanex.Ckube.Data.Exchange.Dao.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Tests
{
    /// <summary>
    /// The service as Program joins it, on the tests' own PostgreSQL database.
    /// </summary>
    public class ServiceFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Points the service at its own database. StartTests checks that this setting takes
        /// effect.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:ExchangeData",
                "Host=localhost;Database=exchange_data_test;Username=exchange;Password=exchange");
        }

        /// <summary>
        /// The domain serves as the client id too.
        /// </summary>
        public Task<HttpResponseMessage> LoginAsync(HttpClient client, string domain, string clientSecret)
        {
            return client.PostAsync("/api/authentication", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["clientId"] = domain, ["clientSecret"] = clientSecret, ["domain"] = domain
            }));
        }

        /// <summary>
        /// A client logged in as the module of the domain, with its credentials in authentication.jwt.json
        /// </summary>
        public async Task<HttpClient> CreateModuleClientAsync(string domain)
        {
            var client = CreateClient();
            // The login result is not checked, so a failed login shows up as 401 on later calls.
            var login = await LoginAsync(client, domain, domain + "-client-secret");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await login.Content.ReadAsStringAsync());
            return client;
        }

        /// <summary>
        /// A new resource of the source, known to module AT3 under a ResourceModuleId of its own, as other systems insert them
        /// </summary>
        public async Task<ResourceUnique> AddResourceAsync(SorgenteUtenteCkube sorgente)
        {
            // Random ids from 1 to 999 999 999 998 make collisions between runs on the same
            // database unlikely.
            var resource = new ResourceUnique
            {
                ResourceId = Random.Shared.NextInt64(1, 999_999_999_999),
                Sorgente = sorgente,
                ResourceModules = new List<ResourceModule>
                {
                    new ResourceModule { ResourceModuleId = Random.Shared.NextInt64(1, 999_999_999_999), ModuleType = ModuleType.AT3 }
                }
            };
            // Uses its own scope and context and saves before returning, so the service sees the
            // rows.
            using var scope = Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<ExchangeDataContext>();
            db.ResourceUniques.Add(resource);
            await db.SaveChangesAsync();
            return resource;
        }
    }
}
