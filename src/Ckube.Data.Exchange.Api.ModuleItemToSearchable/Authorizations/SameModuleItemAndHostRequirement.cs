/*
 * Marker requirement with no data; its handler compares host and module.
 */
using Microsoft.AspNetCore.Authorization;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Authorizations
{
    public class SameModuleItemAndHostRequirement : IAuthorizationRequirement
    {
    }
}
