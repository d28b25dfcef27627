/*
 * Grants the requirement when the caller's Name claim, parsed case-insensitively as a ModuleType,
 * equals the resource's ModuleType; otherwise the context is left untouched so other handlers
 * decide.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using System.Security;
using System.Threading.Tasks;
using System.Security.Claims;
using it.garvanex.data.exchange.commons.Beans;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Authorizations
{
    public class SameModuleItemAndHostAuthorizationHandler : AuthorizationHandler<SameModuleItemAndHostRequirement, ItemSearchable>
    {
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, SameModuleItemAndHostRequirement requirement, ItemSearchable resource)
        {
            // No Name claim gives null, so parsing fails; two or more Name claims make
            // SingleOrDefault throw.
            string hostName = context.User.Claims.Where(c => c.Type == ClaimTypes.Name).Select(c => c.Value).SingleOrDefault();

            // on compare les hotes
            if (Enum.TryParse(hostName, true, out it.garvanex.data.exchange.commons.ModuleType type) && type == resource.ModuleType)
            {
                context.Succeed(requirement);
            }

            // Fail is never called, so a mismatch only withholds success.
            return Task.CompletedTask;
        }
    }
}
