/*
 * Checks the token round trip against the running service. A login with the credentials the
 * factory derives from the domain gives a token that lets a protected call through. A refused
 * login, a missing header or a token signed with another domain's key all get 401.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Tests
{
    public class AuthenticationTests : IClassFixture<ServiceFactory>
    {
        /// <summary>
        /// A protected route, used here only to probe whether authentication passed.
        /// </summary>
        private const string Unsynced = "/api/searchableitems/unsynced";
        private readonly ServiceFactory _factory;

        public AuthenticationTests(ServiceFactory factory)
        {
            _factory = factory;
        }

        [Fact]
        public async Task GoodCredentialsGiveATokenThatPassesAuthentication()
        {
            var client = await _factory.CreateModuleClientAsync("at3");

            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(Unsynced)).StatusCode);
        }

        [Fact]
        public async Task WrongSecretNoTokenAndForeignKeyGet401()
        {
            var client = _factory.CreateClient();
            // The wrong secret is refused at login, and the same client, still without an
            // Authorization header, is then refused by the fallback policy.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _factory.LoginAsync(client, "at3", "wrong")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(Unsynced)).StatusCode);

            // issued as at3 but signed with the real secret of imposte-tariffe
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes("imposte-tariffe-signing-key-of-at-least-32-bytes"));
            var forged = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = "at3",
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "AT3") }),
                Expires = DateTime.UtcNow.AddHours(1),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
            });
            // The forged token names at3 as issuer, so the key resolver checks it against at3's
            // secret, the signature does not match, and the call gets 401.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", forged);
            Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(Unsynced)).StatusCode);
        }
    }
}
