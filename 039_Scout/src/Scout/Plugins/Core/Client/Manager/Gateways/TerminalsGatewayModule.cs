/*
 * Registers the gateway configuration pieces for one plugin with shared singleton controllers, and
 * starts a gateway controller for admin users. Plug registers them under keys from
 * ScoutDataProviders, ScoutTranslations and CoreGatewayTaskType: a socket data provider, the
 * Scout3, ScoutOpen2, Egts and EgtsSmaBrd translations, and two gateway task types. Each entry is
 * an editor, a serializer or a descriptor. UnPlug removes every one of those entries again, using
 * the same controller and key. Start and Stop manage the single P2GatewaysController held in a
 * field, which exists only while an admin session started it. Every controller singleton is
 * reached through ?., so if a singleton is absent, that registration or removal is skipped without
 * error.
 */
using System.Windows.Controls;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using Scout.Plugins.Core.Translations.Channel;
using Scout.Plugins.Core.Translations.Protocol;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.SocketPort;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2;
using Scout.Plugins.Core.CoreDataProviders;
using Scout.Plugins.Core.CoreTranslations;
using Scout.Plugins.Core.CoreTranslations.Scout3;
using Scout.Plugins.Core.CoreTranslations.Scout3.Serialization;
using Scout.Plugins.Core.CoreTranslations.ScoutOpen2;
using Scout.Plugins.Core.CoreTranslations.ScoutOpen2.Serialization;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;
using Scout.Plugins.Core.CoreTranslations.Egts;
using Scout.Plugins.Core.CoreTranslations.Egts.Serialization;
using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;
using Scout.Plugins.Core.Client.Manager.Gateways2.Controller;
using Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.Egts;

namespace Scout.Plugins.Core.Client.Manager.Gateways
{
    /// <summary>
    /// Plugin entry point whose registration work and controller lifetime are split between
    /// Plug/UnPlug and Start/Stop.
    /// </summary>
    public class TerminalsGatewayModule : IPlugin
    {
        /// <summary>
        /// Set only by Start when the current session is an admin one. It is null before that, for
        /// non-admin sessions, and again after Stop.
        /// </summary>
        P2GatewaysController p2GatewaysController;

        /// <summary>
        /// Each registration binds one object to one key in one registry, so a key here must match
        /// the key used for the same item in UnPlug.
        /// </summary>
        public void Plug()
        {
            //Socket
            SocketPortConfigurationEditor coreSocketPortConfigurationEditor = new SocketPortConfigurationEditor();
            // One SocketPortConfigurationEditor instance is passed both as the serializer and as
            // the view editor, so those two registries share the same object for the socket key.
            DeviceDataProviderSerializationController.Instance?.RegisterSerializer(ScoutDataProviders.ScoutSocket, coreSocketPortConfigurationEditor);
            DeviceDataProviderViewController.Instance?.RegisterConfigurationEditor(ScoutDataProviders.ScoutSocket, coreSocketPortConfigurationEditor);
            DeviceDataProviderDescriptionController.Instance?.RegisterDescriptor(ScoutDataProviders.ScoutSocket, new SocketDataProviderDescriptor());


            //Scout3
            Scout3TranslationProtocolConfigurationEditor scout3TranslationProtocolConfigurationEditor = new Scout3TranslationProtocolConfigurationEditor();
            // Scout3 gets editors at both protocol and channel level, each registered with its own
            // view controller.
            GatewayTranslationProtocolConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.Scout3, scout3TranslationProtocolConfigurationEditor);
            Scout3TranslationChannelConfigurationEditor scout3TranslationChannelConfigurationEditor = new Scout3TranslationChannelConfigurationEditor();
            GatewayTranslationChannelConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.Scout3, scout3TranslationChannelConfigurationEditor);

            // ScoutOpen2
            ScoutOpen2TranslationProtocolConfigurationEditor scoutOpen2TranslationProtocolConfigurationEditor = new ScoutOpen2TranslationProtocolConfigurationEditor();
            // ScoutOpen2 follows the same pattern as Scout3, with a protocol editor and a channel
            // editor.
            GatewayTranslationProtocolConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.ScoutOpen2, scoutOpen2TranslationProtocolConfigurationEditor);
            ScoutOpen2TranslationChannelConfigurationEditor tScoutOpen2TranslationChannelConfigurationEditor = new ScoutOpen2TranslationChannelConfigurationEditor();
            GatewayTranslationChannelConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.ScoutOpen2, tScoutOpen2TranslationChannelConfigurationEditor);

            //Scout 3
            GatewayTranslationChannelSerializationController.Instance?.RegisterSerializer(ScoutTranslations.Scout3, new Scout3TranslationChannelConfigurationSerializer());
            // Scout3 registers serializers and descriptors for both the channel and the protocol
            // configuration.
            GatewayTranslationProtocolSerializationController.Instance?.RegisterSerializer(ScoutTranslations.Scout3, new Scout3TranslationProtocolConfigurationSerializer());
            GatewayTranslationChannelDescriptionController.Instance?.RegisterDescriptor(ScoutTranslations.Scout3, new Scout3TranslationChannelDescriptor());
            GatewayTranslationProtocolDescriptionController.Instance?.RegisterDescriptor(ScoutTranslations.Scout3, new Scout3TranslationProtocolDescriptor());

            //ScoutOpen 2
            GatewayTranslationChannelSerializationController.Instance?.RegisterSerializer(ScoutTranslations.ScoutOpen2, new ScoutOpen2TranslationChannelConfigurationSerializer());
            GatewayTranslationProtocolSerializationController.Instance?.RegisterSerializer(ScoutTranslations.ScoutOpen2, new ScoutOpen2TranslationProtocolConfigurationSerializer());
            // For ScoutOpen2, only a protocol descriptor is registered here, with no channel
            // descriptor. UnPlug correspondingly removes only the protocol one.
            GatewayTranslationProtocolDescriptionController.Instance?.RegisterDescriptor(ScoutTranslations.ScoutOpen2, new ScoutOpen2TranslationProtocolDescriptor());

            // Egts
            EgtsTranslationProtocolConfigurationEditor egtsTranslationProtocolConfigurationEditor = new EgtsTranslationProtocolConfigurationEditor();
            // Egts registers only protocol-level entries (editor, serializer and descriptor); it
            // has no channel editor, serializer or descriptor.
            GatewayTranslationProtocolConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.Egts, egtsTranslationProtocolConfigurationEditor);
            GatewayTranslationProtocolSerializationController.Instance?.RegisterSerializer(ScoutTranslations.Egts, new EgtsTranslationProtocolConfigurationSerializer());
            GatewayTranslationProtocolDescriptionController.Instance?.RegisterDescriptor(ScoutTranslations.Egts, new EgtsTranslationProtocolDescriptor());

            // EgtsSmaBrd has its own editor and descriptor.
            EgtsSmaBrdTranslationProtocolConfigurationEditor egtsSmaBrdTranslationProtocolConfigurationEditor = new EgtsSmaBrdTranslationProtocolConfigurationEditor();
            GatewayTranslationProtocolConfigurationViewController.Instance?.RegisterConfigurationEditor(ScoutTranslations.EgtsSmaBrd, egtsSmaBrdTranslationProtocolConfigurationEditor);
            // EgtsSmaBrd uses a new instance of the Egts protocol serializer class, so both Egts
            // keys serialize their protocol configuration with the same serializer type.
            GatewayTranslationProtocolSerializationController.Instance?.RegisterSerializer(ScoutTranslations.EgtsSmaBrd, new EgtsTranslationProtocolConfigurationSerializer());
            GatewayTranslationProtocolDescriptionController.Instance?.RegisterDescriptor(ScoutTranslations.EgtsSmaBrd, new EgtsSmaBrdTranslationProtocolDescriptor());


            // GatewayPortTask
            GatewayPortTaskSerializer gatewayPortTaskSerializer = new GatewayPortTaskSerializer();
            // Task serializers are keyed by CoreGatewayTaskType rather than by a translation or
            // provider key, and go to a separate task serialization controller.
            GatewayTaskSerializationController.Instance?.RegisterSerializer(CoreGatewayTaskType.PortsTask, gatewayPortTaskSerializer);

            //GatewayTranslationTask
            GatewayTranslationTaskSerializer gatewayTranslationTaskSerializer = new GatewayTranslationTaskSerializer();
            GatewayTaskSerializationController.Instance?.RegisterSerializer(CoreGatewayTaskType.TranslationsTask, gatewayTranslationTaskSerializer);
        }

        /// <summary>
        /// Each registration made in Plug has a matching removal here for the same controller and
        /// key. The groups appear in a different order than in Plug.
        /// </summary>
        public void UnPlug()
        {
            //Socket
            DeviceDataProviderSerializationController.Instance?.UnregisterSerializer(ScoutDataProviders.ScoutSocket);
            // Removes the socket editor, which Plug registered as the same object it used for the
            // serializer.
            DeviceDataProviderViewController.Instance?.UnregisterConfigurationEditor(ScoutDataProviders.ScoutSocket);
            DeviceDataProviderDescriptionController.Instance?.UnregisterDescriptor(ScoutDataProviders.ScoutSocket);

            //Scout 3
            GatewayTranslationProtocolSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.Scout3);
            GatewayTranslationChannelSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.Scout3);

            //ScoutOpen 2
            GatewayTranslationProtocolSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.ScoutOpen2);
            GatewayTranslationChannelSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.ScoutOpen2);

            GatewayTranslationProtocolConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.Scout3);
            GatewayTranslationChannelConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.Scout3);

            GatewayTranslationProtocolConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.ScoutOpen2);
            GatewayTranslationChannelConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.ScoutOpen2);

            // Scout3 registered both protocol and channel descriptors, so both are removed.
            GatewayTranslationProtocolDescriptionController.Instance?.UnregisterDescriptor(ScoutTranslations.Scout3);
            GatewayTranslationChannelDescriptionController.Instance?.UnregisterDescriptor(ScoutTranslations.Scout3);

            // Only the protocol descriptor is removed for ScoutOpen2, because Plug registered no
            // channel descriptor for it.
            GatewayTranslationProtocolDescriptionController.Instance?.UnregisterDescriptor(ScoutTranslations.ScoutOpen2);

            // Egts
            GatewayTranslationProtocolSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.Egts);
            GatewayTranslationProtocolConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.Egts);
            GatewayTranslationProtocolDescriptionController.Instance?.UnregisterDescriptor(ScoutTranslations.Egts);

            // EgtsSmaBrd has its own key, so its entries are removed separately even though its
            // serializer class is the same as the one used for Egts.
            GatewayTranslationProtocolSerializationController.Instance?.UnregisterSerializer(ScoutTranslations.EgtsSmaBrd);
            GatewayTranslationProtocolConfigurationViewController.Instance?.UnregisterConfigurationEditor(ScoutTranslations.EgtsSmaBrd);
            GatewayTranslationProtocolDescriptionController.Instance?.UnregisterDescriptor(ScoutTranslations.EgtsSmaBrd);

            // Removes the task serializers by the same CoreGatewayTaskType values that Plug used
            // to register them.
            GatewayTaskSerializationController.Instance?.UnregisterSerializer(CoreGatewayTaskType.PortsTask);

            GatewayTaskSerializationController.Instance?.UnregisterSerializer(CoreGatewayTaskType.TranslationsTask);
        }


        /// <summary>
        /// Creates and starts the gateway controller only for an admin session. In any other case
        /// the field is left unchanged.
        /// </summary>
        public void Start()
        {
            // If the connection singleton is missing, ?. yields null, and the check below treats
            // that the same as a non-admin session.
            Scout.Infrastructure.Authorization.SessionCookie currentSession = ScoutServerConnection.Instance?.CurrentSession;

            if (currentSession != null && currentSession.IsAdmin())
            {
                // The new controller is stored in the field before it is started, so Stop can
                // reach it later.
                p2GatewaysController = new P2GatewaysController();
                p2GatewaysController.Start();
            }
        }

        public void Stop()
        {
            // Reads the field once into a local, so the null check and the calls that follow all
            // use the same reference.
            P2GatewaysController localP2GatewaysController = p2GatewaysController;

            if (localP2GatewaysController != null)
            {
                // The controller is stopped first and then cleared.
                localP2GatewaysController.Stop();
                localP2GatewaysController.Clear();
                // Resetting the field makes a second Stop do nothing and lets a later Start create
                // a fresh controller.
                p2GatewaysController = null;
            }
        }

        /// <summary>
        /// Returns CoreScoutId.ManagerPackageId as this plugin's id.
        /// </summary>
        public ScoutId GetId()
        {
            return CoreScoutId.ManagerPackageId;
        }
    }

}
