/*
 * Keeps two read-only lookup tables between the application Guids declared in ScoutApplicationId
 * and ClientApplicationType values, built once in the static constructor. The forward table is
 * written out literally and the reverse table is derived by inverting it, so the two hold the same
 * pairs. GetEnumType reads the forward table and maps any Guid not listed to
 * ClientApplicationType.Unknown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Infrastructure
{
    public static class ClientApplicationTypeMapping
    {
        /// <summary>
        /// Guid to type; read it through GetEnumType to get Unknown instead of a
        /// KeyNotFoundException for unlisted ids.
        /// </summary>
        public static readonly IReadOnlyDictionary<Guid, ClientApplicationType> ClientTypeIdMapping;
        /// <summary>
        /// Type to Guid; holds no entry for ClientApplicationType.Unknown or for any type not
        /// listed below, so its indexer throws for those.
        /// </summary>
        public static readonly IReadOnlyDictionary<ClientApplicationType, Guid> ClientTypeGuidMapping;

        static ClientApplicationTypeMapping()
        {
            // The Guid values are read from ScoutApplicationId's fields when this type
            // initializes. The collection initializer calls Add, so two fields holding the same
            // Guid would make the type initializer throw, and every later use of this class would
            // then fail with TypeInitializationException.
            var clientTypesById = new Dictionary<Guid, ClientApplicationType>
            {
                {ScoutApplicationId.AppServerId, ClientApplicationType.AppServer},
                {ScoutApplicationId.StorageServerId, ClientApplicationType.StorageServer},
                {ScoutApplicationId.GatewayServerId, ClientApplicationType.GatewayServer},
                {ScoutApplicationId.FrontendServerId, ClientApplicationType.FrontendServer},
                {ScoutApplicationId.StreamingServerId, ClientApplicationType.StreamingServer},
                {ScoutApplicationId.OlapServerId, ClientApplicationType.OlapServer},
                {ScoutApplicationId.OlapConsoleId, ClientApplicationType.OlapConsole},
                {ScoutApplicationId.StudioId, ClientApplicationType.Studio},
                {ScoutApplicationId.SilverstudioId, ClientApplicationType.SilverStudio},
                {ScoutApplicationId.ManagerId, ClientApplicationType.Manager},
                {ScoutApplicationId.AgentId, ClientApplicationType.Agent},
                {ScoutApplicationId.MigrationId, ClientApplicationType.Migration},
                {ScoutApplicationId.ConfiguratorId, ClientApplicationType.Configurator},
                {ScoutApplicationId.StudioEmulatorId, ClientApplicationType.ClientEmulator},
                {ScoutApplicationId.LicenseServerId, ClientApplicationType.LicenseServer},
                {ScoutApplicationId.LicenseConsoleId, ClientApplicationType.LicenseConsole},
                {ScoutApplicationId.SpicId, ClientApplicationType.Spic},
                {ScoutApplicationId.ExternalId, ClientApplicationType.External},
                {ScoutApplicationId.SystemApplicationId, ClientApplicationType.System },
                {ScoutApplicationId.ScoutOnline, ClientApplicationType.ScoutOnline },
                {ScoutApplicationId.BiUtility, ClientApplicationType.BiUtility },
                {ScoutApplicationId.Ocs, ClientApplicationType.Ocs },
                {ScoutApplicationId.DumpTruckTrips, ClientApplicationType.DumpTruckTrips},
                {ScoutApplicationId.DumpTruckTripsManager, ClientApplicationType.DumpTruckTripsManager},
                {ScoutApplicationId.ValidatorId, ClientApplicationType.Validator},
                {ScoutApplicationId.ValidatorScannerId, ClientApplicationType.ValidatorScanner},
                {ScoutApplicationId.HingedEquipment, ClientApplicationType.HingedEquipment},
                {ScoutApplicationId.HelpDeskId, ClientApplicationType.HelpDesk},
                {ScoutApplicationId.FuelCardsId, ClientApplicationType.FuelCards},
                {ScoutApplicationId.TheftSuppressionId, ClientApplicationType.TheftSuppression }
            };

            // Capacity is preset to the forward table's size because the inverse has exactly one
            // entry per pair.
            var idsByClientType = new Dictionary<ClientApplicationType, Guid>(clientTypesById.Count);
            foreach (var item in clientTypesById)
            {
                // Add throws if two Guids map to the same type, which keeps the inverse
                // one-to-one.
                idsByClientType.Add(item.Value, item.Key);
            }

            // The mutable dictionaries stay local, so these ReadOnlyDictionary wrappers are the
            // only access to them.
            ClientTypeIdMapping = new ReadOnlyDictionary<Guid, ClientApplicationType>(clientTypesById);
            ClientTypeGuidMapping = new ReadOnlyDictionary<ClientApplicationType, Guid>(idsByClientType);
        }

        public static ClientApplicationType GetEnumType(Guid scoutApplicationId)
        {
            ClientApplicationType result;
            if (!ClientTypeIdMapping.TryGetValue(scoutApplicationId, out result))
            {
                return ClientApplicationType.Unknown;
            }

            return result;
        }
    }
}
