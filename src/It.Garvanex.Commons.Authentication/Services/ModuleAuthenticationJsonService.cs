using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

namespace It.Garvanex.Commons.Authentication.Services
{
    public class ModuleAuthenticationJsonService : IModuleAuthenticationService
    {
        private readonly IConfiguration _config;
        public ModuleAuthenticationJsonService(IWebHostEnvironment env, IConfiguration config)
        {
            // Settings come only from authentication.jwt.json in the content root. The file is
            // required, so construction throws if it is missing, and edits are reloaded without a
            // restart.
            _config = new ConfigurationBuilder().SetBasePath(env.ContentRootPath).AddJsonFile("authentication.jwt.json", false, true).Build();
        }

        /// <summary>
        /// Check that application has the correct clientId and secret to call the service
        /// </summary>
        /// <param name="clientId">ClientId in configuration</param>
        /// <param name="clientsecret">Client secret in configuration</param>
        /// <param name="domain">Module to check</param>
        /// <returns>Return True if the applications is valid</returns>
        public bool IsValidModule(string clientId, string clientsecret, string domain)
        {
            var section = _config.GetSection(domain);

            if (section.Exists())
            {
                // Both values must match exactly, using case-sensitive ordinal comparison; an
                // unknown domain returns false.
                return section["clientId"] == clientId && section["clientSecret"] == clientsecret;
            }

            return false;

        }

        /// <summary>
        /// Return the real secret from the configuration
        /// </summary>
        /// <returns>Return the real secret</returns>
        public string GetRealSecret(string domain)
        {
            // The colon addresses the nested key under the domain section; it returns null when
            // absent.
            return _config[domain + ":realSecret"];
        }

        public string GetModuleName(string domain)
        {
            return _config[domain + ":moduleName"];
        }

    }
}
