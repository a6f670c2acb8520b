/*
 * Persists login settings per key for the current user through one shared instance. Save
 * serializes the settings with the custom writer, encrypts their Base64 form with Windows data
 * protection and hands the text to LocalSettingsStorage; Load reverses those steps. Both calls
 * take the same lock, so a save and a load on the instance never interleave. Storage and
 * serialization failures are logged, other exceptions go to the exception policy, and Load then
 * returns null instead of the settings.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Login.LocalSettings.Serialization;

namespace Scout.Plugins.Core.Client.Login.LocalSettings
{
    internal class LocalSettingsManager
    {
        private readonly LocalSettingsStorage _storage;
        private readonly object _locker;
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safety mode builds the instance once, on the first
        /// read of Instance, even when several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<LocalSettingsManager> InstanceFactory = new Lazy<LocalSettingsManager>(() => new LocalSettingsManager());
        /// <summary>
        /// The reader and writer hold no state and are shared by every call; their field orders
        /// must match for saved data to read back correctly.
        /// </summary>
        private static readonly LoginSettingsReader Reader = new LoginSettingsReader();
        private static readonly LoginSettingsWriter Writer = new LoginSettingsWriter();
        private LocalSettingsManager()
        {
            _storage = new LocalSettingsStorage();
            _locker = new object();
            _storage = new LocalSettingsStorage();
        }
        public static LocalSettingsManager Instance { get { return InstanceFactory.Value; } }

        public void Save(LoginLocalSettings settings, string clientSettingsKeyName)
        {
            lock (_locker)
                try
                {
                    SerializedObject serializedData = CustomSerializer.Instance.Serialize(Writer, settings);
                    if (serializedData == null)
                        return;
                    // Protect takes the Base64 text of the serialized bytes and returns Base64
                    // again, because the storage layer writes strings.
                    _storage.Save(Protect(serializedData.ToBase64String()), clientSettingsKeyName);
                }
                catch (IOException ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
                catch (SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                }
        }

        public LoginLocalSettings Load(string clientSettingsKeyName)
        {
            lock (_locker)
                try
                {
                    string data = _storage.Load(clientSettingsKeyName);
                    // A null from storage means no file was found under any of its lookup names,
                    // so there are no saved settings.
                    if (data == null)
                        return null;
                    return CustomSerializer.Instance.Deserialize(Reader, SerializedObject.FromBase64String(Unprotect(data)));
                }
                catch (IOException ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    return null;
                }
                catch (SerializationException ex)
                {
                    LogManager.ExceptionLog.ErrorException(ex);
                    return null;
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                    return null;
                }
        }

        private static string Protect(string base64Data)
        {
            // CurrentUser scope ties the ciphertext to this Windows user account; no extra entropy
            // is passed, so Unprotect must also pass null.
            byte[] protectedBytes = ProtectedData.Protect(Convert.FromBase64String(base64Data), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(protectedBytes);
        }

        private static string Unprotect(string storedData)
        {
            byte[] storedBytes = Convert.FromBase64String(storedData);
            // When the bytes are not protected data, the stored text is returned unchanged and
            // used directly as the serialized Base64. Text that is not Base64 at all fails
            // earlier, at FromBase64String, and ends in Load's general handler.
            try
            {
                return Convert.ToBase64String(ProtectedData.Unprotect(storedBytes, null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                // Settings written by earlier versions are stored without protection.
                return storedData;
            }
        }
    }
}
