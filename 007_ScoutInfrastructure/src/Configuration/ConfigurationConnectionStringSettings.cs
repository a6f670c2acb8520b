/*
 * Holds one connection-string entry: its name, its value and an optional provider.
 * ConfigurationController keeps these in its cache.
 */
namespace Scout.Infrastructure.Configuration
{    
    public class ConfigurationConnectionStringSettings
    {
        public ConfigurationConnectionStringSettings()
        { }

        /// <summary>
        /// providerName defaults to null, which leaves the provider unset.
        /// </summary>
        public ConfigurationConnectionStringSettings(string name, string connectionString, string providerName = null)
        {
            Name = name;
            ConnectionString = connectionString;
            ProviderName = providerName;
        }
        
        public string Name { get; set; }
        public string ConnectionString { get; set; }
        public string ProviderName { get; set; }
    }
}
