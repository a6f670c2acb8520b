/*
 * Wraps one P2GatewayInfoV2 record as display strings for the gateway manager UI; only the
 * firmware auto-update flag is writable. Most statistics show a value only while IsStarted is
 * exactly true. When IsStarted is false or null, or the record is missing, they fall back to the
 * localized no-data text. Setting EnableAutoUpdateFirmware writes into the wrapped record and
 * raises change notices for both the flag and its On/Off text.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Sensors;
using System;
using System.Globalization;
using System.Windows;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Gateways
{
    public sealed class P2GatewayViewModel : ViewModelBase
    {
        /// <summary>
        /// Record behind every property. Most getters use null-conditional reads, so a null record
        /// yields defaults or no-data text.
        /// </summary>
        private readonly P2GatewayInfoV2 _gateway;

        public P2GatewayViewModel(P2GatewayInfoV2 gateway)
        {
            _gateway = gateway;
        }

        public string ActiveTerminals
        {
            get
            {
                // Only an IsStarted of exactly true shows the count; false, null or a missing
                // record all give the no-data text.
                if (_gateway?.IsStarted != null && _gateway.IsStarted == true)
                {
                    return _gateway?.ActiveTerminals.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

            }
        }

        public string TotalTerminals
        {
            get
            {
                if (_gateway?.IsStarted != null && _gateway.IsStarted == true)
                {
                    return _gateway?.TotalTerminals.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

            }
        }

        public string OnlineStatus
        {
            get
            {
                // Connected depends only on IsStarted having a value, so a stopped gateway (false)
                // still reports Connected. Only a null flag or a missing record reports
                // Disconnected.
                if (_gateway?.IsStarted != null)
                {
                    return Resources.StatisticsItemViewModel_Connected;
                }
                else
                {
                    return Resources.StatisticsItemViewModel_Disconnected;
                }
            }
        }

        public string CoreStatus
        {
            get
            {
                // Three-way mapping of the nullable flag: null gives no data, false gives Disabled
                // and true gives Enabled.
                if (_gateway?.IsStarted == null)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }
                else if (_gateway.IsStarted == false)
                {
                    return Resources.StatisticsItemViewModel_Disabled;

                }
                return Resources.StatisticsItemViewModel_Enabled;
            }
        }

        public string MemoryStatus
        {
            get
            {
                if (_gateway?.IsStarted != null && _gateway.IsStarted == true)
                {
                    // Scales MemoryUsed down by 1024 * 1024 and appends the localized format text
                    // in parentheses; for example, a MemoryUsed of 52,428,800 shows as "50 Mb
                    // (…)".
                    return string.Format(
                        "{0} Mb ({1})", _gateway.MemoryUsed / (1024 * 1024), Resources.StatisticsItemViewModel_MemoryStatusFormat);
                }
                else
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }
            }
        }

        public string StartTime
        {
            get
            {
                // The start time is considered only while started. The cast types the conditional
                // as DateTime? so that null can be the other branch.
                var data = _gateway?.IsStarted != null && _gateway.IsStarted == true ? (DateTime?)_gateway?.StartTime : null;

                if (data == null)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                // DateTime.MinValue is treated as an unset start time, so it shows no-data text
                // instead of a year-one date.
                if (data == DateTime.MinValue)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                return data.Value.ToString(Resources.OverviewNodeInfoViewModel_DefaultDateTimeFormat);

            }
        }

        public DateTime? StartTimeDateTime
        {
            get
            {
                // Unlike StartTime, this ignores IsStarted, so a stopped gateway with a recorded
                // start still returns it. It is null only for a missing record or MinValue.
                var data = _gateway?.StartTime;

                if (data == null)
                {
                    return null;
                }

                if (data == DateTime.MinValue)
                {
                    return null;
                }

                return data.Value;
            }
        }


        public string UpTime
        {
            get
            {
                var data = _gateway?.IsStarted != null && _gateway.IsStarted == true ? (DateTime?)_gateway?.StartTime : null;

                if (data == null)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                if (data == DateTime.MinValue)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                // Computed on every read from DateTimeHelper.Now; for example, a start at 08:00
                // read at 10:30 gives a 2 h 30 min span before formatting. The value only
                // refreshes in bound views when a change notice is raised.
                var span = DateTimeHelper.Now - data.Value;
                return span.ToString(Resources.OverviewNodeInfoViewModel_DefaultTimeSpanFormat);
            }
        }

        public int GatewayId
        {
            // A missing record gives id 0.
            get { return _gateway?.GatewayId ?? 0; }
        }

        public string Name
        {
            get { return _gateway?.GatewayName ?? string.Empty; }
        }

        public string Description
        {
            get { return _gateway?.GatewayDescription ?? string.Empty; }
        }

        public bool EnableAutoUpdateFirmware
        {
            get
            {
                return _gateway.EnableAutoUpdateFirmware;
            }

            set
            {
                if (_gateway != null)
                {
                    _gateway.EnableAutoUpdateFirmware = value;
                }
                // Both notices are raised even when there is no record, so bound views re-read the
                // flag and the dependent On/Off text together.
                RaisePropertyChanged("EnableAutoUpdateFirmware");
                RaisePropertyChanged("AutoUpdateFirmwareStatus");
            }
        }

        public string AutoUpdateFirmwareStatus
        {
            get
            {
                if (_gateway.EnableAutoUpdateFirmware == false)
                {
                    return Resources.P2GatewayViewModel_Off;
                }
                else
                {
                    return Resources.P2GatewayViewModel_On;
                }
            }
        }
    }
}
