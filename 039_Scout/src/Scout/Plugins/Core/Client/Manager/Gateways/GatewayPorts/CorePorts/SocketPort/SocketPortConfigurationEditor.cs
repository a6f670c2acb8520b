/*
 * Provides editing support for socket port configurations: a one-line summary, an edit view paired
 * with its view model, reading the edited configuration back, and a default configuration.
 * GetEditView and GetEditedConfiguration work as a pair, because the second only accepts view info
 * whose view model is the SocketPortConfigurationViewModel that the first created.
 */
using System;
using System.Windows;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.CoreDataProviders;
using Scout.Plugins.Core.CoreDataProviders.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.SocketPort
{
    public class SocketPortConfigurationEditor : SocketPortSerializer, IDeviceDataProviderEditor
    {
        public string GetConfigurationDisplayText(IDeviceDataProviderConfiguration configuration)
        {
            // Configurations of any other type are not handled here and give null, so callers must
            // expect no text.
            if (configuration is SocketPortConfiguration socketPortConfiguration)
            {
                // Timeouts are shown as whole milliseconds, truncated by the int cast; the default
                // configuration reads "Port: 8000, Connection timeout: 30000, Receive timeout:
                // 300000".
                return string.Format("Port: {0}, Connection timeout: {1}, Receive timeout: {2}",
                                     socketPortConfiguration.PortNumber,
                                     (int)socketPortConfiguration.ConnectionTimeout.TotalMilliseconds,
                                     (int)socketPortConfiguration.ReceiveTimeout.TotalMilliseconds);
            }
            return null;
        }

        public DeviceDataProviderViewInfo GetEditView(IDeviceDataProviderConfiguration configuration)
        {
            if (configuration is not SocketPortConfiguration socketPortConfiguration)
            {
                return null;
            }

            // The same view model instance goes into both the view and the returned info, so
            // GetEditedConfiguration can later read the edits from it.
            var viewModel = new SocketPortConfigurationViewModel(socketPortConfiguration);
            var view = new SocketPortConfigurationView { ViewModel = viewModel };

            return new DeviceDataProviderViewInfo { View = view, ViewModel = viewModel };
        }

        public IDeviceDataProviderConfiguration GetEditedConfiguration(DeviceDataProviderViewInfo editView)
        {
            if (editView == null)
            {
                return null;
            }

            // Any other view model type, like a null view info, yields null rather than an
            // exception.
            if (editView.ViewModel is SocketPortConfigurationViewModel socketPortConfigurationViewModel)
            {
                return socketPortConfigurationViewModel.GetConfiguration();
            }

            return null;
        }

        public IDeviceDataProviderConfiguration CreateDefaultConfiguration()
        {
            return new SocketPortConfiguration
            {
                PortNumber = 8000,
                ConnectionTimeout = TimeSpan.FromSeconds(30),
                ReceiveTimeout = TimeSpan.FromMinutes(5)
            };
        }
    }
}
