/*
 * Wraps one EGTS protocol configuration object for a settings view and exposes its fields as
 * bindable properties. Edits are not buffered: each setter writes straight into the wrapped
 * configuration, and GetConfiguration hands back that same instance, so the caller gets the
 * changed object rather than a new one.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Egts
{
    #region Using Directives

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.CoreProtocols.Egts;
    using System;

    #endregion

    public class EgtsProtocolConfigurationViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// A null argument is replaced by a freshly constructed configuration, so mConfiguration is
        /// never null afterwards.
        /// </summary>
        public EgtsProtocolConfigurationViewModel(EgtsProtocolConfiguration configuration)
        {
            if (configuration == null) configuration = new EgtsProtocolConfiguration();

            mConfiguration = configuration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The count is exposed as text for a text box, and the setter accepts only strings that
        /// parse as a Byte, from 0 to 255.
        /// </summary>
        public String AttempsCount
        {
            get { return mConfiguration.AttempsCount.ToString(); }
            set
            {
                Byte val;

                // Text such as "abc" or "300" fails the parse and is dropped without a
                // notification, so the getter keeps returning the previous count; "12" stores 12.
                if (Byte.TryParse(value, out val))
                {
                    // When the parsed value equals the stored one, the setter returns without
                    // raising a notification.
                    if (mConfiguration.AttempsCount == val) return;
                    mConfiguration.AttempsCount = val;
                    RaisePropertyChanged("AttempsCount");
                }
            }
        }

        public Boolean IsLogEnabled
        {
            get { return mConfiguration.IsLogEnabled; }
            set
            {
                mHasChanges = value;
                mConfiguration.IsLogEnabled = value;
                RaisePropertyChanged("IsLogEnabled");
            }
        }

        public Boolean AcceptUnregisteredTerminals
        {
            get { return mConfiguration.AcceptUnregisteredTerminals; }
            set
            {
                mHasChanges = value;
                mConfiguration.AcceptUnregisteredTerminals = value;
                RaisePropertyChanged("AcceptUnregisteredTerminals");
            }
        }

        #endregion

        #region Methods

        internal EgtsProtocolConfiguration GetConfiguration() { return mConfiguration; }

        #endregion

        #region Fields

        private readonly EgtsProtocolConfiguration mConfiguration;

        private Boolean mHasChanges;

        #endregion
    }
}
