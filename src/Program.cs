/*
 * Starts the web host with JWT bearer sign-in using a symmetric key from configuration and with
 * SQLite through ExtendDbContext. Every I-named service is registered per request. The schema is
 * created before any request is served.
 */
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.ProductTraceability.ExtendEntities;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
services.AddControllers();
services.AddApiVersioning();
services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
{
    // Keeps claim names as they appear in the token, so sub, applicationId and apps can be read by
    // those names.
    options.MapInboundClaims = false;
    var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["Jwt:Key"]));
    options.TokenValidationParameters = new TokenValidationParameters { ValidateIssuer = false, ValidateAudience = false, IssuerSigningKey = key };
});
services.AddDbContext<ExtendDbContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Default")));
// Each service class serves the interface named I and its name.
foreach (var type in typeof(Program).Assembly.GetTypes())
{
    // GetInterface returns null when no such interface exists, so every other type is skipped.
    var contract = type.GetInterface("I" + type.Name);
    if (contract != null)
    {
        services.AddScoped(contract, type);
    }
}

var app = builder.Build();
// The context is registered as scoped, so a scope is created to resolve it at startup.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<ExtendDbContext>().Database.EnsureCreated();
}
app.UseAuthentication();
app.MapControllers();
app.Run();
