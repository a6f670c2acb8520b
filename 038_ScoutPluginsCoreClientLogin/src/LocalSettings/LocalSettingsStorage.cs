/*
 * Reads and writes the settings text as files in .NET isolated storage, each named by the caller's
 * key. Save writes the same text to the user-and-assembly store and then to its roaming
 * counterpart. Load looks in those two stores, then in the domain store under the key, then in the
 * domain store under a name taken from the string resources. It returns the first file it finds,
 * or null if none exists. Isolated storage, security and access exceptions are rethrown as
 * IOException, which LocalSettingsManager logs.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;
using PCL = StringResources.Plugins.Core.LocalSettings.LocalSettingsStorage;

namespace Scout.Plugins.Core.Client.Login.LocalSettings
{
    internal class LocalSettingsStorage
    {
        public void Save(string str, string clientSettingsKeyName)
        {
            try
            {
                // Load opens the first two stores with these same scope and evidence arguments,
                // which is what lets it find the file written here.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, typeof(System.Security.Policy.Zone), typeof(System.Security.Policy.Zone)))
                    using (IsolatedStorageFileStream fileStream = store.CreateFile(clientSettingsKeyName))
                    {
                        var writer = new StreamWriter(fileStream);
                        
                        writer.Write(str);
                        writer.Close();

                        fileStream.Close();
                    }
	    }
	    catch(IsolatedStorageException ex)
	    {
                // Wrapping the exception in IOException lets the manager's IOException handler log
                // it. An exception here also skips the roaming write below.
                throw new IOException(ex.Message, ex);
	    }
	    catch(SecurityException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(UnauthorizedAccessException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(AccessViolationException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }

            try
            {
                // The roaming store receives a second copy of the same text.
                using (IsolatedStorageFile store =
                    IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, typeof (System.Security.Policy.Zone), typeof (System.Security.Policy.Zone)))
                    using (IsolatedStorageFileStream fileStream = store.CreateFile(clientSettingsKeyName))
                    {
                        var writer = new StreamWriter(fileStream);
                        
                        writer.Write(str);
                        writer.Close();

                        fileStream.Close();
                    }
	    }
	    catch(IsolatedStorageException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(SecurityException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(UnauthorizedAccessException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(AccessViolationException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	
        }

        public string Load(string clientSettingsKeyName)
        {
            try
            {
                // A missing file is not an error: the if statement has no braces, so it skips only
                // the using block, and control falls through to the next store.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, typeof(System.Security.Policy.Zone), typeof(System.Security.Policy.Zone)))
                    if (store.FileExists(clientSettingsKeyName))
                    using (IsolatedStorageFileStream fileStream = store.OpenFile(clientSettingsKeyName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        StreamReader reader = new StreamReader(fileStream);
                        return reader.ReadToEnd();
                    }

                // The roaming copy is read only when the non-roaming store has no file under this
                // key.
                using (IsolatedStorageFile store =
                    IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, typeof(System.Security.Policy.Zone), typeof(System.Security.Policy.Zone)))
                    if (store.FileExists(clientSettingsKeyName))
                    using (IsolatedStorageFileStream fileStream = store.OpenFile(clientSettingsKeyName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        StreamReader reader = new StreamReader(fileStream);
                        return reader.ReadToEnd();
                    }

                // The domain-scoped user store is checked only after both stores that Save writes
                // to come up empty; Save never writes here.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    if (store.FileExists(clientSettingsKeyName))
                        using (IsolatedStorageFileStream fileStream = store.OpenFile(clientSettingsKeyName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            StreamReader reader = new StreamReader(fileStream);
                            return reader.ReadToEnd();
                        }

                    // The last fallback ignores the key and reads a file whose name comes from the
                    // string resources, so any key can return this same content.
                    if (store.FileExists(PCL.Get(956)))
                        using (IsolatedStorageFileStream fileStream = store.OpenFile(PCL.Get(956), System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            StreamReader reader = new StreamReader(fileStream);
                            return reader.ReadToEnd();
                        }

                    // Null tells the manager that there are no saved settings, and its Load then
                    // returns null as well.
                    return null;
                }
            }
	    catch(IsolatedStorageException ex)
	    {
                // The same wrapping as in Save covers failures from every store opened above.
                throw new IOException(ex.Message, ex);
	    }
	    catch(SecurityException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(UnauthorizedAccessException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
	    catch(AccessViolationException ex)
	    {
                throw new IOException(ex.Message, ex);
	    }
        }
    }
}
