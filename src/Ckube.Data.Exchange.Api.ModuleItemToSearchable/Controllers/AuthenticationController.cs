/*
 * Issues tokens to modules. Login asks the module authentication service whether the posted client
 * id, secret and domain match, and answers 401 if they don't. Otherwise it returns a JWT whose
 * issuer is the domain and whose one Name claim is the module name from the service, signed with
 * HMAC-SHA256 over the UTF-8 bytes of the domain's secret. Program's bearer setup resolves the
 * checking key from that same issuer, so issuer and signing secret must stay bound to one domain.
 */
using System.Security.Claims;
using System.Text;
using It.Garvanex.Commons.Authentication.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Controllers
{
    [ApiController]
    [Route("api/authentication")]
    public class AuthenticationController : ControllerBase
    {
        private readonly IModuleAuthenticationService _authenticationService;
        private readonly ILogger _logger;

        public AuthenticationController(IModuleAuthenticationService authenticationService,
            ILogger<AuthenticationController> logger)
        {
            _authenticationService = authenticationService;
            _logger = logger;
        }

        /// <summary>
        /// Log a module in: a JWT signed with the real secret of its domain, valid one hour
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public IActionResult Login([FromForm] string clientId, [FromForm] string clientSecret, [FromForm] string domain)
        {
            // A failed check returns before any secret is read or token built.
            if (!_authenticationService.IsValidModule(clientId, clientSecret, domain))
            {
                _logger.LogWarning($"invalid credentials for {domain}");
                return Unauthorized();
            }

            _logger.LogInformation($"token for {domain}");

            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_authenticationService.GetRealSecret(domain)));
            // CreateToken returns the compact token string, which clients send as is after Bearer.
            return Ok(new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = domain,
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, _authenticationService.GetModuleName(domain)) }),
                Expires = DateTime.UtcNow.AddHours(1),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
            }));
        }
    }
}
