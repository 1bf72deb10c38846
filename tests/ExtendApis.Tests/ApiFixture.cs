using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.ProductTraceability.ExtendEntities;

namespace GALREVAN.ProductTraceability.ExtendApis.Tests
{
    /// <summary>
    /// The real program on its own temporary SQLite file, with clients that carry signed tokens.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        private readonly WebApplicationFactory<Program> _factory;

        public ApiFixture()
        {
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:Default", "Data Source=" + Path.Combine(_directory, "extend.db")));
        }

        public void Seed(params object[] rows)
        {
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ExtendDbContext>();
            context.AddRange(rows);
            context.SaveChanges();
        }

        public HttpClient Client(Guid userId, Guid applicationId, params string[] apps)
        {
            var claims = new List<Claim>
            {
                new Claim("sub", userId.ToString()), new Claim("applicationId", applicationId.ToString())
            };
            claims.AddRange(apps.Select(app => new Claim("apps", app)));
            var key = _factory.Services.GetRequiredService<IConfiguration>()["Jwt:Key"];
            var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(claims),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)),
                    SecurityAlgorithms.HmacSha256)
            });
            var client = _factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        public static async Task<T> ReadAsync<T>(Task<HttpResponseMessage> request)
        {
            var response = await request;
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>();
        }

        public void Dispose()
        {
            _factory.Dispose();
            Directory.Delete(_directory, true);
        }
    }
}
