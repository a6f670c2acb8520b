/*
 * Logs the start and end of named repository method calls to the debug log and keeps live counts
 * of how many of those calls are open. TestRepoLogger creates a TestRepoLoggerContext for each
 * call. The context's constructor increments the shared counters in TestRepoConnectCounter and
 * writes a START trace, and End decrements them and writes an END trace with the elapsed
 * milliseconds. The counters are static and keyed by "repoName.methodName", so all loggers share
 * them. Each BeginContext must therefore be matched by exactly one End, or the counts stay raised.
 */
using Scout.Infrastructure.Logging;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;

namespace Scout.Licensing.Infrastructure.Logging
{
    public class TestRepoLogger
    {
        private readonly string _RepoName;

        public TestRepoLogger(string repoName)
        {
            _RepoName = repoName;
        }

        /// <summary>
        /// Counting and the START trace happen when the context is constructed, so the caller must
        /// keep the returned object and call End on it once the work finishes.
        /// </summary>
        public TestRepoLoggerContext BeginContext(string methodName, string txt = null)
        {
            return new TestRepoLoggerContext(_RepoName, methodName, txt);
        }
    }

    public class TestRepoLoggerContext
    {
        private readonly string _RepoName;
        private readonly string _MethodName;
        private readonly string _Txt;
        private readonly System.Diagnostics.Stopwatch _Stopwatch;

        public TestRepoLoggerContext(string repoName, string methodName, string txt)
        {
            _RepoName = repoName;
            _MethodName = methodName;
            _Txt = txt;

            _Stopwatch = Stopwatch.StartNew();
            TestRepoConnectCounter.Increment(repoName, methodName);

            // The count is read after the increment, so the START line includes this call: with
            // one call to the same method already open, the next logs curCount=2, unless another
            // thread changes the count between the two steps.
            long curCounter = TestRepoConnectCounter.GetMethodCount(repoName, methodName);

            LogManager.DebugLog.Trace(string.Format("{0} START {1}.{2} curCount={3} allCount={4} {5}",
                DateTime.Now.ToString("mm:ss.fff"),
                _RepoName,
                _MethodName,
                curCounter,
                TestRepoConnectCounter.AllCounter,
                _Txt
                ));
        }

        public void End()
        {
            _Stopwatch.Stop();
            TestRepoConnectCounter.Decrement(_RepoName, _MethodName);

            // The count is read after the decrement, so the END line reports the calls still open,
            // and 0 when none remain.
            long curCounter = TestRepoConnectCounter.GetMethodCount(_RepoName, _MethodName);

            LogManager.DebugLog.Trace(string.Format("{0} END {1}.{2} curCount={3} allCount={4} Ms={5} {6}",
                    DateTime.Now.ToString("mm:ss.fff"),
                    _RepoName,
                    _MethodName,
                    curCounter,
                    TestRepoConnectCounter.AllCounter,
                    _Stopwatch.ElapsedMilliseconds,
                    _Txt
                    ));
        }
        
    }


    public class TestRepoConnectCounter
    {
        public static long AllCounter = 0;
        public static ConcurrentDictionary<string, TestRepoConnectCounterItem> MethodCounter = new ConcurrentDictionary<string, TestRepoConnectCounterItem>();

        public static void Increment(string repoName, string methodName)
        {
            var key = string.Format("{0}.{1}", repoName, methodName);

            // A new item is built on every call even when the key already exists; only the item
            // first stored under the key is kept and counted.
            var item = MethodCounter.GetOrAdd(key, new TestRepoConnectCounterItem(repoName, methodName));

            // Interlocked keeps both updates atomic because contexts may begin and end on
            // different threads; AllCounter totals the open calls across every key.
            System.Threading.Interlocked.Increment(ref AllCounter);
            System.Threading.Interlocked.Increment(ref item.Count);
        }

        public static void Decrement(string repoName, string methodName)
        {
            var key = string.Format("{0}.{1}", repoName, methodName);
            var item = MethodCounter.GetOrAdd(key, new TestRepoConnectCounterItem(repoName, methodName));

            System.Threading.Interlocked.Decrement(ref AllCounter);
            System.Threading.Interlocked.Decrement(ref item.Count);
        }

        public static long GetMethodCount(string repoName, string methodName)
        {
            var key = string.Format("{0}.{1}", repoName, methodName);
            // Asking for a key that has not been seen adds an entry with a count of 0 instead of
            // failing.
            var item = MethodCounter.GetOrAdd(key, new TestRepoConnectCounterItem(repoName, methodName));

            return item.Count;
        }
    }

    public class TestRepoConnectCounterItem
    {
        public readonly string RepoName;
        public readonly string MethodName;
        /// <summary>
        /// This is a public field rather than a property so that Interlocked can take it by ref; it
        /// starts at 0.
        /// </summary>
        public long Count;

        public TestRepoConnectCounterItem(string repoName, string methodName)
        {
            RepoName = repoName;
            MethodName = methodName;
        }
    }
}
