/*
 * Holds editable socket port settings as nullable integers, where null marks a missing or
 * out-of-range entry. Each setter turns values outside its inclusive range into null and
 * re-announces validity, and IsValid stays false while any field is null. The constructor copies
 * values out of a configuration, and GetConfiguration builds a new configuration from the current
 * fields instead of editing the original.
 */
#region using...

using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreDataProviders;
using Scout.Infrastructure;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.SocketPort
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class SocketPortConfigurationViewModel: ViewModelBase
    {
        #region Properties...

        private int? _portNumber;

        public int? PortNumber
        {
            get { return _portNumber; }
            set
            {
                // Lifted comparisons with null are false, so null passes through unchanged; 65536
                // or -1 becomes null rather than being clamped.
                if(value < MinPortNumber || MaxPortNumber < value)
                    value = null;
                _portNumber = value;
                RaisePropertyChanged("PortNumber");
                // IsValid depends on this value, so its change is announced too.
                RaiseIsValidChanged();
            }
        }

        /// <summary>
        /// Inclusive bounds: 0 and 65535 are both kept.
        /// </summary>
        public int MinPortNumber { get { return 0; } }
        public int MaxPortNumber { get { return 65535; } }

        private int? _connectionTimeoutMilliseconds;

        public int? ConnectionTimeoutMilliseconds
        {
            get { return _connectionTimeoutMilliseconds; }
            set
            {
                if(value < MinConnectionTimeoutMilliseconds || MaxConnectionTimeoutMilliseconds < value)
                    value = null;
                _connectionTimeoutMilliseconds = value;
                RaisePropertyChanged("ConnectionTimeoutMilliseconds");
                RaiseIsValidChanged();
            }
        }

        public int MinConnectionTimeoutMilliseconds { get { return 0; } }
        /// <summary>
        /// Up to one minute.
        /// </summary>
        public int MaxConnectionTimeoutMilliseconds { get { return 60000; } }

        private int? _receiveTimeoutMilliseconds;

        public int? ReceiveTimeoutMilliseconds
        {
            get { return _receiveTimeoutMilliseconds; }
            set
            {
                if(value < MinReceiveTimeoutMilliseconds || MaxReceiveTimeoutMilliseconds < value)
                    value = null;
                _receiveTimeoutMilliseconds = value;
                RaisePropertyChanged("ReceiveTimeoutMilliseconds");
                RaiseIsValidChanged();
            }
        }

        public int MinReceiveTimeoutMilliseconds { get { return 0; } }
        /// <summary>
        /// Up to five minutes.
        /// </summary>
        public int MaxReceiveTimeoutMilliseconds { get { return 300000; } }

        public override bool IsValid
        {
            // Combines the base class's own validity with the requirement that all three fields
            // hold a value.
            get { return base.IsValid && PortNumber.HasValue && ConnectionTimeoutMilliseconds.HasValue && ReceiveTimeoutMilliseconds.HasValue; }
            protected set { base.IsValid = value; }
        }

        #endregion

        #region Constructors...

        public SocketPortConfigurationViewModel(SocketPortConfiguration configuration)
        {
            // Если нам передали модель конфигурации, отображаем ee
            if(configuration == null)
                configuration = new SocketPortConfiguration();
            // Заполняем поля модели представления из конфигурации
            PortNumber = (int)configuration.PortNumber;
            // The cast truncates TotalMilliseconds, so 1500.7 ms becomes 1500; a stored timeout
            // above 60000 ms comes back as null through the setter.
            ConnectionTimeoutMilliseconds = (int)configuration.ConnectionTimeout.TotalMilliseconds;
            ReceiveTimeoutMilliseconds = (int)configuration.ReceiveTimeout.TotalMilliseconds;
        }

        #endregion

        #region Methods...

        public SocketPortConfiguration GetConfiguration()
        {
            var result = new SocketPortConfiguration();
            // A null field becomes 0 here, so an invalid view model still yields a configuration,
            // with port 0 or a zero timeout.
            result.PortNumber = (uint)(PortNumber ?? 0);
            result.ConnectionTimeout = TimeSpan.FromMilliseconds(ConnectionTimeoutMilliseconds ?? 0);
            result.ReceiveTimeout = TimeSpan.FromMilliseconds(ReceiveTimeoutMilliseconds ?? 0);
            return result;
        }

        #endregion
    }
}
