/*
 * Byte-backed codes for the kinds of application a client can identify as, numbered without gaps
 * from Unknown at 0 to DesktopScout at 31.
 */
namespace Scout.Infrastructure
{
    public enum ClientApplicationType : byte
    {
        /// <summary>
        /// Zero, so a field of this type that was never set reads as Unknown.
        /// </summary>
        Unknown = 0,
        AppServer = 1,
        StorageServer = 2,
        GatewayServer = 3,
        FrontendServer = 4,
        StreamingServer = 5,
        OlapServer = 6,
        OlapConsole = 7,
        Studio = 8,
        SilverStudio = 9,
        Manager = 10,
        Agent = 11,
        Migration = 12,
        Configurator = 13,
        ClientEmulator = 14,
        LicenseServer = 15,
        LicenseConsole = 16,
        Spic = 17,
        External = 18,
        System = 19,
        ScoutOnline = 20,
        BiUtility = 21,
        Ocs = 22,
        DumpTruckTrips = 23,
        DumpTruckTripsManager = 24,
        Validator = 25,
        ValidatorScanner = 26,
        HingedEquipment = 27,
        HelpDesk = 28,
        FuelCards = 29,
        TheftSuppression = 30,
        // Desktop clients as one target of desktop commands (no application id maps to it).
        DesktopScout = 31
    }
}
