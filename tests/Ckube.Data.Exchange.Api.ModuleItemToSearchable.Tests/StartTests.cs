/*
 * Guards the test setup: the factory must run the service on the exchange_data_test database, and
 * that database must answer a query on the searchable items table.
 */
using It.Garvanex.Ckube.Data.Exchange.Dao;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Tests
{
    public class StartTests : IClassFixture<ServiceFactory>
    {
        private readonly ServiceFactory _factory;

        public StartTests(ServiceFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task ServiceStartsOnTheTestDatabase()
        {
            _factory.CreateClient();
            using var scope = _factory.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<ExchangeDataContext>();

            Assert.Equal("exchange_data_test", db.Database.GetDbConnection().Database);
            // Runs a real query, so an unreachable database or a missing table fails here.
            await db.SearchableItems.CountAsync();
        }
    }
}
