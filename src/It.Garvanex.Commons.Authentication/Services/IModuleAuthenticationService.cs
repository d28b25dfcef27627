namespace It.Garvanex.Commons.Authentication.Services
{
    /// <summary>
    /// Resolves client credentials and settings per module; the domain argument selects which
    /// module's entries are read.
    /// </summary>
    public interface IModuleAuthenticationService
    {

        /// <summary>
        /// Check that application has the correct clientId and secret to call the service
        /// </summary>
        /// <param name="clientId">ClientId in configuration</param>
        /// <param name="clientsecret">Client secret in configuration</param>
        /// <param name="domain">Module to check</param>
        /// <returns>Return True if the applications is valid</returns>
        bool IsValidModule(string clientId, string clientsecret, string domain);

        /// <summary>
        /// Return the real secret from the configuration
        /// </summary>
        /// <returns>Return the real secret</returns>
        string GetRealSecret(string domain);

        /// <summary>
        /// Return the module name configured for the domain, looked up the same way as the real
        /// secret.
        /// </summary>
        string GetModuleName(string domain);
    }
}
