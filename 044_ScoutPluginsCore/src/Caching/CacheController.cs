/*
 * Holds a process-wide list of ICache instances behind a lazily created singleton. Callers
 * register each cache once and can remove it later. ClearCaches walks every registered cache,
 * combines their results and turns exceptions into logged failures. FillCaches walks them in
 * registration order and stops at the first cache that reports failure or throws.
 */
namespace Scout.Plugins.Core.Caching
{
    using System.Collections.Generic;
    using System.IO;

    using Scout.Infrastructure.Logging;

    public class CacheController
    {
        private readonly List<ICache> _caches = new List<ICache>();
        private static readonly object Locker = new object();
        /// <summary>
        /// Volatile so that a thread reading it outside the lock sees either null or a fully
        /// constructed instance.
        /// </summary>
        private static volatile CacheController _instance;

        public static CacheController Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from creating two
                // instances.
                if (_instance == null)
                {
                    lock (Locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new CacheController();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns false for null or for a cache already in the list (compared with Equals through
        /// List.Contains), and true only when the cache is actually added.
        /// </summary>
        public bool RegisterCache(ICache cache)
        {
            if (cache == null)
            {
                return false;
            }
            if (_caches.Contains(cache))
            {
                return false;
            }
            _caches.Add(cache);
            return true;
        }

        public bool UnregisterCache(ICache cache)
        {
            if (cache == null)
            {
                return false;
            }

            // List.Remove returns false when the cache was never registered.
            return _caches.Remove(cache);
        }

        /// <summary>
        /// Every cache is cleared even after a failure; for example, caches returning true, false
        /// and true give an overall false, but all three were still cleared.
        /// </summary>
        public bool ClearCaches()
        {
            var result = true;
            foreach (var cache in _caches)
            {
                if (cache != null)
                {
                    try
                    {
                        var isCacheCleared = cache.Clear();
                        result &= isCacheCleared;
                    }
                    catch (InvalidDataException invalidDataException)
                    {
                        LogManager.ExceptionLog.ErrorException(invalidDataException);
                        result = false;
                    }
                    catch (System.Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Stops at the first cache that returns false or throws, so later caches stay unfilled
        /// while earlier ones stay filled; an empty list returns true.
        /// </summary>
        public bool FillCaches()
        {
            foreach (var cache in _caches)
            {
                if (cache != null)
                {
                    try
                    {
                        if (!cache.FillCache())
                        {
                            return false;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
