/*
 * Process-wide registry of report type descriptors keyed by report type id, with separate Russian
 * and English description maps. Each map is copy-on-write: writers build a new dictionary under
 * _syncObject and swap the reference, and readers use whatever reference is current without
 * locking. Registration is either passed to ExternalRegistrar when it is set, or turned into a
 * ReportDescriptorState that is stored alongside the ru/en descriptions. Changed fires after a
 * local registration succeeds, or after a local removal of an id that was present. Live
 * IReportDescriptor objects are turned into snapshots by calling them under ru-RU and en-US on
 * worker tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDescriptionController
    {
        #region Constants

        /// <summary>
        /// Keys under which RegisterDescriptor stores the two descriptions it captures.
        /// </summary>
        private static string ruCultureName = @"ru-RU";
        private static string enCultureName = @"en-US";

        #endregion Constants

        #region ReportDescriptorState class

        /// <summary>
        /// Immutable IReportDescriptor built from a ReportDescriptorInfo; it answers description
        /// lookups from the caller's current UI culture.
        /// </summary>
        private sealed class ReportDescriptorState : IReportDescriptor
        {
            #region Public fields

            public readonly ReportDescriptorInfo ReportDescriptorInfo;

            #endregion Public fields

            #region Private Fields

            private readonly Dictionary<string, ReportDescription> _descriptions;

            #endregion Private Fields

            #region Constructors

            public ReportDescriptorState(ReportDescriptorInfo reportDescriptorInfo)
            {
                ReportDescriptorInfo = reportDescriptorInfo;
                // When the info or its DescriptionsByCulture is null, _descriptions stays null and
                // GetReportDescription returns null.
                var directDesctiptions = reportDescriptorInfo?.DescriptionsByCulture;
                if (directDesctiptions == null)
                {
                    return;
                }
                var localDescriptions = new Dictionary<string, ReportDescription>(directDesctiptions.Count);
                foreach (var pair in directDesctiptions)
                {
                    var cultureName = pair.Key;
                    var description = pair.Value;
                    // Entries with an empty culture name or a null description are skipped.
                    if (string.IsNullOrEmpty(cultureName) ||
                        description == null)
                    {
                        continue;
                    }
                    try
                    {
                        // The CultureInfo constructor throws for unknown names, and the catch
                        // drops that entry; known names are normalized, so "en-us" is stored as
                        // "en-US".
                        var culture = new CultureInfo(cultureName);
                        localDescriptions[culture.Name] = description;
                        if (!localDescriptions.ContainsKey(culture.Parent.Name))
                        {
                            localDescriptions[culture.Parent.Name] = description;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                _descriptions = localDescriptions;
            }

            #endregion Constructors
            
            #region Public methods

            /// <summary>
            /// Lookup order is the exact UI culture, then its parent, then invariant, then null.
            /// For example, UI culture fr-CA against keys {"en-US","en",""} misses "fr-CA" and
            /// "fr", then returns the "" entry.
            /// </summary>
            public ReportDescription GetReportDescription()
            {
                var descriptions=_descriptions;
                if (descriptions == null)
                {
                    return null;
                }
                var currentCulture = CultureInfo.CurrentUICulture;
                if (descriptions.TryGetValue(currentCulture.Name, out var description))
                {
                    return description;
                }
                if (descriptions.TryGetValue(currentCulture.Parent.Name, out description))
                {
                    return description;
                }
                if (descriptions.TryGetValue(CultureInfo.InvariantCulture.Name, out description))
                {
                    return description;
                }
                return null;
            }

            public bool IsAvailalbleForQuickBuild()
            {
                // Missing info counts as not available.
                return ReportDescriptorInfo?.IsAvailalbleForQuickBuild??false;
            }

            public bool IsAvailalbleForScheduling()
            {
                return ReportDescriptorInfo?.IsAvailalbleForScheduling ?? false;
            }

            public ReportTargetInfoCollection GetReportTargetInfo()
            {
                return ReportDescriptorInfo?.TargetInfo;
            }

            public ReportSettingsTemplate GetReportDefaultTemplate()
            {
                return ReportDescriptorInfo?.DefaultSettingsTemplate;
            }

            public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
            {
                // Returns an empty list, never null, when the info or its sources are missing.
                return ReportDescriptorInfo?.AvailableSources ?? new ReadOnlyList<ReportDataSourceType>();
            }

            #endregion Public methods
        }

        #endregion ReportDescriptorState class

        #region Singleton

        /// <summary>
        /// The true argument makes creation thread-safe, and the private constructor makes Instance
        /// the only instance.
        /// </summary>
        private static readonly Lazy<ReportDescriptionController> InsfanceFactory = new Lazy<ReportDescriptionController>(
            () => new ReportDescriptionController()
            , true);

        public static ReportDescriptionController Instance => InsfanceFactory.Value;


        #endregion Singleton

        #region Fields
        /// <summary>
        /// Replaced as a whole on every write rather than changed in place, which is why it is not
        /// readonly and is passed by ref.
        /// </summary>
        private Dictionary<Guid, ReportDescriptorState> _descriptors = new Dictionary<Guid, ReportDescriptorState>();
        /// <summary>
        /// Serializes writers only; readers never take it.
        /// </summary>
        private readonly object _syncObject = new object();
        /// <summary>
        /// Filled from DescriptionsByCulture at registration and read by GetRuDescription and
        /// GetEnDescription.
        /// </summary>
        private Dictionary<Guid, ReportDescription> _ruDescriptions = new Dictionary<Guid, ReportDescription>();
        private Dictionary<Guid, ReportDescription> _enDescriptions = new Dictionary<Guid, ReportDescription>();

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised synchronously on the registering thread, after the maps have been swapped and
        /// outside the lock.
        /// </summary>
        public event EventHandler Changed;

        #endregion Events

        #region Constructors        

        private ReportDescriptionController()
        {  
        }

        #endregion Constructors

        #region Public methods
        /// <summary>
        /// When ExternalRegistrar is set, its bool result is returned and nothing is stored
        /// locally, because the ?. call then yields a non-null value and the ?? fallback does not
        /// run. Locally, a duplicate id returns false.
        /// </summary>
        public bool RegisterDescriptorInfo(Guid reportTypeId,  ReportDescriptorInfo descriptorInfo)
        {
            if (descriptorInfo == null)
            {
                return false;
            }
            return ExternalRegistrar?.RegisterDescriptorInfo(reportTypeId, descriptorInfo) ?? 
                RegisterDescriptorInfoInternal(reportTypeId, descriptorInfo);
        }

        /// <summary>
        /// Always stores locally, bypassing ExternalRegistrar, and replaces any existing entry for
        /// the id.
        /// </summary>
        public bool UpsertDescriptorInfo(Guid reportTypeId, ReportDescriptorInfo descriptorInfo)
        {
            if (descriptorInfo == null)
            {
                return false;
            }
            return RegisterDescriptorInfoInternal(reportTypeId, descriptorInfo, true);
        }

        /// <summary>
        /// Reads the description under the given culture, then restores the thread's own cultures,
        /// so later work on the same pool thread is not affected.
        /// </summary>
        private static ReportDescription GetReportDescription(IReportDescriptor descriptor, string cultureName)
        {
            var previousCulture = Thread.CurrentThread.CurrentCulture;
            var previousUICulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
                // ReportDescriptorState and similar descriptors read CurrentUICulture, so both
                // cultures must be set before this call.
                return descriptor.GetReportDescription();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previousCulture;
                Thread.CurrentThread.CurrentUICulture = previousUICulture;
            }
        }

        /// <summary>
        /// Captures a live descriptor as a ReportDescriptorInfo snapshot, then registers it like
        /// RegisterDescriptorInfo does.
        /// </summary>
        public bool RegisterDescriptor(Guid reportTypeId,IReportDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return false;
            }
            if (ExternalRegistrar is IReportDescriptionRegistrar externalRegistrar)
            {
                return externalRegistrar.RegisterDescriptor(reportTypeId,descriptor);
            }
            // An early duplicate check avoids calling the descriptor at all; RegisterInternal
            // checks again under the lock.
            if (_descriptors.ContainsKey(reportTypeId))
            {
                return false;
            }
            // Each culture runs on its own task, so switching thread culture there leaves the
            // caller's thread untouched.
            var ruTask = Task.Factory.StartNew(() => GetReportDescription(descriptor, "ru-RU"));

            var enTask = Task.Factory.StartNew(() => GetReportDescription(descriptor, "en-US"));

            // If either descriptor call throws, WaitAll rethrows it as an AggregateException and
            // registration stops.
            Task.WaitAll(enTask,ruTask);

            ReportDescription ruReportName=null;
            if (ruTask.Status == TaskStatus.RanToCompletion && ruTask.Result != null)
            {
                ruReportName = ruTask.Result;
            }
            ReportDescription enReportName = null;
            if (enTask.Status == TaskStatus.RanToCompletion && enTask.Result != null)
            {
                enReportName = enTask.Result;
            }

            // Only non-null results get a key. A descriptor that returns neither gives an empty
            // map: its state then answers null for every culture, and the ru/en maps get no entry.
            var descriptions = new Dictionary<string, ReportDescription>();
            if (ruReportName != null)
            {
                descriptions[ruCultureName] = ruReportName;
            }
            if (enReportName != null)
            {
                descriptions[enCultureName] = enReportName;
            }
            // The remaining descriptor answers are read once on the caller's thread, under the
            // caller's culture.
            var descriptorInfo = new ReportDescriptorInfo(new ReadOnlyDictionary<string, ReportDescription>(descriptions),
            descriptor.IsAvailalbleForQuickBuild(),
            descriptor.IsAvailalbleForScheduling(),
            descriptor.GetReportTargetInfo(),
            descriptor.GetReportDefaultTemplate(),
            descriptor.GetAvailableSourceTypes());
            return RegisterDescriptorInfoInternal(reportTypeId, descriptorInfo);
        }

        /// <summary>
        /// The descriptor map is written first; if that is refused (a duplicate without
        /// canRewrite), the ru/en maps stay as they were and Changed does not fire.
        /// </summary>
        private bool RegisterDescriptorInfoInternal(Guid reportTypeId, ReportDescriptorInfo descriptorInfo,bool canRewrite = false)
        {

            var descriptorState=new ReportDescriptorState(descriptorInfo);
            if (!RegisterInternal(ref _descriptors, reportTypeId, descriptorState, canRewrite))
            {
                return false;
            }

            ReportDescription ruDescription = null;
            // Prefers "ru-RU" and falls back to neutral "ru", matching the raw keys of
            // DescriptionsByCulture. "== true" turns a null from the ?. chain into false.
            if(descriptorInfo?.DescriptionsByCulture?.TryGetValue("ru-RU", out ruDescription)==true ||
                descriptorInfo?.DescriptionsByCulture?.TryGetValue("ru", out ruDescription)==true)
            {
                RegisterInternal(ref _ruDescriptions, reportTypeId, ruDescription, canRewrite);
            }
            ReportDescription enDescription = null;
            // Same rule for English: "en-US" first, then "en".
            if(descriptorInfo?.DescriptionsByCulture?.TryGetValue("en-US", out enDescription)==true ||
                descriptorInfo?.DescriptionsByCulture?.TryGetValue("en", out enDescription)==true)
            {
                RegisterInternal(ref _enDescriptions, reportTypeId, enDescription, canRewrite);
            }

           
            Changed?.Invoke(this,EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Without an external registrar, removes the id from all three maps. Changed fires only if
        /// the descriptor map held the id before removal.
        /// </summary>
        public void UnregisterDescriptor(Guid reportTypeId)
        {
            
            if (ExternalRegistrar is IReportDescriptionRegistrar externalRegistrar)
            {
                externalRegistrar.UnregisterDescriptor(reportTypeId);
                return;
            }
            var wasRegistered = _descriptors.ContainsKey(reportTypeId);
            UnregisterInternal(ref _descriptors, reportTypeId);
            UnregisterInternal(ref _enDescriptions, reportTypeId);
            UnregisterInternal(ref _ruDescriptions, reportTypeId);
            if (wasRegistered)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A cheap check without the lock skips the work for absent ids; the check is repeated
        /// inside the lock because another writer may have removed the id meanwhile. The map is
        /// then copied without that key and swapped.
        /// </summary>
        private void UnregisterInternal<TData>(ref Dictionary<Guid, TData> dictionary, Guid reportTypeId)
        {

            if (!dictionary.ContainsKey(reportTypeId))
            {
                return;
            }
            lock (_syncObject)
            {
                if (!dictionary.ContainsKey(reportTypeId))
                {
                    return;
                }
                var newDictionary = new Dictionary<Guid, TData>(dictionary.Count);
                foreach (var pair in dictionary)
                {
                    if (pair.Key == reportTypeId)
                    {
                        continue;
                    }
                    newDictionary[pair.Key] = pair.Value;
                }
                dictionary = newDictionary;
            }
        }

        /// <summary>
        /// Refuses null data, and also refuses an existing id unless canRewrite is set, both before
        /// and inside the lock. Otherwise it copies the current entries while dropping null values,
        /// sets the id and swaps the reference.
        /// </summary>
        private bool RegisterInternal<TData>(ref Dictionary<Guid, TData> dictionary, Guid reportTypeId, TData data, bool canRewrite=false)
        {
            if (data == null)
            {
                return false;
            }
            if (!canRewrite && dictionary.ContainsKey(reportTypeId))
            {
                return false;
            }
            lock (_syncObject)
            {
                if (!canRewrite && dictionary.ContainsKey(reportTypeId))
                {
                    return false;
                }
                var newDictionary = new Dictionary<Guid, TData>();
                foreach (var pair in dictionary)
                {
                    if (pair.Value == null)
                    {
                        continue;
                    }
                    newDictionary[pair.Key] = pair.Value;
                }
                newDictionary[reportTypeId] = data;
                dictionary = newDictionary;
            }
            return true;
        }

        public ReportDescription GetRuDescription(Guid reportTypeId)
        {
            // Reads the current map without locking; returns null when the id has no Russian
            // description. Only local registrations are consulted.
            return _ruDescriptions.TryGetValue(reportTypeId, out var description) ? description : null;
        }

        public ReportDescription GetEnDescription(Guid reportTypeId)
        {
            return _enDescriptions.TryGetValue(reportTypeId, out var description) ? description : null;
        }
        #endregion Public methods

        #region Public Properties

        /// <summary>
        /// When set, RegisterDescriptorInfo, RegisterDescriptor, UnregisterDescriptor and
        /// GetAllReports go to it entirely, while GetDescriptor and GetDescriptorInfo fall back to
        /// it only after a local miss.
        /// </summary>
        public IReportDescriptionRegistrar ExternalRegistrar { get; set; }
        public IReportDescriptor GetDescriptor(Guid reportTypeId)
        {
            // Local registrations take precedence over the external registrar.
            if (_descriptors.TryGetValue(reportTypeId, out var descriptorState))
            {
                return descriptorState;
            }
            return ExternalRegistrar?.GetDescriptor(reportTypeId);
        }

        public ReportDescriptorInfo GetDescriptorInfo(Guid reportTypeId)
        {
            if (_descriptors.TryGetValue(reportTypeId, out var descriptorState))
            {
                return descriptorState.ReportDescriptorInfo;
            }
            return ExternalRegistrar?.GetDescriptorInfo(reportTypeId);
        }

        public IReportDescriptor[] GetAllReports()
        {
            if (ExternalRegistrar is IReportDescriptionRegistrar externalRegistrar)
            {
                return externalRegistrar.GetAllReports();
            }

            // The reference is read once, so the loop walks one snapshot even if a writer swaps in
            // a new map.
            var descriptors = _descriptors;
            var reports=new List<IReportDescriptor>(descriptors.Count);
            foreach (var pair in descriptors)
            {
                reports.Add(pair.Value);
            }
            return reports.ToArray();
        }

        /// <summary>
        /// Always reads the local map and ignores ExternalRegistrar.
        /// </summary>
        public ReportDescriptorInfo[] GetAllReportsInfo()
        {
            var descriptors = _descriptors;
            var reports = new List<ReportDescriptorInfo>(descriptors.Count);
            foreach (var pair in descriptors)
            {
                reports.Add(pair.Value?.ReportDescriptorInfo);
            }
            return reports.ToArray();
        }
        #endregion Public Properties
    }
}
