using System;
using System.IO;
using System.Configuration;
using System.Net.Configuration;

namespace Scout.ClientConfigurationMerger
{
    class Program
    {
        /// <summary>
        /// To execute the Configuration Merger, supply two arguments, a source file and a destination file.
        /// It will merge the contents of the source file into the destination file.
        /// It will overwrite as necessary on the destination with the data from the source.
        /// </summary>
        /// <param name="args">Command line arguments.  Must have exactly 2 arguments.</param>
        internal static void Main(string[] args)
        {
            // Anything other than exactly two arguments exits with code 1 before either file is
            // touched.
            if(null == args || 2 != args.Length)
            {
                Environment.Exit(1);
            }
            Environment.Exit(MergeFiles(args[0], args[1]));
        }

        /// <summary>
        /// Returns the process exit code: 0 on success, 2 when either file is missing, 3 when any
        /// exception is thrown. Main adds 1 for a wrong argument count.
        /// </summary>
        internal static int MergeFiles(string sourceFileName, string destFileName)
        {
            // Both files must already exist; the destination is never created.
            if(!File.Exists(sourceFileName))
            {
                return 2;
            }
            if(!File.Exists(destFileName))
            {
                return 2;
            }

            try
            {
                Configuration sourceConfig = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap { ExeConfigFilename = sourceFileName },
                    ConfigurationUserLevel.None);
                Configuration destinationConfig = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap { ExeConfigFilename = destFileName },
                    ConfigurationUserLevel.None);

                // Walk both Appsetting sections
                // Overwrite appsetting on destination
                // Add appsetting from source if not present in destination
                foreach (KeyValueConfigurationElement setting in destinationConfig.AppSettings.Settings)
                {
                    // Destination keys not present in the source keep their values; nothing is
                    // removed from the destination.
                    if (setting.Key != null)
                    {
                        KeyValueConfigurationElement otherSetting = sourceConfig.AppSettings.Settings[setting.Key];
                        if(null != otherSetting)
                        {
                            setting.Value = otherSetting.Value;
                        }
                    }
                }
                // This pass repeats the overwrite done by the loop above and also adds source keys
                // missing from the destination, so after both loops every source key holds the
                // source value.
                foreach (KeyValueConfigurationElement setting in sourceConfig.AppSettings.Settings)
                {
                    KeyValueConfigurationElement ele = destinationConfig.AppSettings.Settings[setting.Key];
                    if (null == ele)
                    {
                        destinationConfig.AppSettings.Settings.Add(new KeyValueConfigurationElement(setting.Key, setting.Value));
                    }
                    else
                    {
                        ele.Value = setting.Value;
                    }
                }

                // Walk both ConnectionStrings sections
                // Overwrite connectionString on destination
                // Add connectionString from source if not present in destination
                if(null != sourceConfig.ConnectionStrings.ConnectionStrings)
                {
                    foreach(ConnectionStringSettings cs in sourceConfig.ConnectionStrings.ConnectionStrings)
                    {
                        // Entries without a name cannot be looked up in the destination and are
                        // skipped.
                        if(null != cs?.Name)
                        {
                            ConnectionStringSettings ele = destinationConfig.ConnectionStrings.ConnectionStrings[cs.Name];
                            if (null == ele)
                            {
                                destinationConfig.ConnectionStrings.ConnectionStrings.Add(
                                    new ConnectionStringSettings(
                                        cs.Name,
                                        cs.ConnectionString,
                                        string.IsNullOrEmpty(cs.ProviderName) ? null : cs.ProviderName
                                    ));
                            }
                            else
                            {
                                ele.ConnectionString = cs.ConnectionString;
                                // An empty provider name is stored as null, so no empty
                                // providerName value is carried over from the source.
                                ele.ProviderName = string.IsNullOrEmpty(cs.ProviderName) ? null : cs.ProviderName;
                            }
                        }
                    }
                }

                // This is the XML key used to get a handle to this section.
                const string SectionXmlKey = @"system.net/defaultProxy";

                // Mirror the DefaultProxy XML section
                DefaultProxySection proxySource = sourceConfig.GetSection(SectionXmlKey) as DefaultProxySection;
                if (null != proxySource)
                {
                    // When every source proxy value equals its default, the destination proxy
                    // section is left untouched, even if it holds non-default values.
                    if (!IsDefaultValues(proxySource))
                    {
                        // Some values differ from the defaults.  Sync them to the destination.
                        const string System_Net = @"system.net";
                        NetSectionGroup proxySection = destinationConfig.GetSectionGroup(System_Net) as NetSectionGroup;
                        if (null == proxySection)
                        {
                            // The system.net group is created when the destination lacks it, so
                            // the proxy values have a section to be written into.
                            proxySection = new NetSectionGroup();
                            destinationConfig.SectionGroups.Add(System_Net, proxySection);
                        }
                        var defaultProxy = proxySection.DefaultProxy;
                        if (null != defaultProxy)
                        {
                            // Enabled and UseDefaultCredentials have no unspecified state, so they
                            // are always copied once the section is synced.
                            defaultProxy.Enabled = proxySource.Enabled;
                            defaultProxy.UseDefaultCredentials = proxySource.UseDefaultCredentials;

                            // Only copy the proxy attributes that were specified in the source.
                            if (ProxyElement.AutoDetectValues.Unspecified != proxySource.Proxy.AutoDetect)
                            {
                                defaultProxy.Proxy.AutoDetect = proxySource.Proxy.AutoDetect;
                            }
                            if (ProxyElement.BypassOnLocalValues.Unspecified != proxySource.Proxy.BypassOnLocal)
                            {
                                defaultProxy.Proxy.BypassOnLocal = proxySource.Proxy.BypassOnLocal;
                            }
                            // ProxyAddress and ScriptLocation are always overwritten, so an unset
                            // source value removes the destination value.
                            defaultProxy.Proxy.ProxyAddress = proxySource.Proxy.ProxyAddress; // **Nullable**, must assign null if that's what it is (overwrite)
                            defaultProxy.Proxy.ScriptLocation = proxySource.Proxy.ScriptLocation; // **Nullable**, must assign null if that's what it is (overwrite)
                            if (ProxyElement.UseSystemDefaultValues.Unspecified != proxySource.Proxy.UseSystemDefault)
                            {
                                defaultProxy.Proxy.UseSystemDefault = proxySource.Proxy.UseSystemDefault;
                            }

                            // Copy over addresses that should be bypassed
                            if (defaultProxy.BypassList.Count > 0 && proxySource.BypassList.Count > 0)
                            {
                                // Clear the destination list before syncing from the source
                                defaultProxy.BypassList.Clear();
                            }
                            // EmitClear is copied even when the list was not cleared above, so a
                            // source <clear/> is still written to the destination.
                            defaultProxy.BypassList.EmitClear = proxySource.BypassList.EmitClear;

                            foreach (var bypassAddrs in proxySource.BypassList)
                            {
                                // Copy over..
                                var bypassElement = bypassAddrs as BypassElement;
                                if (null != bypassElement)
                                {
                                    defaultProxy.BypassList?.Add(bypassElement);
                                }
                            }
                        }
                    }
                }

                // Save
                sourceConfig.Save();
                destinationConfig.Save();
            }
            catch (Exception)
            {
                // Should never happen, but just in case!
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// Used to ignore configuration elements that are not changed (in whole, or in part [ignore these attributes if not set]).
        /// </summary>
        /// <param name="proxySection">Section to inspect</param>
        /// <returns>True if there are no differences with defaults, false otherwise</returns>
        private static bool IsDefaultValues(DefaultProxySection proxySection)
        {
            if (null == proxySection)
            {
                return true;
            }

            // Inspect, and return false if any value differs from its default
            return
                (proxySection.Enabled == true) &&
                (proxySection.UseDefaultCredentials == false) &&
                (proxySection.Proxy.AutoDetect == ProxyElement.AutoDetectValues.Unspecified) &&
                (proxySection.Proxy.BypassOnLocal == ProxyElement.BypassOnLocalValues.Unspecified) &&
                (proxySection.Proxy.ProxyAddress == null) &&
                (proxySection.Proxy.ScriptLocation == null) &&
                (proxySection.Proxy.UseSystemDefault == ProxyElement.UseSystemDefaultValues.Unspecified) &&
                (proxySection.BypassList.Count == 0) &&
                proxySection.BypassList.EmitClear == false;
        }
    }
}
