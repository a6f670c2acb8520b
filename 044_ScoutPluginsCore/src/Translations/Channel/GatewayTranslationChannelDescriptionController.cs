/*
 * Keeps a process-wide registry that maps channel type ids to channel descriptors, reached through
 * one lazily created instance. Register and unregister calls are passed to an optional external
 * registrar before the local dictionary changes. Lookups and the full listing read only the local
 * dictionary. The dictionary is concurrent, so lookups and changes may come from several threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Translations.Channel
{
    /// <summary>
    /// Контроллер связывающий типы терминалов с интерфейсом, который отвечает за инициализацию слоёв настроек при создании трансляции
    /// </summary>
    public class GatewayTranslationChannelDescriptionController
    {
        private static readonly Lazy<GatewayTranslationChannelDescriptionController> InstanceFactory =
            new Lazy<GatewayTranslationChannelDescriptionController>(() => new GatewayTranslationChannelDescriptionController());
        /// <summary>
        /// Единственный экземпляр контроллера
        /// </summary>
        public static GatewayTranslationChannelDescriptionController Instance
        {
            get { return InstanceFactory.Value; }
        }

        private readonly ConcurrentDictionary<Guid, IGatewayTranslationChannelDescriptor> _descriptors;

        private GatewayTranslationChannelDescriptionController()
        {
            _descriptors = new ConcurrentDictionary<Guid, IGatewayTranslationChannelDescriptor>();
        }

        /// <summary>
        /// Зарегистрировать настройщик канала трансляции
        /// </summary>
        /// <param name="descriptor">Экземпляр настройщика</param>
        public void RegisterDescriptor(Guid channelTypeId, IGatewayTranslationChannelDescriptor descriptor)
        {
            // The property is read once so that the null check and the call use the same registrar
            // even if it is swapped meanwhile. The registrar is told even when the id is already
            // present, and TryAdd then keeps the first descriptor and quietly drops the new one.
            var registrar = ExternalRegistrar;
            if (registrar != null)
            {
                registrar.RegisterDescriptor(channelTypeId, descriptor);
            }
            _descriptors.TryAdd(channelTypeId, descriptor);
        }

        /// <summary>
        /// Отменить регистрацию настройщик канала трансляции
        /// </summary>
        public void UnregisterDescriptor(Guid channelTypeId)
        {
            // Unknown ids return early, so the external registrar only hears about removing ids
            // this controller holds.
            if (!_descriptors.ContainsKey(channelTypeId))
            {
                return;
            }

            var registrar = ExternalRegistrar;
            if (registrar != null)
            {
                registrar.UnregisterDescriptor(channelTypeId);
            }

            IGatewayTranslationChannelDescriptor descriptor;
            _descriptors.TryRemove(channelTypeId, out descriptor);
        }

        /// <summary>
        /// Получить настройщик канала трансляции
        /// </summary>
        public IGatewayTranslationChannelDescriptor GetDescriptor(Guid channelTypeId)
        {
            IGatewayTranslationChannelDescriptor descriptor;
            // An unregistered id yields null, not an exception.
            return _descriptors.TryGetValue(channelTypeId, out descriptor) ? descriptor : null;
        }
        
       public IDictionary<Guid, IGatewayTranslationChannelDescriptor> GetAllDescriptors()
       {
           // This returns a snapshot copy, so callers can change it without touching the registry.
           // Enumerating a ConcurrentDictionary does not throw if it changes meanwhile, and its
           // keys are unique, so Add cannot hit a duplicate.
           var returned = new Dictionary<Guid, IGatewayTranslationChannelDescriptor>();
           foreach (var channelType in _descriptors)
           {
               returned.Add(channelType.Key, channelType.Value);
           }

           return returned;
       }

        /// <summary>
        /// Регистратор, вызывается для дополнительной регистрации типов настройщиков независимо от контроллера
        /// </summary>
        public IGatewayTranslationChannelDescriptionRegistrar ExternalRegistrar { get; set; }
    }
}
