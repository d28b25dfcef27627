using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Tests
{
    /// <summary>
    /// The service as Program joins it, on the tests' own PostgreSQL database.
    /// </summary>
    public class ServiceFactory : WebApplicationFactory<Program>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:ExchangeData",
                "Host=localhost;Database=exchange_data_test;Username=exchange;Password=exchange");
        }
    }
}
