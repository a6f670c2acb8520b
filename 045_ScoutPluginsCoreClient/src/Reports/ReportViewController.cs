/*
 * Process-wide registry that maps a report type id to its IReportEditor and is created lazily
 * through a thread-safe Lazy. Writes take a lock and recheck the dictionary inside it, while reads
 * take no lock. Callers also query the registered editor for optional capabilities by casting it
 * to IReportTargetTypeChangedHandler or IReportMetadataProvider.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Reports.Metadata;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportViewController
    {
        #region Singleton

        private static readonly Lazy<ReportViewController> InstanceFactory =
            new Lazy<ReportViewController>(() => new ReportViewController(), true);

        public static ReportViewController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #endregion Singleton

        private readonly Dictionary<Guid, IReportEditor> _editors = new Dictionary<Guid, IReportEditor>();

        private readonly object _locker = new object();

        private ReportViewController()
        {
        }

        /// <summary>
        /// Returns false for a null editor or an id that is already taken, so the first
        /// registration for a type wins. The unlocked check is a shortcut, and the check under the
        /// lock covers a registration made by another thread in between.
        /// </summary>
        public bool RegisterEditor(Guid reportTypeId, IReportEditor reportEditor)
        {
            if (reportEditor == null || _editors.ContainsKey(reportTypeId))
                return false;

            lock (_locker)
            {
                if (_editors.ContainsKey(reportTypeId))
                    return false;

                _editors[reportTypeId] = reportEditor;
            }

            return true;
        }

        /// <summary>
        /// Replaces the editor for an existing id, or registers it when the id is new. Returns
        /// false only for a null editor or when the fallback registration fails.
        /// </summary>
        public bool UpdateEditor(Guid reportTypeId, IReportEditor reportEditor)
        {
            if (reportEditor == null)
                return false;
            if (!_editors.ContainsKey(reportTypeId))
                return RegisterEditor(reportTypeId, reportEditor);

            lock (_locker)
            {
                if (_editors.ContainsKey(reportTypeId))
                    _editors[reportTypeId] = reportEditor;
            }

            return true;
        }

        /// <summary>
        /// Does nothing for an unknown id.
        /// </summary>
        public void UnregisterEditor(Guid reportTypeId)
        {
            if (!_editors.ContainsKey(reportTypeId))
                return;

            lock (_locker)
            {
                if (_editors.ContainsKey(reportTypeId))
                    _editors.Remove(reportTypeId);
            }
        }

        public IReportEditor GetEditor(Guid reportTypeId)
        {
            IReportEditor editor;
            return !_editors.TryGetValue(reportTypeId, out editor) ? null : editor;
        }

        /// <summary>
        /// Returns null when no editor is registered or the editor does not implement the
        /// interface, because "as" yields null instead of throwing.
        /// </summary>
        public IReportTargetTypeChangedHandler GetReportTargetTypeChangedHandler(Guid reportTypeId)
        {
            return GetEditor(reportTypeId) as IReportTargetTypeChangedHandler;
        }

        public IReportMetadataProvider GetMetadataProvider(Guid reportTypeId)
        {
            return GetEditor(reportTypeId) as IReportMetadataProvider;
        }
    }
}
