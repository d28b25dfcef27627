using It.Garvanex.Ckube.Data.Exchange.Api.ModuleItemToSearchable.Authorizations;
using It.Garvanex.Ckube.Data.Exchange.Dao;
using It.Garvanex.Ckube.Data.Exchange.Dao.Services;
using It.Garvanex.Commons.Authentication.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;

// Modules send dates with or without a zone: store them as sent, in timestamp without time zone
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<ExchangeDataContext>(options =>
    options.UseNpgsql(builder.Configuration.GetConnectionString("ExchangeData")));
builder.Services.AddScoped<SearchableItemContextHelper>();
builder.Services.AddSingleton<IModuleAuthenticationService, ModuleAuthenticationJsonService>();
builder.Services.AddSingleton<IAuthorizationHandler, SameModuleItemAndHostAuthorizationHandler>();
builder.Services.AddControllers();
builder.Services.AddAuthentication();
builder.Services.AddAuthorization();

var app = builder.Build();

app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
