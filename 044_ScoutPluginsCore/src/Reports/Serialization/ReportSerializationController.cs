#region #using directives

using System;
using System.Collections.Generic;

#endregion

namespace Scout.Plugins.Core.Reports.Serialization
{
    /// <summary>
    ///     Controlls report serializers
    /// </summary>
    public class ReportSerializationController
    {
        #region Auto singleton construction

        /// <summary>
        /// The true argument makes creation thread-safe, so concurrent first calls share one
        /// instance.
        /// </summary>
        private static readonly Lazy<ReportSerializationController> InsfanceFactory =
            new Lazy<ReportSerializationController>(() => new ReportSerializationController(), true);

        /// <summary>
        ///     Singleton instance
        /// </summary>
        public static ReportSerializationController Instance => InsfanceFactory.Value;

        #endregion

        #region Constructors and destructors

        /// <summary>
        ///     Hidden constructors for auto singlton purpuse
        /// </summary>
        private ReportSerializationController()
        {
        }

        #endregion

        #region Fields

        private readonly Dictionary<Guid, IReportSerializer> _serializers =
            new Dictionary<Guid, IReportSerializer>();

        private readonly object _locker = new object();

        #endregion

        #region API

        /// <summary>
        ///     Register report serializer by its id
        /// </summary>
        /// <param name="reportTypeId">Report id</param>
        /// <param name="serializer">Serializer which will converts report binary</param>
        /// <returns></returns>
        public bool RegisterSerializer(Guid reportTypeId, IReportSerializer serializer)
        {
            // Registering an id a second time returns false and keeps the first serializer.
            if (serializer == null)
                return false;
            lock (_locker)
            {
                if (_serializers.ContainsKey(reportTypeId))
                    return false;
                _serializers[reportTypeId] = serializer;
            }
            return true;
        }

        /// <summary>
        ///     Unregister report serializer by its id
        /// </summary>
        /// <param name="reportTypeId">Report id</param>
        public void UnregisterSerializer(Guid reportTypeId)
        {
            // The check and the removal both run under the lock.
            lock (_locker)
            {
                if (_serializers.ContainsKey(reportTypeId))
                    _serializers.Remove(reportTypeId);
            }
        }

        /// <summary>
        ///     Gets serializer associated with report type
        /// </summary>
        /// <param name="reportTypeId">Report type id</param>
        /// <returns>serializer instance or null</returns>
        public IReportSerializer GetSerializer(Guid reportTypeId)
        {
            IReportSerializer serializer;
            // Reads under the lock, since register and unregister change the dictionary
            // under it.
            lock (_locker)
            {
                return _serializers.TryGetValue(reportTypeId, out serializer)
                    ? serializer
                    : null;
            }
        }
        #endregion
    }
}
