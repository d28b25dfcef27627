using System.Text;
using It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Authorizations;
using It.Garvanex.Ckube.Data.Exchange.Dao;
using It.Garvanex.Ckube.Data.Exchange.Dao.Services;
using It.Garvanex.Commons.Authentication.Services;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;

// Modules send dates with or without a zone: store them as sent, in timestamp without time zone
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

// The legacy timestamp switch above must be set before Npgsql is first used, so it comes before
// anything else.
var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<ExchangeDataContext>(options =>
    options.UseNpgsql(builder.Configuration.GetConnectionString("ExchangeData")));
builder.Services.AddScoped<SearchableItemContextHelper>();
// Singleton because the JWT options below capture it once, when they are built.
builder.Services.AddSingleton<IModuleAuthenticationService, ModuleAuthenticationJsonService>();
builder.Services.AddSingleton<IAuthorizationHandler, SameModuleItemAndHostAuthorizationHandler>();
builder.Services.AddControllers();
// Keys come from the resolver below, not from fixed settings. An issuer with no secret gets no
// key, so its token fails with 401.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
// A token is checked with the real secret of its own issuer, the domain the module logged in with
builder.Services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
    .Configure<IModuleAuthenticationService>((options, authenticationService) =>
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidateIssuer = false,
            ValidateAudience = false,
            IssuerSigningKeyResolver = (token, securityToken, kid, parameters) =>
                authenticationService.GetRealSecret(securityToken.Issuer) is string secret
                    ? new[] { new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret)) }
                    : Array.Empty<SecurityKey>()
        });
// Every call needs a module's token, but the login
builder.Services.AddAuthorization(options => options.FallbackPolicy = options.DefaultPolicy);

var app = builder.Build();

// Authentication must run before authorization, or the fallback policy sees an anonymous user and
// every call but the login gets 401.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
