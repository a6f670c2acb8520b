/*
 * Process-wide registry that maps a task type Guid to its configuration serializer. The single
 * instance is created lazily on first access to Instance. Registering a type again replaces the
 * earlier serializer, and unregistering an unknown type does nothing. GetSerializer returns null
 * when no serializer is registered, so callers must check the result.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks.Serialization
{
    using System;
    using System.Collections.Generic;

    public class GatewayTaskSerializationController
    {
        private static readonly Lazy<GatewayTaskSerializationController> InstanceFactory =
                new Lazy<GatewayTaskSerializationController>(() => new GatewayTaskSerializationController());

        public static GatewayTaskSerializationController Instance
        {
            get { return InstanceFactory.Value; }
        }

        private readonly Dictionary<Guid, IGatewayTaskConfigurationSerializer> _serializers;

        private GatewayTaskSerializationController()
        {
            this._serializers = new Dictionary<Guid, IGatewayTaskConfigurationSerializer>();
        }

        public void RegisterSerializer(Guid taskType, IGatewayTaskConfigurationSerializer serializer)
        {
            // The indexer assignment adds or overwrites, so registering the same type twice never
            // throws.
            this._serializers[taskType] = serializer;
        }

        public void UnregisterSerializer(Guid taskType)
        {
            if (this._serializers.ContainsKey(taskType))
            {
                this._serializers.Remove(taskType);
            }
        }

        public IGatewayTaskConfigurationSerializer GetSerializer(Guid taskType)
        {
            IGatewayTaskConfigurationSerializer constructor;
            if (!this._serializers.TryGetValue(taskType, out constructor))
            {
                return null;
            }

            return constructor;            
        }
    }
}
