using it.garvanex.data.exchange.commons.Beans;
using It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Authorizations;
using It.Garvanex.Ckube.Data.Exchange.Dao.Models;
using It.Garvanex.Ckube.Data.Exchange.Dao.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Controllers
{
    /// <summary>
    /// Modules push their items here, and the sync side reads and acknowledges them.
    /// </summary>
    [ApiController]
    [Route("api/searchableitems")]
    public class SearchableItemsController : ControllerBase
    {
        private readonly SearchableItemContextHelper _helper;
        private readonly IAuthorizationService _authorizationService;
        private readonly ILogger _logger;

        public SearchableItemsController(SearchableItemContextHelper helper,
            IAuthorizationService authorizationService,
            ILogger<SearchableItemsController> logger)
        {
            _helper = helper;
            _authorizationService = authorizationService;
            _logger = logger;
        }

        /// <summary>
        /// A module's item becomes a searchable item: added, updated or deleted
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Push(ItemSearchable item)
        {
            _logger.LogInformation($"received {item.GetProperties()}");

            // Runs before any lookup, so an item of another module gets 403 even when its resource
            // is unknown.
            var authorization = await _authorizationService.AuthorizeAsync(User, item, new SameModuleItemAndHostRequirement());
            if (!authorization.Succeeded)
            {
                return Forbid();
            }

            // One row per resource, content type, module item id and module type, so a second push
            // of the same item reaches this row.
            var dbitem = await _helper.GetByModuleIdentifier(item);
            if (dbitem == null)
            {
                // Add returns null when no resource matches the id and source, hence 404. An item
                // first pushed with Deleted set is still added.
                dbitem = await _helper.Add(item);
                if (dbitem == null)
                {
                    return NotFound();
                }
            }
            else if (item.Deleted != null)
            {
                // A row is kept after a delete, with status DELETED.
                dbitem = await _helper.Delete(dbitem, item);
            }
            else
            {
                dbitem = await _helper.Update(dbitem, item);
            }

            return Ok(dbitem);
        }

        /// <summary>
        /// The items not yet synced, ordered by resource
        /// </summary>
        [HttpGet("unsynced")]
        public async Task<List<SearchableItem>> Unsynced()
        {
            return await _helper.ListUnsyncedItemOrderedByResource();
        }

        /// <summary>
        /// Mark synced the items of the ids that are still unsynced, in one commit
        /// </summary>
        [HttpPost("synced")]
        public async Task<IActionResult> Synced(decimal[] ids)
        {
            var unsynced = await _helper.ListUnsyncedItemOrderedByResource();
            // Ids that are unknown or already synced are skipped without error. An empty array
            // changes nothing.
            foreach (var dbitem in unsynced.Where(si => ids.Contains(si.Id)))
            {
                _helper.MarkSyncedNoCommit(dbitem);
            }

            // All marks are written in this one save.
            await _helper.SaveChangesAsync();

            return Ok();
        }
    }
}
