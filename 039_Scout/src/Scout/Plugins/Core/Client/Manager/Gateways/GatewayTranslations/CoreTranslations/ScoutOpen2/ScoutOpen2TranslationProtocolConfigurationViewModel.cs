/*
 * Holds editable ScoutOpen2 translation settings for the settings view. The constructor copies a
 * configuration into bindable properties, each setter raises change notification, and
 * GetConfiguration builds a fresh configuration from the current values. The period and buffer
 * limit are range-checked, and a value outside its range is stored as null, which makes IsValid
 * false until a valid value is entered.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreTranslations.ScoutOpen2;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
    public class ScoutOpen2TranslationProtocolConfigurationViewModel : ViewModelBase
    {
        private string _name;
        private int? _translationPeriod;
        private int? _translationBufferLimit;
        private bool _isExternalServers;
        private int _maxInternalQueueSize;

        private bool _disableSendingVirtualSensors;

        public ScoutOpen2TranslationProtocolConfigurationViewModel(ScoutOpen2TranslationProtocolConfiguration configuration)
        {
            // A null argument is replaced by a default-constructed configuration rather than
            // rejected.
            if (configuration == null)
                configuration = new ScoutOpen2TranslationProtocolConfiguration();

            // Values go through the property setters so the range checks apply to loaded data too,
            // and a stored period above 86400000 ms arrives as null.
            TranslationPeriod = (int) configuration.TranslationPeriod.TotalMilliseconds;
            TranslationBufferLimit = configuration.TranslationMaxBufferSize;
            IsExternalServers = configuration.IsExternalServers;
            MaxInternalQueueSize = configuration.MaxInternalQueueSize;
            DisableSendingVirtualSensors = configuration.DisableSendingVirtualSensors;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public int? TranslationPeriod
        {
            get { return _translationPeriod; }
            set
            {
                // Bounds are inclusive, and a null value compares false on both sides and is kept
                // as null. For example, 90000000 is above the 86400000 ms (24 h) maximum and
                // becomes null.
                if (value < TranslationPeriodMin || TranslationPeriodMax < value)
                    value = null;
                _translationPeriod = value;
                RaisePropertyChanged("TranslationPeriod");
                // Tells bindings that IsValid may have changed, since it depends on this value.
                RaiseIsValidChanged();
            }
        }

        public int TranslationPeriodMin
        {
            get { return 0; }
        }

        public int TranslationPeriodMax
        {
            get { return 86400000; }
        }

        public int? TranslationBufferLimit
        {
            get { return _translationBufferLimit; }
            set
            {
                // Same inclusive check as the period, over the range 0 to 1000000.
                if (value < TranslationBufferLimitMin || TranslationBufferLimitMax < value)
                    value = null;
                _translationBufferLimit = value;
                RaisePropertyChanged("TranslationBufferLimit");
                RaiseIsValidChanged();
            }
        }

        public int TranslationBufferLimitMin
        {
            get { return 0; }
        }

        public int TranslationBufferLimitMax
        {
            get { return 1000000; }
        }

        public bool IsExternalServers
        {
            get { return _isExternalServers; }
            set
            {
                _isExternalServers = value;
                RaisePropertyChanged("IsExternalServers");
            }
        }


        /// <summary>
        /// Unlike the period and buffer limit, this value has no range check.
        /// </summary>
        public int MaxInternalQueueSize
        {
            get { return _maxInternalQueueSize; }
            set
            {
                _maxInternalQueueSize = value;
                RaisePropertyChanged("MaxInternalQueueSize");
            }
        }

        public bool DisableSendingVirtualSensors
        {
            get { return _disableSendingVirtualSensors; }
            set
            {
                _disableSendingVirtualSensors = value;
                RaisePropertyChanged(nameof(DisableSendingVirtualSensors));
            }
        }

        public ScoutOpen2TranslationProtocolConfiguration GetConfiguration()
        {
            var res = new ScoutOpen2TranslationProtocolConfiguration();

            // A null period or buffer limit becomes 0 in the result, and IsValid is false in
            // exactly that case.
            res.TranslationMaxBufferSize = TranslationBufferLimit.GetValueOrDefault();
            res.TranslationPeriod = TimeSpan.FromMilliseconds(TranslationPeriod.GetValueOrDefault());
            res.IsExternalServers = IsExternalServers;
            res.MaxInternalQueueSize = MaxInternalQueueSize;
            res.DisableSendingVirtualSensors = DisableSendingVirtualSensors;

            return res;
        }

        public override bool IsValid
        {
            // Adds the two nullable checks to the base validity, and the protected setter forwards
            // to the base so stored validity still counts.
            get { return base.IsValid && TranslationPeriod != null && TranslationBufferLimit != null; }
            protected set { base.IsValid = value; }
        }
    }
}
