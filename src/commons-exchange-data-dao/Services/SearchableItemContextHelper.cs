/*
 * Stores searchable items and tracks whether each still needs syncing, working through an EF Core
 * context. Items are found through one of two paths: via a module's resource mapping, or directly
 * by unique resource id and source. Add, Update and Delete copy the incoming payload onto an
 * entity, set its SyncStatus and save at once. MarkSyncedNoCommit only stages a change, so a
 * caller can walk the unsynced list, mark each item, and then commit once through
 * SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using It.Garvanex.Ckube.Data.Exchange.Dao.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using it.garvanex.data.exchange.commons.Beans;


namespace It.Garvanex.Ckube.Data.Exchange.Dao.Services
{
    public class SearchableItemContextHelper
    {
        private readonly ExchangeDataContext _db;
        private readonly ILogger _logger;


        public SearchableItemContextHelper(ExchangeDataContext db,
            ILogger<SearchableItemContextHelper> logger)
        {
            _db = db;
            _logger = logger;
        }

        /// <summary>
        /// Content type, module item id and module type must always match. For MODULE, ResourceId
        /// is a ResourceModuleId that the join maps to the item's unique resource. Otherwise
        /// ResourceId and the source are matched on the unique resource itself. Returns null when
        /// nothing matches; SingleOrDefaultAsync throws if more than one row matches.
        /// </summary>
        public async Task<SearchableItem> GetByModuleIdentifier(IModuleItemIdentificable item)
        {
            SearchableItem result = null;

            if (item.ResourceIdType == it.garvanex.data.exchange.commons.ResourceIdType.MODULE)
            {
                _logger.LogInformation("get from module");

                result = await _db.SearchableItems
                    .Where(si =>
                        si.ContentType == item.ContentType &&
                        si.ModuleItemId == item.ModuleItemId &&
                        si.ModuleType == item.ModuleType)
                    .Join(_db.ResourceModules.Where(x =>
                            x.ResourceModuleId == item.ResourceId &&
                            x.ModuleType == item.ModuleType),
                        si => si.ResourceUniqueId,
                        rm => rm.ResourceUniqueId,
                        (si, rm) => si)
                    .SingleOrDefaultAsync();

            }
            else
            {

                var src = item.ResourceIdType;
                _logger.LogInformation($"get from {src}");

                // Both enums are cast to int, so a ResourceIdType matches the Sorgente member with
                // the same numeric value.
                result = await _db.SearchableItems
                    .Where(si =>
                        si.ResourceUnique.ResourceId == item.ResourceId &&
                        (int)si.ResourceUnique.Sorgente == (int)src &&
                        si.ContentType == item.ContentType &&
                        si.ModuleItemId == item.ModuleItemId &&
                        si.ModuleType == item.ModuleType
                    ).SingleOrDefaultAsync();
            }

            return result;
        }

        public async Task<List<SearchableItem>> ListUnsyncedItemOrderedByResource()
        {
            this._logger.LogInformation("get unsynced items");

            // Every status other than SYNCED is returned, such as ADDED, UPDATED or DELETED.
            // Sorting by ResourceUniqueId keeps all items of one resource next to each other.
            // Include loads the resource for each item.
            return await _db.SearchableItems.Include(si => si.ResourceUnique)
                .Where(si => si.SyncStatus != it.garvanex.data.exchange.commons.SyncStatus.SYNCED)
                .OrderBy(si => si.ResourceUniqueId)
                .ToListAsync();
        }

        public async Task<SearchableItem> Add(ItemSearchable item)
        {
            _logger.LogInformation($"is an add");

            ResourceUnique ru = null;
            if (item.ResourceIdType == it.garvanex.data.exchange.commons.ResourceIdType.MODULE)
            {

                _logger.LogInformation($"get resource from module");

                // Only the resource's Id is used later, so the entity is read without change
                // tracking.
                ru = await _db.ResourceModules.Where(x => x.ResourceModuleId == item.ResourceId && x.ModuleType == item.ModuleType)
                    .Select(x => x.ResourceUnique)
                    .AsNoTracking()
                    .SingleOrDefaultAsync();

            }
            else
            {
                var src = item.ResourceIdType;
                _logger.LogInformation($"get resource from unique");
                ru = await _db.ResourceUniques.Where(ri => ri.ResourceId == item.ResourceId && (int)ri.Sorgente == (int)src)
                                         .AsNoTracking()
                                         .SingleOrDefaultAsync();
            }


            // Without an owning resource nothing is saved and null is returned, so callers must
            // check for null.
            if (ru == null)
            {
                _logger.LogWarning("nessuna risorsa univoca trovata");
                return null;
            }

            var newItem = Compile(new SearchableItem(), item);

            // The link to the resource is set here because Compile never touches ResourceUniqueId
            // or SyncStatus.
            newItem.ResourceUniqueId = ru.Id;
            newItem.SyncStatus = it.garvanex.data.exchange.commons.SyncStatus.ADDED;
            _db.SearchableItems.Add(newItem);

            await _db.SaveChangesAsync();

            return newItem;
        }

        public async Task<SearchableItem> Update(SearchableItem dbitem, ItemSearchable item)
        {
            _logger.LogInformation($"is an update");

            dbitem = Compile(dbitem, item);

            dbitem.SyncStatus = it.garvanex.data.exchange.commons.SyncStatus.UPDATED;

            // Setting the state to Modified marks every column as changed, so the whole row is
            // written. This works even if dbitem was not tracked by this context.
            _db.Entry(dbitem).State = EntityState.Modified;

            await _db.SaveChangesAsync();

            return dbitem;
        }

        public async Task<SearchableItem> Delete(SearchableItem dbitem, ItemSearchable item)
        {
            _logger.LogInformation($"is a delete");

            dbitem = Compile(dbitem, item);

            // The row is kept and only flagged DELETED. Its Deleted field comes from the payload
            // like every other field.
            dbitem.SyncStatus = it.garvanex.data.exchange.commons.SyncStatus.DELETED;
            _db.Entry(dbitem).State = EntityState.Modified;

            await _db.SaveChangesAsync();

            return dbitem;
        }

        /// <summary>
        /// Nothing is saved here. The change is written by the next SaveChangesAsync on the same
        /// context.
        /// </summary>
        public void MarkSyncedNoCommit(SearchableItem dbitem)
        {
            _logger.LogInformation($"sync no commit");

            dbitem.SyncStatus = it.garvanex.data.exchange.commons.SyncStatus.SYNCED;
            this._db.Entry(dbitem).State = EntityState.Modified;
        }

        public async Task SaveChangesAsync() {
            _logger.LogInformation($"commit");
            await _db.SaveChangesAsync();
        }

        /// <summary>
        /// Overwrites the payload fields on dbitem and returns the same instance. Id,
        /// ResourceUniqueId and SyncStatus are left for the caller to set.
        /// </summary>
        private SearchableItem Compile(SearchableItem dbitem, ItemSearchable item)
        {

            dbitem.ModuleItemId = item.ModuleItemId;
            dbitem.ModuleType = item.ModuleType;
            dbitem.ContentType = item.ContentType;
            dbitem.Name = item.Name;
            dbitem.Url = item.Url;
            dbitem.Arguments = item.Arguments;
            dbitem.OtherFields = item.OtherFields;
            dbitem.FullTextSearch = item.FullTextSearch;
            dbitem.Content = item.Content;
            dbitem.Deleted = item.Deleted;
            dbitem.Updated = item.Updated;

            return dbitem;
        }
    }
}
