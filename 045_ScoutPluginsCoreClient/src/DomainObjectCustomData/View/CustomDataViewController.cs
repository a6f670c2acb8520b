/*
 * Process-wide registry that maps domain object types to the view providers able to show or edit
 * their custom data. It keeps two tables: a list of custom data type Guids per domain object type,
 * and one provider per custom data type. Lookups by domain object type walk the Guid list and
 * resolve each Guid in the provider table. The edit variants return only providers that also
 * implement the edit interface. Register and Unregister update both tables under one lock.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    public class CustomDataViewController
    {
        /// <summary>
        /// Singleton lazy instance.
        /// </summary>
        private static readonly Lazy<CustomDataViewController> InstanceFactory = new Lazy<CustomDataViewController>(() => new CustomDataViewController());

        /// <summary>
        /// Returns singleton instance of the CustomDataViewController.
        /// </summary>
        public static CustomDataViewController Instance
        {
            get { return InstanceFactory.Value; }
        }

        private readonly object _lockObject;

        /// <summary>
        /// Keyed by the provider's custom data type, with one provider per type; a later
        /// registration with the same type replaces the earlier one.
        /// </summary>
        private readonly Dictionary<Guid, IShowCustomDataViewProvider> _customDataViewProviders;

        /// <summary>
        /// Ordered custom data types per domain object type; this order sets the order of providers
        /// returned by the Get*ByDomainObjectType methods. A type Guid can appear more than once if
        /// it is registered repeatedly.
        /// </summary>
        private readonly Dictionary<Guid, List<Guid>> _domainObjectTypeToCustomTypeMapping;

        private CustomDataViewController()
        {
            _customDataViewProviders = new Dictionary<Guid, IShowCustomDataViewProvider>();
            _domainObjectTypeToCustomTypeMapping = new Dictionary<Guid, List<Guid>>();

            _lockObject = new object();
        }

        /// <summary>
        /// Appends the provider's type to the domain object type's list and stores the provider
        /// under that type. Registering the same provider twice for one domain object type adds its
        /// type twice, so the show lookup returns it twice. One provider type can be listed under
        /// several domain object types while the provider table holds a single entry for it.
        /// </summary>
        public void RegisterViewProvider(Guid domainObjectType, IShowCustomDataViewProvider viewProvider)
        {
            lock (_lockObject)
            {
                var customDataViewProviders = _customDataViewProviders;
                if (customDataViewProviders == null)
                {
                    return;
                }

                var domainObjectTypeToCustomTypeMapping = _domainObjectTypeToCustomTypeMapping;
                if (domainObjectTypeToCustomTypeMapping == null)
                {
                    return;
                }

                List<Guid> customTypeList;
                if (domainObjectTypeToCustomTypeMapping.TryGetValue(domainObjectType, out customTypeList))
                {
                    customTypeList.Add(viewProvider.GetCustomDataType());
                }
                else
                {
                    customTypeList = new List<Guid> { viewProvider.GetCustomDataType() };
                }

                // The write-back is needed for the new-list branch; for an existing list it stores
                // the same reference again.
                domainObjectTypeToCustomTypeMapping[domainObjectType] = customTypeList;
                customDataViewProviders[viewProvider.GetCustomDataType()] = viewProvider;
            }
        }

        /// <summary>
        /// The first argument is used as the domain object type key. List.Remove drops only the
        /// first occurrence of customType. The provider is removed from its table even if other
        /// domain object types still list that type, and their lookups then skip it because the
        /// Guid no longer resolves.
        /// </summary>
        public void UnregisterViewProvider(Guid domainObjectId, Guid customType)
        {
            lock (_lockObject)
            {
                var customDataViewProviders = _customDataViewProviders;
                if (customDataViewProviders == null)
                {
                    return;
                }
                var domainObjectTypeToCustomTypeMapping = _domainObjectTypeToCustomTypeMapping;
                if (domainObjectTypeToCustomTypeMapping == null)
                {
                    return;
                }

                List<Guid> customTypeList;
                if (domainObjectTypeToCustomTypeMapping.TryGetValue(domainObjectId, out customTypeList))
                {
                    customTypeList.Remove(customType);
                }
                customDataViewProviders.Remove(customType);
            }
        }

        /// <summary>
        /// Returns the provider for each listed type that still has one registered, in registration
        /// order. An unknown domain object type gives an empty array. Example: the list [A, B, A]
        /// with only A registered gives [pA, pA].
        /// </summary>
        public IShowCustomDataViewProvider[] GetShowViewProvidersByDomainObjectType(Guid domainObjectType)
        {
            var domainObjectTypeToCustomTypeMapping = _domainObjectTypeToCustomTypeMapping;
            if (domainObjectTypeToCustomTypeMapping == null)
            {
                return null;
            }

            var customDataViewProviders = _customDataViewProviders;
            if (customDataViewProviders == null)
            {
                return null;
            }

            List<Guid> customDataTypeList;
            if (domainObjectTypeToCustomTypeMapping.TryGetValue(domainObjectType, out customDataTypeList))
            {
                var viewProviders = new List<IShowCustomDataViewProvider>(customDataTypeList.Count);
                foreach (var customType in customDataTypeList)
                {
                    IShowCustomDataViewProvider viewProvider;
                    if (customDataViewProviders.TryGetValue(customType, out viewProvider))
                    {
                        viewProviders.Add(viewProvider);
                    }
                }
                return viewProviders.ToArray();              
            }
            return new IShowCustomDataViewProvider[0];
        }

        /// <summary>
        /// Same walk as the show lookup, but it keeps only providers that also implement
        /// IEditCustomDataViewProvider; show-only providers are left out without notice.
        /// </summary>
        public IEditCustomDataViewProvider[] GetEditViewProvidersByDomainObjectType(Guid domainObjectType)
        {
            var domainObjectTypeToCustomTypeMapping = _domainObjectTypeToCustomTypeMapping;
            if (domainObjectTypeToCustomTypeMapping == null)
            {
                return null;
            }

            var customDataViewProviders = _customDataViewProviders;
            if (customDataViewProviders == null)
            {
                return null;
            }

            List<Guid> customDataTypeList;
            if (domainObjectTypeToCustomTypeMapping.TryGetValue(domainObjectType, out customDataTypeList))
            {
                var viewProviders = new List<IEditCustomDataViewProvider>(customDataTypeList.Count);
                foreach (var customType in customDataTypeList)
                {
                    IShowCustomDataViewProvider viewProvider;
                    if (customDataViewProviders.TryGetValue(customType, out viewProvider))
                    {
                        var editViewProvider = viewProvider as IEditCustomDataViewProvider;
                        if (editViewProvider != null)
                        {
                            viewProviders.Add(editViewProvider);
                        }
                    }
                }
                return viewProviders.ToArray();
            }
            return new IEditCustomDataViewProvider[0];
        }

        /// <summary>
        /// Looks up by custom data type and returns null when no provider is registered for it.
        /// </summary>
        public IShowCustomDataViewProvider GetShowViewProviderByCustomDataId(Guid customDataType)
        {
            IShowCustomDataViewProvider viewProvider;
            return _customDataViewProviders.TryGetValue(customDataType, out viewProvider) ? viewProvider : null;
        }

        /// <summary>
        /// Returns null both when no provider is registered for the type and when the registered
        /// one is not an edit provider.
        /// </summary>
        public IEditCustomDataViewProvider GetEditViewProviderByCustomDataId(Guid customDataType)
        {
            IShowCustomDataViewProvider viewProvider;
            return _customDataViewProviders.TryGetValue(customDataType, out viewProvider) ? viewProvider as IEditCustomDataViewProvider : null;
        }
    }
}
