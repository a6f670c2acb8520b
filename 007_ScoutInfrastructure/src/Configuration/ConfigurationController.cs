/*
 * Process-wide cache of application settings and connection strings over the exe's configuration
 * file. Values are decrypted on the way in and encrypted on the way out through a pluggable
 * ISecurityProvider. Load fills the caches from ConfigurationManager, and the Get methods fall
 * back to ConfigurationManager key by key. Set and Remove change only the caches and record
 * removals, and Save writes the caches and the removals back to the file. Call Init before Load or
 * Save when values are protected. Each cache has its own lock, and Save takes both, the
 * app-settings lock first. The class can also edit the in-memory "system.data" provider table.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Security;
using System.Configuration;
using System.Data;

namespace Scout.Infrastructure.Configuration
{
    public class ConfigurationController
    {
        /// <summary>
        /// Guards only the creation of the single instance.
        /// </summary>
        private static readonly object Locker = new object();
        private static ConfigurationController _instance;
        private ISecurityProvider _securityProvider;

        /// <summary>
        /// Double-checked lock: the unlocked test avoids locking once the instance exists. The
        /// second test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static ConfigurationController Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                lock (Locker)
                {
                    if (_instance == null)
                        _instance = new ConfigurationController();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Keyed by setting name with the default case-sensitive comparer; the Get methods add a
        /// lower-case retry on top of this.
        /// </summary>
        private readonly Dictionary<string, ConfigurationConnectionStringSettings> _connectionStrings = new Dictionary<string, ConfigurationConnectionStringSettings>();
        private readonly object _connectionStringsLocker = new object();
        private readonly Dictionary<string, string> _appSettings = new Dictionary<string, string>();
        /// <summary>
        /// Keys removed through RemoveAppSetting or RemoveConnectionString since the last Load or
        /// Save. Save deletes them from the file and then clears them.
        /// </summary>
        private readonly HashSet<string> _removedAppSettings = new HashSet<string>();
        private readonly HashSet<string> _removedConnectionStrings = new HashSet<string>();
        private readonly object _appSettingsLocker = new object();

        private ConfigurationController()
        {
            // Starts with the pass-through provider, so Load and the Get methods work before Init
            // is called.
            _securityProvider = new BlankConfigurationProtectionProvider();
        }

        /// <summary>
        /// Replaces the provider for all later reads and writes. Values already cached stay as they
        /// were decrypted.
        /// </summary>
        public void Init(ISecurityProvider securityProvider)
        {
            if (securityProvider == null)
            {
                throw new ArgumentNullException("securityProvider");
            }

            _securityProvider = securityProvider;
        }

        /// <summary>
        /// Overwrites cached entries with what the file holds but keeps entries that were only set
        /// in memory. It also forgets pending removals, so a removed key that is still in the file
        /// comes back.
        /// </summary>
        public void Load()
        {
            lock (_appSettingsLocker)
            {
                try
                {
                    _removedAppSettings.Clear();

                    foreach (string settingName in ConfigurationManager.AppSettings.AllKeys)
                    {
                        string rawValue = ConfigurationManager.AppSettings[settingName];
                        var value = string.Empty;
                        if (rawValue != null)
                        {
                            // Keys starting with "_" are kept raw. Any other value goes through
                            // Decrypt, and a null result falls back to the raw text. A null file
                            // value is cached as an empty string.
                            value = settingName.StartsWith("_") ? rawValue : (_securityProvider.Decrypt(rawValue) ?? rawValue);
                        }

                        _appSettings[settingName] = value;
                    }
                }
                catch (ConfigurationErrorsException ex)
                {
                    // The loop stops at the error, so keys after the failing point are skipped.
                    // Connection strings below still load.
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            lock (_connectionStringsLocker)
            {
                try
                {
                    _removedConnectionStrings.Clear();
                    // Entries whose ConnectionString is null are not cached at all.
                    for (int i = 0; i < ConfigurationManager.ConnectionStrings.Count; i++)
                    {
                        ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[i];
                        var value = string.Empty;
                        if (setting.ConnectionString != null)
                        {
                            // A null or empty Decrypt result falls back to the stored text, so
                            // values that are not encrypted still load.
                            value = _securityProvider.Decrypt(setting.ConnectionString);

                            if (string.IsNullOrEmpty(value))
                                value = setting.ConnectionString;

                            // The dictionary key carries the name; the stored object leaves Name
                            // unset. Leading and trailing slashes are trimmed: "//server/db/"
                            // becomes "server/db".
                            _connectionStrings[setting.Name] = new ConfigurationConnectionStringSettings
                            {
                                ConnectionString = value.Trim('/'),
                                ProviderName = setting.ProviderName
                            };
                        }
                    }
                }
                catch (ConfigurationErrorsException ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
            }
        }

        /// <summary>
        /// Opens the exe configuration, applies pending removals, rewrites every cached entry, and
        /// saves the file once at the end.
        /// </summary>
        public void Save()
        {
            lock (_appSettingsLocker)
            {
                // Both locks are held so that neither cache changes while the file is being built.
                lock (_connectionStringsLocker)
                {
                    System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                    foreach (string appSettingKey in _removedAppSettings)
                    {
                        // Each Remove and Add has its own try, so a failing key is logged and the
                        // remaining keys are still written.
                        try
                        {
                            config.AppSettings.Settings.Remove(appSettingKey);
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }
                    }

                    _removedAppSettings.Clear();

                    foreach (var appSetting in _appSettings)
                    {
                        try
                        {
                            // Removing before adding turns the Add into a replace, since the file
                            // may already hold the key.
                            config.AppSettings.Settings.Remove(appSetting.Key);
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }

                        try
                        {
                            // Follows the same split as Load: "_" keys are written raw and other
                            // keys encrypted. With the blank provider, both branches write the
                            // same text.
                            if (appSetting.Key.StartsWith("_"))
                            {
                                config.AppSettings.Settings.Add(appSetting.Key, appSetting.Value);
                            }
                            else
                            {
                                config.AppSettings.Settings.Add(appSetting.Key, _securityProvider.Encrypt(appSetting.Value));
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }
                    }

                    foreach (string connectionStringKey in _removedConnectionStrings)
                    {
                        try
                        {
                            config.ConnectionStrings.ConnectionStrings.Remove(connectionStringKey);
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }
                    }
                    
                    _removedConnectionStrings.Clear();

                    foreach (var connectionString in _connectionStrings)
                    {
                        try
                        {
                            config.ConnectionStrings.ConnectionStrings.Remove(connectionString.Key);
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }

                        try
                        {
                            config.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings
                            {
                                Name = connectionString.Key,
                                ConnectionString = _securityProvider.Encrypt(connectionString.Value.ConnectionString ?? string.Empty),
                                ProviderName = connectionString.Value.ProviderName == string.Empty ? null : connectionString.Value.ProviderName
                            });
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog.ErrorException(ex);
                        }
                    }

                    // Exceptions from writing the file are not caught here and reach the caller.
                    config.Save();
                }
            }
        }

        /// <summary>
        /// A null value is stored as an empty string, so a later GetAppSetting returns "" from the
        /// cache instead of reading the file.
        /// </summary>
        public void SetAppSetting(string key, string setting)
        {
            lock (_appSettingsLocker)
            {
                _appSettings[key] = setting ?? string.Empty;
                _removedAppSettings.Remove(key); //если вдруг кто-то был его удалил, но мы нашли, не важно
            }
        }

        /// <summary>
        /// The removal reaches the file only at the next Save.
        /// </summary>
        public void RemoveAppSetting(string key)
        {
            lock (_appSettingsLocker)
            {
                _appSettings.Remove(key);
                _removedAppSettings.Add(key);
            }
        }

        /// <summary>
        /// The value is stored trimmed of leading and trailing '/', as in Load, together with the
        /// given provider. The file changes only at Save.
        /// </summary>
        public void SetConnectionString(string key, string connectionString, string providerName = null)
        {
            connectionString = connectionString ?? string.Empty;
            lock (_connectionStringsLocker)
            {
                _connectionStrings[key] = new ConfigurationConnectionStringSettings { ConnectionString = connectionString.Trim('/'), ProviderName = providerName };

                _removedConnectionStrings.Remove(key); //если вдруг кто-то был его удалил, но мы нашли, не важно
            }
        }

        public void RemoveConnectionString(string key)
        {
            lock (_connectionStringsLocker)
            {
                _connectionStrings.Remove(key);
                _removedConnectionStrings.Add(key);
            }
        }

        /// <summary>
        /// Looks up the exact key, then its lower-case form, under the lock, before reading
        /// ConfigurationManager. A missing or blank file value
        /// returns null and is not cached. A value read here is decrypted the same way Load does
        /// before it is cached.
        /// </summary>
        public string GetAppSetting(string key)
        {
            // A null key throws here, before any lock is taken.
            var lowerCaseInvariantKey = key.ToLowerInvariant();

            string value;
            lock (_appSettingsLocker)
            {
                // Example: a call with "DbHost" matches a cached "DbHost" or, failing that,
                // "dbhost". This method only ever caches under the exact key.
                if (_appSettings.TryGetValue(key, out value) || _appSettings.TryGetValue(lowerCaseInvariantKey, out value))
                {
                    return value;
                }

                try
                {
                    value = ConfigurationManager.AppSettings[key];
                    if (value == null)
                        return null;
                }
                catch (ConfigurationErrorsException ex)
                {
                    // A ConfigurationErrorsException is logged and leaves value null, so the blank
                    // check below returns null.
                    LogManager.ExceptionLog.ErrorException(ex);
                }

                if (string.IsNullOrWhiteSpace(value))
                    return null;

                // Keys beginning with "_" skip decryption, the same split that Load and Save use.
                if (!key.StartsWith("_"))
                    value = _securityProvider.Decrypt(value) ?? value;

                _appSettings[key] = value;
                
                return value;
            }
        }

        /// <summary>
        /// Uses the same exact-then-lower-case lookup as GetAppSetting and consults the file only
        /// on a miss. A ConfigurationErrorsException from that read is not caught here.
        /// </summary>
        public string GetConnectionString(string key)
        {
            var lowerCaseInvariantKey = key.ToLowerInvariant();

            ConfigurationConnectionStringSettings value;
            lock (_connectionStringsLocker)
            {
                if (_connectionStrings.TryGetValue(key, out value) || _connectionStrings.TryGetValue(lowerCaseInvariantKey, out value))
                {
                    return value.ConnectionString;
                }

                ConnectionStringSettings csSettings = ConfigurationManager.ConnectionStrings[key];

                if (csSettings == null)
                    return null;

                // A missing value becomes empty and then returns null without being cached. A
                // value from the file is trimmed and cached as read, with no call to the security
                // provider and no provider name.
                value = new ConfigurationConnectionStringSettings(key, csSettings.ConnectionString ?? string.Empty);

                if (string.IsNullOrWhiteSpace(value.ConnectionString))
                    return null;

                value.ConnectionString = value.ConnectionString.Trim('/');
                _connectionStrings[key] = value;

                return value.ConnectionString;
            }
        }

        /// <summary>
        /// Adds a row to the in-memory DataSet that ConfigurationManager returns for the
        /// "system.data" section; Save does not write this table. Every exception is logged and
        /// swallowed.
        /// </summary>
        public void SetDatabaseProvider(string providerName, string providerDescription, string providerInvariant, string providerFactoryClassName, bool overwrite = false)
        {
            lock (_connectionStringsLocker)
            {
                try
                {
                    DataSet providers = ConfigurationManager.GetSection("system.data") as DataSet;
                    if (providers != null)
                    {
                        // Rows.Contains looks up the table's primary key. The else binds to "if
                        // (overwrite)": an existing invariant without overwrite returns unchanged,
                        // and an unknown invariant goes straight to the Add.
                        if (providers.Tables[0].Rows.Contains(providerInvariant))
                            if (overwrite)
                            {
                                DataRow oldProvider = null;
                                // The matching row is found by its InvariantName column and
                                // removed before the new row is added.
                                foreach (DataRow row in providers.Tables[0].Rows)
                                {
                                    if (row["InvariantName"] as string == providerInvariant)
                                    {
                                        oldProvider = row; 
                                        break;
                                    }
                                }
                                if (oldProvider != null)
                                    providers.Tables[0].Rows.Remove(oldProvider);
                            }
                            else
                                return;
                        // Values are given in column order: name, description, invariant name,
                        // factory class name.
                        providers.Tables[0].Rows.Add(new object[] { providerName, providerDescription, providerInvariant, providerFactoryClassName });
                    }
                }
                catch (Exception e)
                {
                    LogManager.ExceptionLog.Error(e);
                }
            }
        }

        /// <summary>
        /// Removes the row whose InvariantName matches, if the table has one. Nothing happens when
        /// it is absent, and errors are logged.
        /// </summary>
        public void RemoveDatabaseProvider(string providerInvariant)
        {
            try
            {
                DataSet providers = ConfigurationManager.GetSection("system.data") as DataSet;
                if (providers != null && providers.Tables[0].Rows.Contains(providerInvariant))
                {
                    DataRow oldProvider = null;
                    foreach (DataRow row in providers.Tables[0].Rows)
                    {
                        if (row["InvariantName"] as string == providerInvariant)
                        {
                            oldProvider = row;
                            break;
                        }
                    }
                    if (oldProvider != null)
                        providers.Tables[0].Rows.Remove(oldProvider);
                }
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.Error(e);
            }
        }
    }
}
