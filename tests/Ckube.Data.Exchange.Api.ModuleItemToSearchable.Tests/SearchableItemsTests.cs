/*
 * Drives the searchable item endpoints as module AT3 over the test database. Each test creates its
 * own resources with random ids through the factory and posts items for them. It reads the outcome
 * back through the API or straight from the context, so rows left by other tests do not disturb
 * the checks. Pushing the same item again moves it from ADDED to UPDATED, a Deleted date moves it
 * to DELETED, and marking ids synced takes them off the unsynced list.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using it.garvanex.core.commons.ckube;
using it.garvanex.data.exchange.commons;
using it.garvanex.data.exchange.commons.Beans;
using It.Garvanex.Ckube.Data.Exchange.Dao;
using It.Garvanex.Ckube.Data.Exchange.Dao.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Tests
{
    public class SearchableItemsTests : IClassFixture<ServiceFactory>
    {
        private readonly ServiceFactory _factory;

        public SearchableItemsTests(ServiceFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Builds an item whose ResourceId must match the resource under the given id type. The
        /// default module AT3 is the one the factory links to each new resource.
        /// </summary>
        private static ItemSearchable Item(ResourceIdType type, decimal resourceId, ModuleType moduleType = ModuleType.AT3)
        {
            return new ItemSearchable
            {
                ResourceIdType = type, ResourceId = resourceId, ModuleItemId = 7, ModuleType = moduleType,
                ContentType = ContentModuleType.NODE, Name = "Delibera", Content = new DateTime(2026, 12, 1)
            };
        }

        /// <summary>
        /// Reads through a fresh scope and context, so the row comes from the database and not from
        /// a tracked entity. SingleAsync also fails if the push made zero or several rows for the
        /// resource.
        /// </summary>
        private async Task<SearchableItem> StoredAsync(decimal resourceUniqueId)
        {
            using var scope = _factory.Services.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<ExchangeDataContext>().SearchableItems
                .SingleAsync(si => si.ResourceUniqueId == resourceUniqueId);
        }

        [Theory]
        [InlineData(ResourceIdType.VOLI)]
        [InlineData(ResourceIdType.MODULE)]
        public async Task PushAddsUpdatesAndDeletes(ResourceIdType type)
        {
            var client = await _factory.CreateModuleClientAsync("at3");
            var resource = await _factory.AddResourceAsync(SorgenteUtenteCkube.VOLI);
            // A MODULE item is addressed by the AT3 ResourceModuleId the factory created, and a
            // VOLI item by the ResourceId of the VOLI resource. Both land on the same
            // ResourceUnique row, read back by resource.Id.
            var item = Item(type, type == ResourceIdType.MODULE ? resource.ResourceModules.Single().ResourceModuleId : resource.ResourceId);

            Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/api/searchableitems", item)).StatusCode);
            Assert.Equal(SyncStatus.ADDED, (await StoredAsync(resource.Id)).SyncStatus);

            item.Name = "Delibera aggiornata";
            item.Url = "https://example.org/delibere/7";
            item.Updated = new DateTime(2026, 12, 2, 10, 30, 0);
            // The second push of the same item updates the stored row in place with the new name,
            // url and time, and marks it UPDATED.
            await client.PostAsJsonAsync("/api/searchableitems", item);
            var stored = await StoredAsync(resource.Id);
            Assert.Equal((SyncStatus.UPDATED, "Delibera aggiornata", item.Url, item.Updated),
                (stored.SyncStatus, stored.Name, stored.Url, stored.Updated));

            item.Deleted = new DateTime(2026, 12, 3);
            await client.PostAsJsonAsync("/api/searchableitems", item);
            Assert.Equal(SyncStatus.DELETED, (await StoredAsync(resource.Id)).SyncStatus);
        }

        [Fact]
        public async Task UnsyncedListsPendingItemsByResourceUntilMarkedSynced()
        {
            var client = await _factory.CreateModuleClientAsync("at3");
            var first = await _factory.AddResourceAsync(SorgenteUtenteCkube.GARVANEX);
            var second = await _factory.AddResourceAsync(SorgenteUtenteCkube.GARVANEX);
            var secondItem = Item(ResourceIdType.GARVANEX, second.ResourceId);
            // The second resource's item is pushed twice, so it ends UPDATED. The first's is
            // pushed once, so it stays ADDED.
            await client.PostAsJsonAsync("/api/searchableitems", secondItem);
            await client.PostAsJsonAsync("/api/searchableitems", secondItem);
            await client.PostAsJsonAsync("/api/searchableitems", Item(ResourceIdType.GARVANEX, first.ResourceId));

            // Keeps only this test's two resources, since the shared database may hold pending
            // items from other tests.
            async Task<List<SearchableItem>> Unsynced() =>
                (await client.GetFromJsonAsync<List<SearchableItem>>("/api/searchableitems/unsynced"))
                    .Where(si => si.ResourceUniqueId == first.Id || si.ResourceUniqueId == second.Id).ToList();

            var unsynced = await Unsynced();
            // Expects the first resource's item ahead of the second's, although the second's was
            // posted first.
            Assert.Equal(new[] { (first.ResourceId, SyncStatus.ADDED), (second.ResourceId, SyncStatus.UPDATED) },
                unsynced.Select(si => (si.ResourceUnique.ResourceId, si.SyncStatus)));

            // Marking the first listed id synced leaves only the second resource pending.
            await client.PostAsJsonAsync("/api/searchableitems/synced", new[] { unsynced[0].Id });
            Assert.Equal(second.Id, Assert.Single(await Unsynced()).ResourceUniqueId);
        }

        [Fact]
        public async Task UnknownResourceGets404AndOtherModuleGets403()
        {
            var client = await _factory.CreateModuleClientAsync("at3");
            var resource = await _factory.AddResourceAsync(SorgenteUtenteCkube.GARVANEX);

            // The resource was added with source GARVANEX, so under type VOLI its id finds nothing
            // and the push gets 404.
            var unknown = Item(ResourceIdType.VOLI, resource.ResourceId);
            Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("/api/searchableitems", unknown)).StatusCode);

            var otherModule = Item(ResourceIdType.GARVANEX, resource.ResourceId, ModuleType.PROCEDIMENTI);
            // The resource exists, but the item names module PROCEDIMENTI while the token belongs
            // to AT3, so the push gets 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("/api/searchableitems", otherModule)).StatusCode);
        }

        [Fact]
        public void GetPropertiesIsJsonWithTheValues()
        {
            // The values carry quotes, a backslash and a newline, so the parse only succeeds if
            // GetProperties escapes them. Enums come out as their numbers and the unset Deleted as
            // JSON null.
            var item = Item(ResourceIdType.MODULE, 42);
            item.Name = "Delibera \"n. 5\"";
            item.Arguments = "id=\"3\"";
            item.OtherFields = "C:\\atti";
            item.FullTextSearch = "delibera\nn. 5";
            item.Updated = new DateTime(2026, 12, 2);

            var json = JsonDocument.Parse(item.GetProperties()).RootElement;

            Assert.Equal((int)ResourceIdType.MODULE, json.GetProperty("ResourceIdType").GetInt32());
            Assert.Equal(42, json.GetProperty("ResourceId").GetDecimal());
            Assert.Equal((int)ContentModuleType.NODE, json.GetProperty("ContentType").GetInt32());
            Assert.Equal((item.Name, item.Arguments, item.OtherFields, item.FullTextSearch),
                (json.GetProperty("Name").GetString(), json.GetProperty("Arguments").GetString(),
                 json.GetProperty("OtherFields").GetString(), json.GetProperty("FullTextSearch").GetString()));
            Assert.Equal(item.Updated, json.GetProperty("Updated").GetDateTime());
            Assert.Equal(JsonValueKind.Null, json.GetProperty("Deleted").ValueKind);
        }
    }
}
